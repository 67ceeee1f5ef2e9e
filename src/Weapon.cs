/*
 * Implements one firearm or melee weapon held by the player. OnActive, called when the weapon
 * becomes active, copies its recoil settings into the shared Recoil and gives its Animator to
 * LocalAnimation. Shoot spends one round to spawn a burst of Bullet objects and start recoil.
 * Reload refills the magazine after a timed coroutine, and MeleeAttack runs a delayed raycast hit
 * followed by a cooldown. Firing and reloading are refused while InputScript reports a weapon
 * switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    [SerializeField]
    private bool hasBayonet;
    [SerializeField]
    private bool isMeleeWeapon;
    [SerializeField] private float accuracy = 100;
    [SerializeField] private float velocity = 800;
    [SerializeField] private float reloadTime = 10f;
    /// <summary>
    /// Number of Bullet objects spawned per trigger pull; the default 50 fires a scatter of
    /// separately spread bullets for a single round.
    /// </summary>
    [SerializeField] int projectileCount = 50;
    int bulletsInClip;
    /// <summary>
    /// With the default size of 1, every shot empties the magazine and needs a reload.
    /// </summary>
    [SerializeField] int magazineSize = 1;
    public bool isReload;
    public AudioSource shots;
    public AudioClip[] shoot;
    public AudioClip melee;
    public Animator reloadAnim;
    [SerializeField] float vertRecoil = .3f;
    [SerializeField] float horRecoil = .3f;
    [SerializeField] float weaponKick = 4;
    [SerializeField] float weaponCenterSpeed = 8;
    [SerializeField] float cameraCenterSpeed = 4;
    [SerializeField] float meleeRange = 10;
    [SerializeField] float meleeCoolDown = 2;
    [SerializeField] float meleeDelay = 0.5f;
    public ParticleSystem smoke;
    public ParticleSystem muzzleFlash;
    public Transform shotPosition;
    int projectilesFired;
    public GameObject bullet;
    public GameObject blood;
    public Transform meleePosition;
    bool canMelee = true;
    bool hasAmmo = true;
    LocalAnimation anims;
    Recoil recoil;
    InputScript input;
    // Start is called before the first frame update
    void Start()
    {
        bulletsInClip = magazineSize;
         recoil = FindObjectOfType<Recoil>();
        anims = FindObjectOfType<LocalAnimation>();
        input = FindObjectOfType<InputScript>();
    }
    public void OnActive()
    {
        // References are looked up here instead of relying on Start, because Weapons calls this
        // right after activating a newly spawned weapon, before its Start has run.
        input = FindObjectOfType<InputScript>();
        recoil = FindObjectOfType<Recoil>();
        recoil.horRecoil = horRecoil;
        recoil.vertRecoil = vertRecoil;
        recoil.weaponKick = weaponKick;
        recoil.weaponCenter = weaponCenterSpeed;
        recoil.centerSpeed = cameraCenterSpeed;
        anims = FindObjectOfType<LocalAnimation>();
        anims.anim = reloadAnim;
    }

    public void Shoot()
    {
        if (!isMeleeWeapon)
        {
            if (bulletsInClip > 0 && !input.isSwitching)
            {
                int random = Random.Range(0, shoot.Length);
                bulletsInClip--;
                shots.clip = shoot[random];
                muzzleFlash.Play();
                shots.Play();
                smoke.Play();
                hasAmmo = false;
                // Spawns projectiles until projectilesFired reaches projectileCount, then resets
                // the counter for the next shot; recoil is applied once per shot, not per
                // projectile.
                while (projectileCount > projectilesFired)
                {
                    
                    projectilesFired++;
                    GameObject projectileInstance = Instantiate(bullet, shotPosition.position, shotPosition.rotation);
                    Bullet bulletScript = projectileInstance.GetComponent<Bullet>();
                    bulletScript.shotPositioning = shotPosition;
                    bulletScript.GO();
                }
                projectilesFired = 0;
                recoil.StartRecoil();

            }
        }
        else
        {
            MeleeAttack();
        }
    }
    public void MeleeAttack()
    {
        if (canMelee)
        {
            canMelee = false;
            reloadAnim.SetTrigger("isMelee");
            StartCoroutine(Meleed());
        }
    }
    public void Reload()
    {
        if (!isMeleeWeapon)
        {
            // Reloads only a partly spent magazine, never twice at once and never during a switch;
            // isReload also stops LocalAnimation from changing playback speed.
            if (bulletsInClip < magazineSize && !isReload && !input.isSwitching)
            {
                isReload = true;
                reloadAnim.SetTrigger("isReloading");
                StartCoroutine(Timer());
            }
        }
    }

    public IEnumerator Meleed()
    {
        yield return new WaitForSeconds(meleeDelay);
        RaycastHit hit;
        // The hit test runs after meleeDelay, so with the defaults the strike lands 0.5 s after
        // the key press and another can start 2 s after that; the melee sound and blood play only
        // when an AI is hit.
        if(Physics.Raycast(meleePosition.position, meleePosition.forward, out hit, meleeRange))
        {
            AI ai = hit.transform.GetComponent<AI>();
            if (ai != null)
            {
                shots.clip = melee;
                shots.Play();
                Instantiate(blood, hit.point, Quaternion.LookRotation(hit.normal));
                ai.TakeDamage();

            }
            
        }
        yield return new WaitForSeconds(meleeCoolDown);
        canMelee = true;

    }
    public IEnumerator Timer()
    {
        yield return new WaitForSeconds(reloadTime);
        isReload = false;
        bulletsInClip = magazineSize;

    }

}
