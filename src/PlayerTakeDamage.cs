/*
 * Tracks the player's two hit points and sets their team identity. Start sets the tag and layer
 * from the saved team choice. PlayerHit lowers health and refreshes the overlays through
 * ToggleCursor on every hit. On reaching zero it disables look, movement and input, plays the
 * death trigger, retags the player Dead and ends the game three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// This script handles the player getting hit. The first hit puts the player down and the second hit kills them,
/// disabling their controls and ending the game. The player also takes on the tag and layer of their chosen team.
/// </summary>
public class PlayerTakeDamage : MonoBehaviour
{
    public Animator deathanim;
    float health = 2;
    string tags;
    int layers;
    ToggleCursor toggle;
    public Material red;
    public Material blue;
    MouseLook mouse;
    InputScript input;
    PlayerMove move;
    LocalAnimation local;
    AiCommanding comanding;
    ToggleCursor pauseMenu;
    // Start is called before the first frame update
    void Start()
    {
        toggle = FindObjectOfType<ToggleCursor>();
        mouse = FindObjectOfType<MouseLook>();
        input = FindObjectOfType<InputScript>();
        move = FindObjectOfType<PlayerMove>();
        local = FindObjectOfType<LocalAnimation>();
        pauseMenu = FindObjectOfType<ToggleCursor>();
        comanding = FindObjectOfType<AiCommanding>();
        // PlayerPrefs.GetInt returns 0 for a missing key, so any value but 1, including no saved
        // choice, gives Team2 on layer 13.
        if (PlayerPrefs.GetInt("team") == 1)
        {
            tags = "Team1";
            layers = 12;
        }
        else
        {
            tags = "Team2";
            layers = 13;
        }
        gameObject.tag = tags;
        gameObject.layer = layers;
    }

    public void PlayerHit()
    {
        print("player hit");
        health--;
        // Health starts at 2, so the first hit leaves 1 and only the overlays update; the second
        // reaches 0.
        if (health <= 0)
        {
            mouse.enabled = false;
            move.enabled = false;
            input.enabled = false;
            deathanim.SetTrigger("PlayerDie");
            transform.tag = "Dead";
            StartCoroutine(EndGame());
            
        }
        toggle.OverLays();
    }
    IEnumerator EndGame()
    {
        yield return new WaitForSeconds(3f);
        pauseMenu.Die();
        gameObject.SetActive(false);
    }
}
