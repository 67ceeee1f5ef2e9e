/*
 * Holds a list of ScatteredObject entries, hidden in the Inspector and emptied on Awake.
 */
using System.Collections.Generic;
using UnityEngine;


public class ScatterRoot : MonoBehaviour
{
    [HideInInspector] public List<ScatteredObject> scatteredObjects;

    void Awake()
    {
        scatteredObjects.Clear();
    }

}
