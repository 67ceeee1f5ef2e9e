/*
 * Applies a camera jump and a weapon kick when a shot is fired, then eases both back each frame.
 * Weapon.OnActive copies the active weapon's values into these public fields before StartRecoil
 * uses them.
 */
using UnityEngine;

public class Recoil : MonoBehaviour
{
    public float centerSpeed = 4;
    public float vertRecoil = 4;
    public float horRecoil = -1;
    public float weaponKick = -.2f;
    public float weaponCenter = 4;
    public GameObject kick;
    float weaponReturn;
    float recentPos, recentRot, recentPosX;
    MouseLook mouse;
    
    // Start is called before the first frame update
    void Start()
    {
        mouse = FindObjectOfType<MouseLook>();
    }
    public void StartRecoil()
    {
        mouse.mouseLook.y += vertRecoil;
        mouse.mouseLook.x += horRecoil;
        recentRot = vertRecoil;
        Kick();
    }
    
    // Update is called once per frame
    void Update()
    {
        Recenter();
    }
    void Recenter()
    {
        
       
        // The camera returns at centerSpeed per second until the recorded jump is used up.
        // vertRecoil 4 at centerSpeed 4 recovers in one second, while x drifts back 0.4 against
        // the horizontal kick.
        if (recentRot > 0)
        {
            recentRot = recentRot - centerSpeed * Time.deltaTime;
            mouse.mouseLook.y = mouse.mouseLook.y - centerSpeed * Time.deltaTime;
            if (horRecoil > 0)
            {
                mouse.mouseLook.x = mouse.mouseLook.x - (centerSpeed * .1f) * Time.deltaTime;
            }
            else
            {
                mouse.mouseLook.x = mouse.mouseLook.x - (centerSpeed * -.1f) * Time.deltaTime;
            }
        }
        // The weapon slides back toward zero at weaponCenter per second, and only while the kick
        // offset is positive.
        if (recentPos > 0)
        {
            recentPos = recentPos - weaponCenter * Time.deltaTime;
            kick.transform.localPosition = new Vector3(recentPos, 0, 0);
        }
        
    }
    void Kick()
    {
        recentPos = weaponKick;
        kick.transform.localPosition = new Vector3(weaponKick, 0, 0);
    }
}
