/*
 * Slides the attached object's local position between an idle and an aimed offset. IsAiming flips
 * the aim flag and restarts a shared timer. Update then lerps toward the aimed offset while
 * aiming, or back toward idle once aiming has happened at least once.
 */
using UnityEngine;

public class Aim : MonoBehaviour
{
    private Vector3 idlePos = new Vector3(0, -0.03f, 0);
    private Vector3 aimPos = new Vector3(-0.258f, 0.082f, 0);
    private float posX, posY;
    private float oldPosX, oldPosY;
    private float lerpX, lerpY;
    public bool isAiming;
    private bool hasAimed;
    /// <summary>
    /// Advances at 10 per second, so each transition finishes after 0.1 s; Mathf.Lerp clamps any
    /// value past 1.
    /// </summary>
    private float time;
    
    // Start is called before the first frame update
    void Start()
    {
        oldPosX = idlePos.x;
        oldPosY = idlePos.y;
        posX = aimPos.x;
        posY = aimPos.y;
    }

    void Update()
    {
        if(isAiming)
        {
            lerpX = Mathf.Lerp(oldPosX,posX, time);
            lerpY = Mathf.Lerp(oldPosY,posY, time);
            time = time + 10f * Time.deltaTime;
            transform.localPosition = new Vector3(lerpX, lerpY, 0);
        }
        else if (!isAiming && hasAimed)
        {
            lerpX = Mathf.Lerp(posX,oldPosX, time);
            lerpY = Mathf.Lerp(posY,oldPosY, time);
            time = time + 10f * Time.deltaTime;
            transform.localPosition = new Vector3(lerpX, lerpY, 0);
        }
    }
    public void IsAiming()
    {
        hasAimed = true;
        isAiming = !isAiming;
        
        time = 0;
    }
}
