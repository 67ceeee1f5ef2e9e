/*
 * Spawns the player's primary and secondary weapons from the saved choices under the weapon holder
 * and shows one at a time. Start instantiates both from ToggleCursor.allWeapons, parents and hides
 * them, then shows the first. Weapon1 and Weapon2 switch which one is visible and call OnActive on
 * the Weapon that is now active.
 */
using UnityEngine;

public class Weapons : MonoBehaviour
{
    int currentWeapon = 1;
    GameObject weapon1s, weapon2s;
    public GameObject weaponHolder;
    public string mytag;

    int weapon1 = 1, weapon2 = 2;
    int weapon3;
    ToggleCursor cursors;
    // Start is called before the first frame update
    void Start()
    {
        cursors = FindObjectOfType<ToggleCursor>();
        // The saved values index ToggleCursor.allWeapons; a missing key reads as 0, the first
        // entry.
        weapon1 = PlayerPrefs.GetInt("PrimaryWeapon");
        weapon2 = PlayerPrefs.GetInt("SecondaryWeapon");
       
       if(cursors == null)
        {
            print("NULLLL");
        }
        else
        {
            print("not null");
        }
        mytag = this.gameObject.tag;
       
        Vector3 positions = weaponHolder.transform.position;
        print("CALLED");
        weapon1s = Instantiate(cursors.allWeapons[weapon1], positions, Quaternion.Euler(0, 93, 0));
        print("CALLED2");
        weapon1s.transform.parent = weaponHolder.transform;
        weapon1s.SetActive(false);
        weapon2s = Instantiate(cursors.allWeapons[weapon2], positions, Quaternion.Euler(0, 93, 0));
        weapon2s.transform.parent = weaponHolder.transform;
        weapon2s.SetActive(false);
        if (currentWeapon == 1)
        {
            Weapon1();
        }
        else if (currentWeapon == 2)
        {
            Weapon2();
        }

    }

    public void Weapon1()
    {
        currentWeapon = 1;
        weapon1s.SetActive(true);
        weapon2s.SetActive(false);
        // FindObjectOfType skips inactive objects, so with the other weapon hidden this finds the
        // one just shown, provided no other active Weapon exists.
        Weapon weapon = FindObjectOfType<Weapon>();
        if (weapon != null)
        {
            weapon.OnActive();
        }
    }
    public void Weapon2()
    {
        print("called4");
        currentWeapon = 2;
        weapon1s.SetActive(false);
        weapon2s.SetActive(true);
        Weapon weapon = FindObjectOfType<Weapon>();
        if (weapon != null)
        {
            print("called4");
            weapon.OnActive();
        }
    }
    public void Weapon3()
    {

    }
}
