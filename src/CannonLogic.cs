/*
 * Fires a cannon in step with its animation. Shoot starts the animation and a 3-second fallback
 * coroutine, and Charging blocks repeat shots until either that fallback ends or the animation's
 * finish event calls ShootFinish. The peak event, through ShootPeak, spawns a projectile aimed at
 * Target plus a muzzle flash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CannonLogic : MonoBehaviour {

    public Animator ParentAnim;
    public float ProjectileSpeed = 10;
    public GameObject ProjectilePrefab;


    [System.NonSerialized]
    public Vector3 Target;
    public bool Charging;

    public AnimationCurve ChargeCurve = AnimationCurve.Linear(0, 0, 1, 100);

    public float Damage = 1;

    private List<ParticleSystem> ChargeParticles = new List<ParticleSystem>();

    void Start () {
        // Collects the particle systems on this object and all its descendants, then mutes their
        // emission at start.
        RecursiveGetParticles(transform);

        foreach(ParticleSystem particle in ChargeParticles)
        {
            particle.emissionRate = 0;
        }

       
	}

    void RecursiveGetParticles(Transform t)
    {
        ParticleSystem particles = t.GetComponent<ParticleSystem>();
        if(particles != null)
        {
            ChargeParticles.Add(particles);
        }
        foreach(Transform child in t)
        {
            RecursiveGetParticles(child);
        }
    }

    public GameObject MuzzleFlashPrefab;

    

    public void Shoot()
    {
        if (Charging)
           return;
        Charging = true;
        ParentAnim.SetTrigger("ShootTrigger");
        ParentAnim.SetBool("ShootBool", true);
        // Kept so ShootFinish can stop this fallback once the animation's own finish event
        // arrives.
        ShootCoroutine = ShootFinishBackup();
        StartCoroutine(ShootCoroutine);

    }

    System.Collections.IEnumerator ShootCoroutine;
    public System.Collections.IEnumerator ShootFinishBackup()
    {
        float timer = 0;
        float chargeTime = 3;
        // Clears the shoot state after about 3 s in case the finish event never fires.
        while (timer <= chargeTime)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        ParentAnim.SetBool("ShootBool", false);
        Charging = false;
    }

    public void ShootPeak()
    {
        GameObject projectile = Instantiate(ProjectilePrefab, transform.position, Quaternion.LookRotation(transform.forward, transform.up));
        // Velocity points from the muzzle to Target at ProjectileSpeed, whatever the distance.
        projectile.GetComponent<Rigidbody>().velocity = (Target - transform.position).normalized * ProjectileSpeed;
        MaintainVelocity maint = projectile.GetComponent<MaintainVelocity>();
        if(maint != null)
        {
            maint.Speed = ProjectileSpeed;
        }
        Transform parent = transform;
        Collider col = projectile.GetComponent<Collider>();
        // Walks up from this transform to the root so the projectile ignores every collider on the
        // cannon and its parents.
        while(parent != null)
        {
            Collider c = parent.GetComponent<Collider>();
            if(c != null)
            {
                Physics.IgnoreCollision(c, col);
            }
            parent = parent.parent;
        }
        //Explanation: This is the point in the animation when you want the "shoot" to occur
        Instantiate(MuzzleFlashPrefab, transform.position + transform.forward, Quaternion.LookRotation(transform.forward, transform.up));
    }

    public void ShootFinish()
    {
        Charging = false;
        ParentAnim.SetBool("ShootBool", false);
        StopCoroutine(ShootCoroutine);
        //This function is just for unlocking the instances after the shooting animation has been completed
    }

}
