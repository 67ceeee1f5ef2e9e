/*
 * Drives one bot soldier through a NavMeshAgent: it roams between the capture points in caps,
 * scans for enemies on the opposing team's layer, closes on one of them and shoots or strikes it,
 * and can follow, guard for or march for a commanding player. Update runs a throttled scan,
 * CheckIfPlayerInRange, roughly once a second. That scan sets the agent's speed, stopping distance
 * and avoidance from the mode flags, picks a target and then calls CanIShoot, which starts the
 * Fire or Melee coroutines. Those coroutines chain into Attack or MeleeAttack, then into Reloading
 * or MeleeCoolDown, with isFireing, hasAmmo and canMelee acting as gates. Start must run before
 * anything else because it assigns agent, wayPoint, the team tags and detectionLayer. A hit lands
 * in TakeDamage, which reports to TeamOne or TeamTwo and deactivates the bot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;


public class AI : MonoBehaviour
{
    /// <summary>
    /// Set by PickThisWayPoint to the index that was current before an ordered waypoint replaced
    /// it.
    /// </summary>
    public int lastWayPoint;
    public int startwaypoint;
    /// <summary>
    /// Tag of an enemy bot, set in Start; CanIShoot only fires or strikes at targets carrying it,
    /// so waypoints and dead bots are never attacked.
    /// </summary>
    private string opositeTag;
    private string myTag;
    /// <summary>
    /// Flag tag that counts as captured by this team ("Red" for Team1, "Blue" for Team2);
    /// PickNewWayPoint only moves on once the current waypoint carries it.
    /// </summary>
    private string myFlagTag;
    public bool isInLine;
    public bool isInFormation;
    public Transform endFormationPosition;
    private bool faceTarget;
    private bool isFireing;
    private bool isDead;
    public bool isFollowingPlayer;
    private float distance;
    public bool pickNewPoint;
    public int currentWayPoint;
    public int whatWaypoint;
    public GameObject wayPoint;
    public ParticleSystem aiSmoke;
    public ParticleSystem aiFlash;
    public Transform shotPositions;
    public AudioSource shotSound;
    public Animator aiAnim;
    public Animator walkAnim;
    private NavMeshAgent agent;
    private CapsuleCollider capsule;
    private float minMeleeRange = 7;
    private float meleeRange = 15;
    private float detectionRadius = 30;
    private float maxRange = 50;
    private float attackRange = 40;
    public AudioClip[] shoot;
    private AudioClip shootClip;
    private Vector3 waypointPos;
    private Vector3 wayPointPosition;
    private float nextWanderCheck;
    private float wanderCheckRate;
    private GameObject[] possibleWaypoints;
    public List<GameObject> caps = new List<GameObject>();
    private float checkRate;
    private float nextCheck;
    private LayerMask detectionLayer;
    public LayerMask Teams2;
    public LayerMask Teams1;
    private float distances;
    private Collider[] hitColliders;
    public bool hasAmmo = true;
    public bool canShoot = true;
    public Vector3 playerPosition;
    public Vector3 positionOfPlayer;
    public Vector3 standPosition;
    public GameObject targets;
    public GameObject Player;
    private bool beenCalled;
    /// <summary>
    /// Tier of the current target: 0 means none, and 1 to 4 mean it was found within minMeleeRange,
    /// meleeRange, detectionRadius or maxRange.
    /// </summary>
    private int targetDistance;
    private float nextPlayerCheck;
    public bool aiMelee;
    public GameObject[] ragDoll;
    private float playerCheckRate = 0.5f;
    private TeamOne team1;
    private TeamTwo team2;

    public bool looseFollow;
    public bool aiWander;
    private bool canMelee = true;
    private float oldX;
    private float oldZ;
    /// <summary>
    /// Zero or negative, added to the base stopping distance of 30; each scan whose line of sight
    /// to the target is blocked lowers it by one, so the bot keeps closing in.
    /// </summary>
    private int reduceStop;
    private bool inCombat;
    public bool inMelee;
    public bool meleeCharge;
    private Vector3 oldPosition;
    public int shotsToCharge = 4;
    private float oldDistance;
    private bool isReloading;
    public float randomx;
    private float dist;
    public float randomz;

    public bool isGuarding;
    /// <summary>
    /// Distance within which CanIShoot starts a melee strike; MeleeAttack's own ray reaches 6
    /// units.
    /// </summary>
    private float meleeAttackRange = 5f;

    private void Start()
    {
        // The int overload of Random.Range excludes its maximum, so the result is a valid index
        // into caps, which must not be empty.
        startwaypoint = UnityEngine.Random.Range(0, caps.Count);
        currentWayPoint = startwaypoint;
        wayPoint = caps[currentWayPoint];
        myTag = transform.tag;

        agent = GetComponent<NavMeshAgent>();
        capsule = GetComponent<CapsuleCollider>();
        team2 = FindObjectOfType<TeamTwo>();
        team1 = FindObjectOfType<TeamOne>();
        // Each bot gets its own scan interval between 0.8 and 1.2 seconds, so bots spawned
        // together don't all scan on the same frame.
        checkRate = UnityEngine.Random.Range(0.8f, 1.2f);
        wanderCheckRate = UnityEngine.Random.Range(12f, 15f);
        agent.stoppingDistance = 30f;

        // A tag other than Team1 or Team2 leaves detectionLayer and the enemy tag unset, so the
        // bot would never find or attack anyone.
        if (gameObject.CompareTag("Team1"))
        {
            myFlagTag = "Red";
            opositeTag = "Team2";
            detectionLayer = Teams2;
        }
        else if (gameObject.CompareTag("Team2"))
        {
            myFlagTag = "Blue";
            opositeTag = "Team1";
            detectionLayer = Teams1;
        }

        agent.enabled = true;
        targets = wayPoint;
        wayPointPosition = wayPoint.transform.position;
        // The destination is scattered up to 20 units on x and z around the waypoint and set 2
        // units below it, so bots sent to the same point spread out.
        waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f), wayPoint.transform.position.y - 2, wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));

        agent.SetDestination(waypointPos);
        oldPosition = transform.position;
    }

    private void CheckIfPlayerInRange()
    {
        // Everything below runs at most once per checkRate seconds and stops for good once the bot
        // is dead.
        if (Time.time > nextCheck && !isDead)
        {
            nextCheck = Time.time + checkRate;
            if (!isInFormation)
            {
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
                if (!meleeCharge)
                {
                    // With reduceStop at -5 after five blocked checks, the bot stops 25 units from
                    // its target instead of 30.
                    agent.stoppingDistance = 30 + reduceStop;
                }
                else
                {
                    agent.speed = 3.5f;
                    agent.stoppingDistance = 3f;
                }

                if (!isInLine && !meleeCharge)
                {
                    agent.speed = 3.5f;
                }
            }
            else if (!isFollowingPlayer)
            {
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.NoObstacleAvoidance;
            }

            if (isFollowingPlayer)
            {
                agent.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
            }

            if (isFollowingPlayer)
            {
                agent.speed = 4;
            }

            // Waypoints have no standoff range, so the bot walks right up to them.
            if (targets == wayPoint)
            {
                agent.stoppingDistance = 0;
            }

            if (pickNewPoint)
            {
                PickNewWayPoint();
            }

            // Targets that are dead or are the waypoint count as no target (tier 0), so any of the
            // scans below may replace them.
            if (targets.CompareTag("Dead") || targets == wayPoint)
            {
                targetDistance = 0;
            }
            else
            {
                Vector3 targetDir = targets.transform.position - shotPositions.position;
                RaycastHit hit;
                // The ray runs 500 units from the muzzle; if it first hits any AI or the target
                // itself the standoff is reset, and anything else counts as cover and shortens it.
                if (Physics.Raycast(shotPositions.position, targetDir, out hit, 500.0f))
                {
                    AI ai = hit.transform.GetComponent<AI>();
                    if (ai != null || hit.transform.gameObject == targets)
                    {
                        reduceStop = 0;
                    }
                    else
                    {
                        reduceStop--;
                    }
                }
            }

            if (inMelee && !isFollowingPlayer)
            {
                agent.stoppingDistance = 3;
            }

            // The four overlap scans run from nearest to farthest. A tier replaces the current
            // target only when the held target is from a farther tier or there is none. For
            // example, a bot holding a tier-3 target retargets when an enemy comes within 15
            // units, but a second enemy in the same tier does not pull it away.
            hitColliders = Physics.OverlapSphere(transform.position, minMeleeRange, detectionLayer);
            if (hitColliders.Length > 0)
            {
                if (targetDistance > 1 || targetDistance == 0)
                {
                    targetDistance = 1;
                    var pick = UnityEngine.Random.Range(0, hitColliders.Length);

                    inMelee = true;
                    inCombat = true;
                    aiAnim.SetBool("inCombat", true);
                    targets = hitColliders[pick].gameObject;
                    // Outside formation, the bot walks to the target's position. With loose follow
                    // it does the same even in formation, and while guarding it goes back to its
                    // guard spot with no standoff.
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else if (isGuarding)
                    {
                        agent.stoppingDistance = 0;
                        standPosition = playerPosition;
                        agent.SetDestination(standPosition);
                    }
                    // Returning here skips CanIShoot for this check, so a newly chosen target is
                    // first faced and fired on at the next scan.
                    return;
                }
            }

            hitColliders = Physics.OverlapSphere(transform.position, meleeRange, detectionLayer);
            if (hitColliders.Length > 0)
            {
                if (targetDistance > 2 || targetDistance == 0)
                {
                    targetDistance = 2;
                    var pick = UnityEngine.Random.Range(0, hitColliders.Length);

                    inMelee = true;
                    inCombat = true;
                    aiAnim.SetBool("inCombat", true);
                    targets = hitColliders[pick].gameObject;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else if (isGuarding)
                    {
                        agent.stoppingDistance = 0;
                        standPosition = playerPosition;
                        agent.SetDestination(standPosition);
                    }
                    return;
                }
            }

            // At this range the bot counts as in combat but not in melee, so CanIShoot will shoot
            // rather than strike.
            hitColliders = Physics.OverlapSphere(transform.position, detectionRadius, detectionLayer);
            if (hitColliders.Length > 0)
            {
                if (targetDistance > 3 || targetDistance == 0)
                {
                    targetDistance = 3;
                    var pick = UnityEngine.Random.Range(0, hitColliders.Length);

                    inMelee = false;
                    inCombat = true;
                    aiAnim.SetBool("inCombat", true);
                    targets = hitColliders[pick].gameObject;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else if (isGuarding)
                    {
                        agent.stoppingDistance = 0;
                        standPosition = playerPosition;
                        agent.SetDestination(standPosition);
                    }
                    return;
                }
            }

            hitColliders = Physics.OverlapSphere(transform.position, maxRange, detectionLayer);

            // A held target more than 50 units away drops back to tier 0, so the maxRange scan
            // below may swap it out.
            if (targets != null)
            {
                dist = Vector3.Distance(targets.transform.position, transform.position);

                if (dist > maxRange)
                {
                    targetDistance = 0;
                }
            }
            if (hitColliders.Length > 0)
            {
                // The farthest tier only picks a target when none is held. Unlike the nearer
                // tiers, it leaves inCombat unchanged.
                if (targets.CompareTag("Dead") || targets == wayPoint || targetDistance == 0)
                {
                    targetDistance = 4;
                    var pick = UnityEngine.Random.Range(0, hitColliders.Length);

                    aiAnim.SetBool("inCombat", true);
                    targets = hitColliders[pick].gameObject;
                    inMelee = false;
                    if (!isInFormation)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    if (looseFollow)
                    {
                        standPosition = targets.transform.position;
                        agent.SetDestination(standPosition);
                    }
                    else if (isGuarding)
                    {
                        agent.stoppingDistance = 0;
                        standPosition = playerPosition;
                        agent.SetDestination(standPosition);
                    }
                    return;
                }
            }

            else
            {
                reduceStop = 0;
                aiAnim.SetBool("inCombat", false);
                inCombat = false;
                targets = wayPoint;
                if (!isInFormation)
                {
                    // While marching, wayPointPosition keeps the line position set by March
                    // instead of the scattered roaming point.
                    if (!isInLine && wayPoint != null)
                    {
                        wayPointPosition = waypointPos;
                    }
                    standPosition = wayPointPosition;
                    agent.SetDestination(standPosition);
                }

                if (isFollowingPlayer && looseFollow)
                {
                    agent.stoppingDistance = 0f;
                    standPosition = playerPosition;
                    agent.SetDestination(standPosition);
                }
            }
            // Reached only when no scan chose a new target this check.
            CanIShoot();
        }
    }

    /// <summary>
    /// Marching is stopped first so the line speed and position are restored before formation
    /// following takes over.
    /// </summary>
    public void FollowPlayer()
    {
        StopMarching();
        isInFormation = true;
        isFollowingPlayer = true;
    }

    public void StopFollowPlayer()
    {
        // Clearing beenCalled makes the next follow order draw a fresh offset around the player.
        beenCalled = false;
        isInFormation = false;
        isFollowingPlayer = false;
        aiWander = false;
        looseFollow = false;
        isGuarding = false;
    }

    private void GoToPlayer()
    {
        // In loose follow with a live soldier as target, and outside melee, the bot holds a
        // 30-unit firing range; in every other case it walks right onto its spot.
        if (looseFollow)
        {
            if (targets.CompareTag("Team1") || targets.CompareTag("Team2"))
            {
                if (!inMelee)
                {
                    agent.stoppingDistance = 30;
                }
            }
            else
            {
                agent.stoppingDistance = 0;
            }
        }
        else
        {
            agent.stoppingDistance = 0;
        }

        // On the first call after an order, an offset is drawn once. The int overload gives whole
        // numbers from -10 to 9 on x and z, and the player position is remembered as the wander
        // centre.
        if (!beenCalled)
        {
            randomx = UnityEngine.Random.Range(-10, 10);
            randomz = UnityEngine.Random.Range(-10, 10);
            oldX = randomx;
            oldZ = randomz;
            positionOfPlayer = Player.transform.position;
            beenCalled = true;
        }

        // Without wander, any wider offset drawn by Wander is replaced by the stored one.
        if (!aiWander)
        {
            randomx = oldX;
            randomz = oldZ;
        }

        // Runs every 0.5 seconds. When guarding, playerPosition stays on the guard spot that
        // GoToPoint or the scan set.
        if (Time.time >= nextPlayerCheck)
        {
            nextPlayerCheck = Time.time + playerCheckRate;

            if (!isGuarding)
            {
                positionOfPlayer = Player.transform.position;
                playerPosition = new Vector3(Player.transform.position.x + randomx, Player.transform.position.y, Player.transform.position.z + randomz);
            }
            if (!looseFollow)
            {
                // The destination is set before standPosition is refreshed, so it uses the spot
                // computed on the previous half-second step.
                agent.SetDestination(standPosition);
                if (!isGuarding)
                {
                    playerPosition = new Vector3(Player.transform.position.x + randomx, Player.transform.position.y, Player.transform.position.z + randomz);
                    standPosition = playerPosition;
                }
            }
        }
    }

    public void PickNewWayPoint()
    {
        // The bot leaves a capture point only once its team holds it; until then pickNewPoint
        // stays true, and Update and the scan retry every time they run.
        if (wayPoint.CompareTag(myFlagTag))
        {
            pickNewPoint = false;
            var picked = UnityEngine.Random.Range(0, caps.Count);

            // When the draw repeats the current index, the method calls itself to draw again. With
            // a single cap, pickNewPoint is still cleared and the bot stays where it is.
            if (picked != currentWayPoint)
            {
                wayPoint = caps[picked];
                currentWayPoint = picked;

                waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f), wayPoint.transform.position.y - 2, wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));
            }
            else if (caps.Count > 1)
            {
                PickNewWayPoint();
            }
        }
    }

    /// <summary>
    /// Switches to the waypoint whose index is in whatWaypoint. The destination keeps
    /// standPosition's x and takes y and z from the waypoint, without the scatter or the 2-unit
    /// drop.
    /// </summary>
    public void PickThisWayPoint()
    {
            lastWayPoint = currentWayPoint;
            wayPoint = caps[whatWaypoint];
            currentWayPoint = whatWaypoint;

            waypointPos = new Vector3(standPosition.x, wayPoint.transform.position.y, wayPoint.transform.position.z);
    }

    private void Wander()
    {
        // Runs every 12 to 15 seconds, an interval fixed per bot in Start.
        if (Time.time > nextWanderCheck)
        {
            nextWanderCheck = Time.time + wanderCheckRate;
            // Only a bot that is free-roaming gets a new scattered spot around its waypoint.
            if (!isInLine && !isInFormation && !looseFollow)
            {
                waypointPos = new Vector3(wayPoint.transform.position.x + UnityEngine.Random.Range(-20f, 20f), wayPoint.transform.position.y - 2, wayPoint.transform.position.z + UnityEngine.Random.Range(-20f, 20f));
            }
            if (aiWander)
            {
                // Wandering draws an offset of -40 to 39 whole units around positionOfPlayer,
                // which is the player's last sampled position or the point chosen by GoToPoint.
                randomx = UnityEngine.Random.Range(-40, 40);
                randomz = UnityEngine.Random.Range(-40, 40);

                playerPosition = new Vector3(positionOfPlayer.x + randomx, positionOfPlayer.y, positionOfPlayer.z + randomz);
                standPosition = playerPosition;
            }
        }
    }

    private void CanIShoot()
    {
        // The walk animation follows the agent's actual movement, not whether it has a
        // destination.
        if (agent.velocity != Vector3.zero)
        {
            walkAnim.SetBool("isWalking", true);
        }
        else
        {
            walkAnim.SetBool("isWalking", false);
        }
        // The bot shoots when it is not in melee and is loaded, and strikes otherwise. A bot in
        // melee range therefore never shoots, and one that is reloading can still strike.
        if (!inMelee && hasAmmo)
        {
            distances = Vector3.Distance(targets.transform.position, transform.position);
            if (distances < attackRange)
            {
                faceTarget = true;
                // isFireing stays true until Reloading finishes, so a bot has only one shot in
                // flight per reload.
                if (!isFireing)
                {
                    if (targets.CompareTag(opositeTag))
                    {
                        if (canShoot)
                        {
                            isFireing = true;
                            StartCoroutine(Fire());
                        }
                    }
                }
            }
            else
            {
                faceTarget = false;
            }
        }
        else
        {
            distances = Vector3.Distance(targets.transform.position, transform.position);
            if (distances < meleeAttackRange)
            {
                faceTarget = true;
                if (targets.CompareTag(opositeTag))
                {
                    if (canMelee)
                    {
                        StartCoroutine(Melee());
                    }
                }
            }
            else
            {
                faceTarget = false;
            }
        }
    }

    public void TakeDamage()
    {
        // TakeDamage compares myTag because the tag becomes Dead here. Other bots' scans and
        // AiCommanding.CheckForDead read that Dead tag to drop this bot.
        gameObject.layer = 0;
        transform.tag = "Dead";
        isDead = true;
        capsule.enabled = false;
        agent.enabled = false;
        if (myTag == "Team2")
        {
            team2.BotDied();
        }
        else
        {
            team1.BotDied();
        }
        // The ragdoll is spawned 0.9 units above the bot's base with its rotation, and then the
        // bot's own object is deactivated.
        Instantiate(ragDoll[0], new Vector3(transform.position.x, transform.position.y + 0.9f, transform.position.z), transform.rotation);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Ignored while the bot follows the player. Otherwise the bot walks with no standoff to
    /// standPosition, then switches to the ordered waypoint.
    /// </summary>
    public void GetInFormation()
    {
        if (!isFollowingPlayer)
        {
            isInFormation = true;
            agent.stoppingDistance = 0;
            agent.SetDestination(standPosition);
            PickThisWayPoint();
        }
    }

    public void March()
    {
        // A speed of 2 is kept by the scan while isInLine is set. The destination keeps
        // standPosition's x and takes the waypoint's y and z, so a line stays spread along x.
        isInLine = true;
        agent.speed = 2f;
        
        targets = wayPoint;
        wayPointPosition = new Vector3(standPosition.x, wayPoint.transform.position.y, wayPoint.transform.position.z);
        agent.SetDestination(wayPointPosition);
        isInFormation = false;
    }

    private void StopMarching()
    {
        isInLine = false;
        agent.speed = 3.5f;
        // Leaves the roaming point at the line position and resets the formation point to the
        // waypoint itself.
        waypointPos = new Vector3(standPosition.x, wayPoint.transform.position.y, wayPoint.transform.position.z);
        wayPointPosition = wayPoint.transform.position;
    }

    void Update()
    {
        // The scan runs first so that the target, the facing flag and the destination are current
        // before the rest of this frame uses them.
        CheckIfPlayerInRange();

        Wander();
        if (pickNewPoint)
        {
            PickNewWayPoint();
        }
        if (faceTarget)
        {
            FaceTarget();
        }
        if (isFollowingPlayer)
        {
            GoToPlayer();
        }
    }

    private void FaceTarget()
    {
        Vector3 direction = (targets.transform.position - transform.position).normalized;
        // The y component is dropped so the bot only turns about its vertical axis. A factor of 5
        // times deltaTime covers about a fifth of the remaining angle per frame at 25 fps.
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0f, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5);
    }

    private void MeleeAttack()
    {
        if (canMelee)
        {
            // canMelee is cleared before the strike and only restored by MeleeCoolDown 5 seconds
            // later, so a bot strikes at most once per 5 seconds.
            canMelee = false;
            Vector3 targetDir = targets.transform.position - shotPositions.position;
            // Each axis of the aim gets a jitter of up to ±0.5 units, and the ray reaches only 6
            // units.
            Vector3 shotDir = new Vector3(targetDir.x + UnityEngine.Random.Range(-0.5f, 0.5f), targetDir.y + UnityEngine.Random.Range(-0.5f, 0.5f), targetDir.z + UnityEngine.Random.Range(-0.5f, 0.5f));
            aiAnim.SetTrigger("inMelee");
            RaycastHit hit;
            if (Physics.Raycast(shotPositions.position, shotDir, out hit, 6.0f))
            {
                AI ai = hit.transform.GetComponent<AI>();
                PlayerTakeDamage player = hit.transform.GetComponent<PlayerTakeDamage>();
                if (ai != null)
                {
                    // A bot on the striker's own team is passed over, so friendly hits do nothing.
                    if (!hit.transform.CompareTag(myTag))
                    {
                        ai.TakeDamage();
                    }
                }
                else if (player != null)
                {
                    player.PlayerHit();
                }
            }
            StartCoroutine(MeleeCoolDown());
        }
    }

    private void Attack()
    {
        if (!isDead)
        {
            // In a marching line, each shot counts down; the fourth shot brings shotsToCharge to 0
            // and starts a charge. From the next scan, the charge sets speed 3.5 and a stopping
            // distance of 3.
            if (isInLine)
            {
                shotsToCharge--;
                if (shotsToCharge <= 0)
                {
                    StartCoroutine(MeleeCharge());
                    meleeCharge = true;
                }
            }
            // Clearing hasAmmo here makes CanIShoot switch to melee until Reloading restores it 14
            // seconds later.
            hasAmmo = false;
            var pick = UnityEngine.Random.Range(0, shoot.Length);
            shootClip = shoot[pick];
            shotSound.clip = shootClip;
            aiSmoke.Play();
            aiFlash.Play();
            shotSound.Play();
            Vector3 targetDir = targets.transform.position - shotPositions.position;
            Vector3 shotDir = new Vector3(targetDir.x + UnityEngine.Random.Range(-0.5f, 0.5f), targetDir.y + UnityEngine.Random.Range(-0.5f, 0.5f), targetDir.z + UnityEngine.Random.Range(-0.5f, 0.5f));
            RaycastHit hit;
            // Shots use the same ±0.5 jitter as melee but reach 100 units, and they hit the first
            // collider on the ray.
            if (Physics.Raycast(shotPositions.position, shotDir, out hit, 100.0f))
            {
                AI ai = hit.transform.GetComponent<AI>();
                PlayerTakeDamage player = hit.transform.GetComponent<PlayerTakeDamage>();
                if (ai != null)
                {
                    if (!hit.transform.CompareTag(myTag))
                    {
                        ai.TakeDamage();
                    }
                }
                else if (player != null)
                {
                    player.PlayerHit();
                }
            }
            StartCoroutine(Reloading());
        }
    }
    private IEnumerator MeleeCharge()
    {
        // After 25 seconds the charge ends and the line shot count goes back to 4.
        yield return new WaitForSeconds(25);
        meleeCharge = false;
        shotsToCharge = 4;
    }
    private IEnumerator Melee()
    {
        // The 0.4-second delay gives time before the strike's ray is cast.
        yield return new WaitForSeconds(0.4f);
        MeleeAttack();
    }
    private IEnumerator MeleeCoolDown()
    {
        yield return new WaitForSeconds(5);
        canMelee = true;
    }
    private IEnumerator Reloading()
    {
        print("started reload");
        aiAnim.SetTrigger("inReload");
        // Reloading takes 14 seconds; only afterwards do isFireing and hasAmmo allow the next
        // Fire.
        yield return new WaitForSeconds(14);
        isFireing = false;
        hasAmmo = true;
    }
    private IEnumerator Fire()
    {
        // Each shot comes 0.2 to 0.5 seconds after the decision to fire, so bots that see the same
        // target do not all fire on the same frame.
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.2f, 0.5f));
        Attack();
    }
}
