/*
 * Drives the held weapon's Animator from PlayerMove's state and input speeds each frame. Sprinting
 * sets the running flag. Any forward or sideways input while walking, crouched or prone sets
 * walking, with playback speed 1, 0.8 or 0.5, and no input clears walking. anim is replaced by
 * Weapon.OnActive, and NewWeapon finds the active Weapon again, since its reload flag is checked
 * here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// This script handles all of the animations for the player based on the players
/// movement. If they are walking, crouched or prone. And to what speed they are 
/// doing so.
/// </summary>
public class LocalAnimation : MonoBehaviour
{
    PlayerMove state;
    public Animator anim;
    Weapon weapon;

    void Start()
    {
        state = FindObjectOfType<PlayerMove>();
        weapon = FindObjectOfType<Weapon>();
    }
    public void NewWeapon()
    {
        weapon = FindObjectOfType<Weapon>();
    }
    // Update is called once per frame
    void Update()
    {
        //Input pressed
        if (state.currentState == 1)
        {
            anim.SetBool("IsRunning", true);
            anim.SetBool("IsWalking", false);
            anim.speed = 1;
        }
        else
        {
            anim.SetBool("IsRunning", false);
        }

        //not pressed.


        if (state.currentSpeed != 0 && state.currentState == 0 || state.currentStraffe != 0 && state.currentState == 0)
        {
            anim.SetBool("IsWalking", true);
            anim.speed = 1;

        }
        if (state.currentSpeed != 0 && state.currentState == 2 || state.currentStraffe != 0 && state.currentState == 2)
        {
            anim.SetBool("IsWalking", true);
            // While reloading, the playback speed is left alone so the reload animation is not
            // slowed.
            if (!weapon.isReload)
            {
                anim.speed = 0.8f;
            }
        }
        if (state.currentSpeed != 0 && state.currentState == 3 || state.currentStraffe != 0 && state.currentState == 3)
        {
            anim.SetBool("IsWalking", true);
            if (!weapon.isReload)
            {
                anim.speed = 0.5f;
            }
        }
        if (state.currentSpeed == 0 && state.currentStraffe == 0)
        {
            anim.SetBool("IsWalking", false);
        }
    }

    public void ResetAnims()
    {
        anim.SetBool("IsWalking", true);
        anim.speed = 1;
    }
    public void Switch()
    {
        anim.SetTrigger("switch");
    }
}
