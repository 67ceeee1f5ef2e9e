/*
 * Picks the arm mesh's materials from the team tag on the object carrying Weapons: Team1 gets the
 * red set and every other tag gets the blue set.
 */
using UnityEngine;
/// <summary>
/// / This script is to give the player the team colors on their arm bands and clothing
/// </summary>
public class ArmColior : MonoBehaviour
{
    public Material white;
    public Material blue;
    public Material red;
    public Material skin;
    Material[] mater;
    public SkinnedMeshRenderer arm;
    Weapons player;

    void Start()
    {
        arm = GetComponent<SkinnedMeshRenderer>();
        player = FindObjectOfType<Weapons>();
        if (player.CompareTag("Team1"))
        {
            print("your red");
            if (arm != null)
            {
                // The array order matches the mesh's submesh slots, so skin stays first; nothing
                // is assigned when the renderer is absent.
                mater = new Material[] { skin, red, white};
                arm.materials = mater;
            }

        }
        else
        {
            if (arm != null)
            {
                mater = new Material[] { skin, blue, white};
                arm.materials = mater;
            }
        }
    }
}
