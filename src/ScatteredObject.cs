/*
 * One entry of ScatterRoot's list.
 */
[System.Serializable]
public class ScatteredObject
{
}
