/*
 * Sits on the pause-menu object. allWeapons holds the weapon prefabs that the saved PrimaryWeapon
 * and SecondaryWeapon index. OverLays shows the hit overlay on every hit, and Die ends the game:
 * it frees the cursor and switches to the spectator camera.
 */
using UnityEngine;

public class ToggleCursor : MonoBehaviour
{
    public GameObject[] allWeapons;
    public GameObject hitOverlay;
    public GameObject spectateCamera;

    public void OverLays()
    {
        hitOverlay.SetActive(true);
    }

    public void Die()
    {
        print("game over");
        Cursor.lockState = CursorLockMode.None;
        spectateCamera.SetActive(true);
    }
}
