/*
 * Bobs the camera up and down on a sine wave whose rate follows the player's forward speed from
 * PlayerMove, keeping its starting x and z.
 */
using UnityEngine;
/// <summary>
/// This script is a simple headbobbing that moves with the center of the cameras local position.
/// </summary>
public class HeadBobs : MonoBehaviour
{
    [SerializeField]
    float speedcalc = 0.03f;
    [SerializeField]
    float speed = 0.1f;
    [SerializeField]
    float distance = 0.05f;
    Vector3 campostion;
    float bob;
    float waves; 
    float runspeed;
    float timer;
    PlayerMove Movement;
    // Start is called before the first frame update
    void Start()
    {
        campostion = transform.localPosition;
        Movement = FindObjectOfType<PlayerMove>();
        
    }

    // Update is called once per frame
    void Update()
    {
       
        runspeed = Movement.currentSpeed;
        // At walking speed 5 with speedcalc 0.03 the phase advances 0.15 per frame; zero speed
        // freezes the bob where it is, and moving backwards runs the wave in reverse.
        speed = runspeed * speedcalc;
        Bobbing();
    }

    void Bobbing()
    {
        waves = Mathf.Sin(timer);
        timer = timer + speed;
        bob = waves * distance;
        transform.localPosition = new Vector3(campostion.x, bob, campostion.z);
    }

   
}
