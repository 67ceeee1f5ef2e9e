/*
 * Moves a Rigidbody player from axis input and eases the camera height and capsule height between
 * standing, crouched and prone values. Update reads held keys into currentState, builds a
 * velocity, maps the state to a target speed and target heights, and advances the easing.
 * FixedUpdate then applies the velocity with MovePosition, and currentSpeed and currentStraffe are
 * read by head bob and animation.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
/// <summary>
/// This script is to facilitate the players input and to walk, jump, crouch, prone and sprint
/// It will lerp the camera to a new y level depending on the users input and it will also raise/lower the collider height
/// </summary>
public class PlayerMove : MonoBehaviour
{
    public float slowSideways = 0.8f;
    public float speed = 5f;
    public float speedy = 0.7f;
    private bool isGrounded;
    public LayerMask grounded;
    private float oldCap = 2f;
    private CapsuleCollider myCapsule;
    public float currentSpeed;
    public float currentStraffe;
    public CapsuleCollider capsule;
    public GameObject MainCam;
    float firstCam;
    float newCap;
    float newCam;
    float oldCam;
    public int currentState;
    int oldState;
    public float jump = 20f;
    Rigidbody rb;
    Vector3 velocitys;
    float lerpCam, lerpCap;
    float time;
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
        rb = GetComponent<Rigidbody>();
        firstCam = MainCam.transform.localPosition.y;
        oldCam = firstCam;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            currentState = 1;
        }
        else if (Input.GetKey(KeyCode.LeftControl))
        {
            currentState = 2;
        }
        else if (Input.GetKey(KeyCode.Z))
        {
            currentState = 3;
        }
        else
        {
            currentState = 0;
        }
        var translationz = Input.GetAxis("Vertical");
        var translationx = Input.GetAxis("Horizontal");
        // Velocity uses the speed set by last frame's SetCurrentState. Walking forward at speed 5
        // with speedy 0.7 gives 3.5 units per second; full sideways input gives 5 × 0.8 × 0.7 =
        // 2.8.
        Vector3 verticalMovement = transform.forward * translationz * speed * speedy;
        Vector3 horizontalMovement = transform.right * translationx * speed * slowSideways * speedy;
        // These leave out speedy, so a full forward walk reports 5 rather than 3.5.
        currentSpeed = translationz * speed;
        currentStraffe = translationx * speed * slowSideways;
        velocitys = horizontalMovement + verticalMovement;
        if (Input.GetKeyDown("escape"))
            Cursor.lockState = CursorLockMode.None;
        SetCurrentState();
        Lerps();
       
    }
    void FixedUpdate()
    {
        Moved();
    }
    void Moved()
    {
        rb.MovePosition(rb.position + velocitys * Time.fixedDeltaTime);
    }
    void SetCurrentState()
    {
        // Targets per state: sprint (speed 8) and walk (speed 5) keep capsule height 2 and the
        // starting camera height; crouch (2.5) uses 1.5 and a camera 0.4 lower; prone (1) uses 1
        // and a camera 0.8 lower.
        if (currentState == 1)
        {
            speed = 8.0f;
            newCap = 2f;
            newCam = firstCam;
           
        }
        else if (currentState == 2)
        {
            speed = 2.5f;
            newCap = 1.5f;
            newCam = firstCam - 0.4f;
        }
        else if (currentState == 3)
        {
            speed = 1.0f;
            newCap = 1f;
            newCam = firstCam - 0.8f;
        }
        else if (currentState == 0)
        {
            speed = 5.0f;
            newCap = 2f;
            newCam = firstCam;
        }
    }
    void Lerps()
    {
        // On a state change the current eased values become the new start points, so a change
        // part-way through a transition continues from where the camera and capsule are instead of
        // jumping. At 2 per second each transition completes in 0.5 s.
        if (oldState != currentState)
        {
            oldCap = lerpCap;
            oldCam = lerpCam;
            oldState = currentState;
            time = 0;
        }
        lerpCam = Mathf.Lerp(oldCam, newCam, time);
        lerpCap = Mathf.Lerp(oldCap, newCap, time);
        time = time + 2f * Time.deltaTime;
        capsule.height = lerpCap;
        MainCam.transform.localPosition = new Vector3(0, lerpCam, 0);
        
    }
    public void Jump()
    {
        // Only walking or sprinting can jump, and setting the whole velocity also clears any
        // horizontal velocity.
        if (currentState == 1 || currentState == 0)
        {
            GroundCheck();
            if (isGrounded)
            {
                rb.velocity = new Vector3(0, jump, 0);
            }

        }
    }
    void GroundCheck()
    {
        RaycastHit hit;
        float distance = 1.5f;
        Vector3 dir = new Vector3(0, -1.0f);

        // Casts 1.5 units straight down from the player's position; any hit counts as grounded.
        if (Physics.Raycast(transform.position, dir, out hit, distance))
        {
            isGrounded = true;
        }
        else
        {
            isGrounded = false;
        }




    }
}
