/*
 * Lets a commanding object gather nearby bots and give them orders. CommandTroops works as a
 * toggle: the first call collects every collider within 20 units on the layer mask picked by this
 * object's tag, and puts each AI into follow mode with this object as its Player. A later call
 * releases the bots from that gather. LooseFollow, AIWander and GuardMode each flip one flag on
 * every held bot, and GoToPoint sends them to guard the point that the Weapon's aim ray hits.
 * Update removes dead units every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class AiCommanding : MonoBehaviour
{
    public bool isCommanding;
    private List<Collider> Units = new List<Collider>();
    /// <summary>
    /// Holds the result of the last gather; the release branch of CommandTroops goes through this
    /// array, not Units.
    /// </summary>
    private Collider[] hitColider = new Collider[0];
    public LayerMask blue;
    public LayerMask red;
    private LayerMask detectionLayer;
    public bool hasTroops;
    public bool guardMode;
    public bool isLooseFollow;
    public bool isAiWander;
    public Transform commandPosition;
    private float nextposition;
    private Vector3 tempPosition;
    private float callDistance = 20;
    private float lineSpacing = 2;
    public int numOfBots;
    private float checkRate = 5f;
    private float nextCheck;
    private Weapon weapon;
    private int num;

    private void Start()
    {
        weapon = FindObjectOfType<Weapon>();
    }

    public void FormALine()
    {
        if (hitColider.Length > 0)
        {
            foreach (Collider target in hitColider)
            {
                AI ai = target.GetComponent<AI>();
                if (ai != null)
                {
                    nextposition = transform.localPosition.x;
                }
            }
        }
    }

    public void GoToPoint()
    {
        if (hasTroops)
        {
            weapon = FindObjectOfType<Weapon>();
            RaycastHit hit;
            // The aim ray starts at the weapon's shot position, points along its forward axis and
            // reaches 400 units. If nothing is hit, no order is given.
            if (Physics.Raycast(weapon.shotPosition.position, weapon.shotPosition.forward, out hit, 400.0f))
            {
                print("raycast HIT");
                guardMode = true;
                foreach (var target in Units)
                {

                    AI ai = target.GetComponent<AI>();
                    if (ai != null)
                    {
                        ai.positionOfPlayer = hit.point;
                        // Each bot keeps its own follow offset around the hit point, so the group
                        // spreads out instead of stacking. isGuarding then stops GoToPlayer from
                        // moving the spot back to the player.
                        ai.playerPosition = new Vector3(hit.point.x + ai.randomx, hit.point.y, hit.point.z + ai.randomz);
                        ai.standPosition = ai.playerPosition;
                        ai.isGuarding = true;
                    }
                }
            }
        }
    }

    void Update()
    {
        CheckForDead();
    }

    private void CheckForDead()
    {
        if (hasTroops)
        {
            // Bots tagged Dead by AI.TakeDamage are dropped, so numOfBots counts the living bots
            // held.
            Units.RemoveAll(unit => unit.CompareTag("Dead"));
        }
        numOfBots = Units.Count;
    }

    public void LooseFollow()
    {
        if (hasTroops)
        {
            isLooseFollow = !isLooseFollow;
        }
        foreach (Collider target in Units)
        {
            AI ai = target.GetComponent<AI>();
            if (ai != null)
            {
                // Each bot's flag is flipped rather than set, so the commander's flag and the
                // bots' flags change together only if they started in step.
                ai.looseFollow = !ai.looseFollow;
            }
        }
    }

    public void AIWander()
    {
        if (hasTroops)
        {
            isAiWander = !isAiWander;
        }
        foreach (Collider target in Units)
        {
            AI ai = target.GetComponent<AI>();
            if (ai != null)
            {
                ai.aiWander = !ai.aiWander;
            }
        }
    }

    public void GuardMode()
    {
        if (hasTroops)
        {
            guardMode = !guardMode;
        }
        foreach (Collider target in Units)
        {
            AI ai = target.GetComponent<AI>();
            if (ai != null)
            {
                ai.isGuarding = !ai.isGuarding;
            }
        }
    }

    public void CommandTroops()
    {
        if (gameObject.CompareTag("Team1"))
        {
            detectionLayer = red;
            
        }
        else if (gameObject.CompareTag("Team2"))
        {
            detectionLayer = blue;
        }

        if (!hasTroops)
        {
            // Gathering happens only when no troops are held; a call while troops are held
            // releases them instead.
            hitColider = Physics.OverlapSphere(transform.position, callDistance, detectionLayer);
            print(hitColider.Length);
            if (hitColider.Length > 0)
            {
                Units.Clear();
                Units.AddRange(hitColider);
                hasTroops = true;
                foreach (var target in hitColider)
                {

                    AI ai = target.GetComponent<AI>();
                    if (ai != null)
                    {
                        ai.isGuarding = false;
                        ai.Player = gameObject;
                        ai.FollowPlayer();

                    }
                }
            }
        }
        else if (hitColider.Length > 0)
        {
            isLooseFollow = false;
            hasTroops = false;
            guardMode = false;
            isAiWander = false;
            foreach (var unit in hitColider)
            {
                Units.Clear();
                num++;
                print(num);
                AI ai = unit.GetComponent<AI>();
                if (ai != null)
                {
                    ai.StopFollowPlayer();
                }
            }
        }
    }
}
