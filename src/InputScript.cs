/*
 * Turns key and button presses into calls on the player's movement, aim, weapon and squad-command
 * components, all found once in Start. The active Weapon is looked up again before each weapon
 * action, because switching deactivates the old weapon object and FindObjectOfType only returns
 * active ones. A weapon switch sets isSwitching, fires the switch animation and runs a coroutine
 * that swaps the weapon after 0.5 s and clears the flag 0.4 s later; the flag also blocks shooting
 * and reloading in Weapon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// This script handles all of the current user input: walk, shoot etc...
/// </summary>
public class InputScript : MonoBehaviour
{
    public bool isSwitching;
    PlayerMove player;
    Aim aim;
    Recoil recoil;
    Weapons weapons;
    Weapon weapon;
    LocalAnimation localAnim;
    AiCommanding comanding;
    public Animator switchAnim;
    bool isSlow;
    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerMove>();
        aim = FindObjectOfType<Aim>();
        recoil = FindObjectOfType<Recoil>();
        weapons = FindObjectOfType<Weapons>();
        weapon = FindObjectOfType<Weapon>();
        localAnim = FindObjectOfType<LocalAnimation>();
        comanding = FindObjectOfType<AiCommanding>();
        
    }

    // Update is called once per frame
    void Update()
    {

        /// <summary>
        /// All commands and input keys, can be changed
        /// </summary>
        if (Input.GetButtonDown("Shoot"))
        {
            // Shooting and melee are refused while the state is 1 (sprint).
            if (player.currentState != 1)
            {
                weapon = FindObjectOfType<Weapon>();
                weapon.Shoot();
            }

        }
        if (Input.GetButtonDown("Aim"))
        {
            weapon = FindObjectOfType<Weapon>();
            aim.IsAiming();

        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            comanding.CommandTroops();
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            comanding.GuardMode();
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            comanding.LooseFollow();
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            comanding.AIWander();
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            comanding.GoToPoint();
        }
        
        if (Input.GetKeyDown(KeyCode.X))
        {
            if (player.currentState != 1)
            {
                weapon = FindObjectOfType<Weapon>();
                weapon.MeleeAttack();
            }

        }
        if (Input.GetButtonDown("Weapon1"))
        {
            weapon = FindObjectOfType<Weapon>();
            // A switch starts only with a weapon present, no reload running, no switch in progress
            // and no sprinting; the flag blocks repeats until the coroutine ends.
            if (weapon != null && !weapon.isReload && !isSwitching && player.currentState != 1)
            {
                // The current weapon's settings and animator are applied again now; the incoming
                // weapon applies its own when Weapons.Weapon1 activates it.
                localAnim.NewWeapon();
                weapon.OnActive();
                isSwitching = true;
                StartCoroutine(SwitchToWeapon1());
                switchAnim.SetTrigger("switch");
            }
        }
        else if (Input.GetButtonDown("Weapon2"))
        {
            weapon = FindObjectOfType<Weapon>();
            if (weapon != null && !weapon.isReload && !isSwitching && player.currentState != 1)
            {
                isSwitching = true;
                StartCoroutine(SwitchToWeapon2());
                switchAnim.SetTrigger("switch");
            }


        }

        if (Input.GetButtonDown("Reload"))
        {
            weapon = FindObjectOfType<Weapon>();
            weapon.Reload();
        }

        // The state follows the held buttons, as PlayerMove.Update sets it from the same keys.
        if (Input.GetButton("Sprint"))
        {
            player.currentState = 1;
        }
        else if (Input.GetButton("Crouch"))
        {
            player.currentState = 2;
        }
        else if (Input.GetButton("Prone"))
        {
            player.currentState = 3;
        }
        else
        {
            player.currentState = 0;
        }
        if (Input.GetButtonDown("Jump"))
        {
            player.Jump();
        }
    }
    /// <summary>
    /// Waits for the switch animation before swapping, then keeps isSwitching set for a further 0.4
    /// s.
    /// </summary>
    IEnumerator SwitchToWeapon1()
    {
        yield return new WaitForSeconds(.5f);
        print("called3");
        weapons.Weapon1();
        yield return new WaitForSeconds(.4f);
        isSwitching = false;
    }
    IEnumerator SwitchToWeapon2()
    {
        yield return new WaitForSeconds(.5f);
        print("called3");
        weapons.Weapon2();
        yield return new WaitForSeconds(.4f);
        isSwitching = false;
    }
}
