/*
 * Runs one capture point. Every 3 seconds it counts Team1 and Team2 colliders within 20 units and
 * adds the Team1 count minus the Team2 count to a score clamped to ±50. It then tags and colours
 * the flag Red above 40, Blue below -40 and White otherwise, and AI.PickNewWayPoint reads that
 * tag. Bots that enter the trigger while neither marching nor in formation are told to pick a new
 * waypoint.
 */
using UnityEngine;
using UnityEngine.AI;

public class FlagManagers : MonoBehaviour
{
    public LayerMask Teams1;
    public LayerMask Teams2;
    public Material blue;
    public Material red;
    public Material white;
    public MeshRenderer rend;
    private Collider[] hitCollider1;
    private Collider[] hitCollider2;
    public GameObject flag;
    private int team1Players;
    private int team2Players;
    private int totalPlayers;
    private int flagState;
    /// <summary>
    /// Running capture score; positive values lean toward Team1 (Red), negative toward Team2
    /// (Blue), and it stays within -50 to 50.
    /// </summary>
    private float capturepoints;
    private float nextCheck;
    private int detectionRadius = 20;
    private float checkRate = 3f;
    private float raiseDistance = .12f;

    private void Start()
    {
        rend.enabled = true;
    }

    private void CheckFlag()
    {
        if (Time.time > nextCheck)
        {
            nextCheck = Time.time + checkRate;
            hitCollider1 = Physics.OverlapSphere(transform.position, detectionRadius, Teams1);

            if (hitCollider1.Length > 0)
            {
                team1Players = hitCollider1.Length;
            }
            else
            {
                team1Players = 0;
            }

            hitCollider2 = Physics.OverlapSphere(transform.position, detectionRadius, Teams2);
            if (hitCollider2.Length > 0)
            {
                // Team2 is counted as a negative number so that one sum gives the net pull on the
                // score.
                team2Players = -hitCollider2.Length;
            }
            else
            {
                team2Players = 0;
            }

            totalPlayers = team2Players + team1Players;
            // With 3 Team1 and 1 Team2 colliders the score rises by 2 per check, so from 0 it
            // passes 40 after 21 checks, about 63 seconds.
            capturepoints = capturepoints + totalPlayers;

            if (capturepoints > 50)
            {
                capturepoints = 50;
            }
            else if (capturepoints < -50)
            {
                capturepoints = -50;
            }

            // Between -40 and 40 the flag is neutral, so a held flag that falls from 50 to 40
            // turns White before the other side can take it.
            if (capturepoints > 40)
            {
                gameObject.tag = "Red";
                rend.material = red;
            }
            else if (capturepoints < -40)
            {
                gameObject.tag = "Blue";
                rend.material = blue;
            }
            else
            {
                gameObject.tag = "White";
                rend.material = white;
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        AI ai = other.GetComponent<AI>();
        if (ai != null)
        {
            if (!ai.isInLine)
            {
                if (!ai.isInFormation)
                {
                    ai.pickNewPoint = true;

                }
            }
        }
        else
        {
            print(other.name);
        }
    }

    void Update()
    {
        CheckFlag();
    }
}
