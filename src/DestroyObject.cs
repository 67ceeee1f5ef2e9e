/*
 * Destroys its GameObject 200 seconds after it starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DestroyObject : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(Wait());
    }
    private IEnumerator Wait()
    {
        yield return new WaitForSeconds(200);
        Destroy(gameObject);
    }
}
