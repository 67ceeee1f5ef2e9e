/*
 * Moves a spawned projectile. GO pushes it along the shot point's forward direction with a random
 * offset and hides it after ten seconds, while Start shows its mesh a hundredth of a second after
 * spawning. The first collision with anything not tagged Bullet spawns blood and damages an AI, or
 * else spawns dust, and then hides the projectile.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// This is the bullet script. Bullets are pushed forward from the shot position with a random spread,
/// and disappear on impact or after a while.
/// </summary>
public class Bullet : MonoBehaviour
{
    [SerializeField] private float bulletVelocity = 50f;
    public Transform shotPositioning;
    public Rigidbody rb;
    public GameObject blood;
    public GameObject dust;
    MeshRenderer mesh;
    public float spread = 20;

    // Start is called before the first frame update
    void Start()
    {
        mesh = gameObject.GetComponent<MeshRenderer>();
        StartCoroutine(Waiting());
    }
   public void GO()
    {
        // insideUnitSphere gives a vector of length up to 1, so with spread 20 and velocity 50 the
        // force can deviate by up to 20 units in any direction.
        rb.AddForce(shotPositioning.forward * bulletVelocity + Random.insideUnitSphere * spread);
        StartCoroutine(EndBullet());
    }
    IEnumerator Waiting()
    {
        yield return new WaitForSeconds(.01f);
        mesh.enabled = true;
    }

    IEnumerator EndBullet()
    {
        yield return new WaitForSeconds(10);
        gameObject.SetActive(false);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (!collision.collider.CompareTag("Bullet"))
        {
            AI aiHit = collision.collider.GetComponent<AI>();
            if (aiHit != null)
            {
                Instantiate(blood, transform.position, Quaternion.identity);
                aiHit.TakeDamage();
            }
            else
            {
                Instantiate(dust, transform.position, Quaternion.identity);
            }
            gameObject.SetActive(false);
        }
    }
}
