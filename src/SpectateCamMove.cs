/*
 * Update turns input into a planar velocity that FixedUpdate applies through the Rigidbody, while
 * the scroll wheel moves height directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpectateCamMove : MonoBehaviour
{
    public float currentSpeed;
    public float currentStraffe;
    private Rigidbody rb;
    private Vector3 velocitys;
    public float slowSideways = 0.8f;
    public float speed = 10;
    public float vertSpeed = 2000;
    public float speedy = 0.7f;

    
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        float translationz = Input.GetAxis("Vertical");
        float translationx = Input.GetAxis("Horizontal");
        // Full forward input with speed 10 and speedy 0.7 gives 7 units per second; sideways gives
        // 10 × 0.8 × 0.7 = 5.6.
        Vector3 verticalMovement = transform.forward * translationz * speed * speedy;
        Vector3 horizontalMovement = transform.right * translationx * speed * slowSideways * speedy;
        // These reported values leave out speedy.
        currentSpeed = translationz * speed;
        currentStraffe = translationx * speed * slowSideways;
		velocitys = horizontalMovement + verticalMovement;


        // Speed is set after velocitys is built, so sprint or crouch applies from the next frame.
        if (Input.GetButton("Sprint"))
        {
            speed = 20f;
        }
		else if (Input.GetButton("Crouch"))
        {
			speed = 3f;
		}
		else
		{
			speed = 10f;
		}

		
		
		
        float scroll = Input.GetAxis("Mouse ScrollWheel");
        print(scroll);
        transform.position = new Vector3(transform.position.x, transform.position.y + scroll * Time.deltaTime * vertSpeed, transform.position.z);
        


    }

    void FixedUpdate()
    {
        Moved();
    }

    void Moved()
    {
        // Scaling by the fixed step treats velocitys as units per second.
        rb.MovePosition(rb.position + velocitys * Time.fixedDeltaTime);
        
    }

}
