using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A held gun. WeaponAttuner sets its stats; its holder (PlayerController, LEF_ShootAtAuto) pulls
/// the trigger with Shoot, and reloads and swings it with Reload and Melee.
/// </summary>
public class Gun : MonoBehaviour
{
    public float Damage;
    public int MaxAmmo;
    public float BaseAccuracy;
    public float MeleeAttackSpeed;
    public float MeleeDamage;
    public float MeleeForce;
    public int AmmoPerClip;
    public float FireDelay;
    public int NumShots = 1;
    public float ReloadTime;
    public float zoomtime;
    public bool Automatic;
    public bool TriggerFingers;
    public GameObject Casing;
    public string EquipSound;
    public string MeleeSwingSound;
    public string OutOfAmmoSound;
    public string MeleeHitSounds;
    public float ProjectileSpeed;
    public GameObject Projectile;
    public string ShootSound;
    public bool ShootsRay;
    public Color RayEndColor;
    public Color RayStartColor;
    public GameObject MuzzleFlashPrefab;
    public float RayWidth;
    public int AmmoSpentPerShot = 1;
    public string ReloadSound;
    [System.NonSerialized] public GameObject Owner;
    [System.NonSerialized] public GameObject OwnerCamera;

    /// <summary>
    /// The hit each projectile in flight carries (shooter, element, crit), handed out by
    /// Explosion.At when the projectile goes off.
    /// </summary>
    public static readonly Dictionary<GameObject, DamageInfo> Shots = new Dictionary<GameObject, DamageInfo>();

    private int CurrAmmo;
    private int StoredAmmo;
    private float NextShot;
    private bool Reloading;
    private bool Meleeing;
    private MuzzleLogic Muzzle;
    private GunMelee _Melee;

    void Awake()
    {
        Muzzle = GetComponentInChildren<MuzzleLogic>();
        _Melee = GetComponentInChildren<GunMelee>();
    }

    /// <summary>
    /// Loads the gun: a full clip and a full store.
    /// </summary>
    public void StartGun()
    {
        CurrAmmo = AmmoPerClip;
        StoredAmmo = MaxAmmo;
        _Melee.HitSound = MeleeHitSounds;
    }

    /// <summary>
    /// Fires NumShots shots from the muzzle along the gun, spread by BaseAccuracy degrees: a player
    /// holds it along the camera, an enemy turns it to its target. False, and nothing fired, during
    /// the FireDelay cool-down or a reload; an empty clip clicks and reloads.
    /// </summary>
    public bool Shoot()
    {
        if (Time.time < NextShot || Reloading)
        {
            return false;
        }
        if (CurrAmmo < AmmoSpentPerShot)
        {
            AkSoundEngine.PostEvent(OutOfAmmoSound, gameObject);
            Reload();
            return false;
        }
        NextShot = Time.time + FireDelay;
        CurrAmmo -= AmmoSpentPerShot;
        Weapon data = GetComponent<WeaponAttuner>().wepdata;
        // A muzzle poking into a wall or body fires from the owner's camera instead.
        Vector3 origin = Muzzle.InSomething && OwnerCamera != null ? OwnerCamera.transform.position : Muzzle.transform.position;
        for (int i = 0; i < NumShots; i++)
        {
            Vector3 dir = transform.rotation * Quaternion.Euler(Random.Range(-BaseAccuracy, BaseAccuracy), Random.Range(-BaseAccuracy, BaseAccuracy), 0f) * Vector3.forward;
            DamageInfo info = new DamageInfo(Damage, Owner);
            info.Type = data.damage_type;
            // crit is a percentile chance; a crit does double damage.
            info.Crit = Random.Range(0, 100) < data.crit;
            if (info.Crit)
            {
                info.Damage *= 2f;
            }
            if (ShootsRay)
            {
                ShootRay(origin, dir, info);
            }
            else
            {
                Launch(origin, dir, info);
            }
        }
        if (MuzzleFlashPrefab != null)
        {
            GameObject flash = (GameObject)Instantiate(MuzzleFlashPrefab, Muzzle.transform.position, Muzzle.transform.rotation);
            flash.transform.parent = Muzzle.transform;
        }
        if (Casing != null)
        {
            Instantiate(Casing, transform.position, transform.rotation);
        }
        AkSoundEngine.PostEvent(ShootSound, gameObject);
        AmmoUpdate();
        return true;
    }

    /// <summary>
    /// The ray hits the first collider on its way and is drawn from the muzzle to there.
    /// </summary>
    void ShootRay(Vector3 origin, Vector3 dir, DamageInfo info)
    {
        Vector3 end = origin + dir * 100f;
        RaycastHit hit;
        if (Physics.Raycast(origin, dir, out hit))
        {
            end = hit.point;
            hit.collider.gameObject.SendMessage("OnDamage", info, SendMessageOptions.DontRequireReceiver);
        }
        GameObject ray = (GameObject)Instantiate(Resources.Load<GameObject>("GunParts/Laser"), origin, Quaternion.identity);
        LineRenderer line = ray.GetComponent<LineRenderer>();
        line.SetPosition(0, origin);
        line.SetPosition(1, end);
        line.SetColors(RayStartColor, RayEndColor);
        line.SetWidth(RayWidth, RayWidth);
        ray.GetComponent<UpdateLaserPosition>().ShotTo = Muzzle.gameObject;
    }

    /// <summary>
    /// The projectile flies at ProjectileSpeed, passing through its shooter, and delivers the hit
    /// through its OnDeathEffects explosion.
    /// </summary>
    void Launch(Vector3 origin, Vector3 dir, DamageInfo info)
    {
        GameObject shot = (GameObject)Instantiate(Projectile, origin, Quaternion.LookRotation(dir));
        shot.GetComponent<Rigidbody>().velocity = dir * ProjectileSpeed;
        MaintainVelocity maint = shot.GetComponent<MaintainVelocity>();
        if (maint != null)
        {
            maint.Speed = ProjectileSpeed;
        }
        shot.GetComponent<OnDeathEffects>().Damage = info.Damage;
        Collider col = shot.GetComponent<Collider>();
        foreach (Collider c in (Owner != null ? Owner : gameObject).GetComponentsInChildren<Collider>())
        {
            Physics.IgnoreCollision(c, col);
        }
        // Nor do projectiles hit each other, such as the pellets of one shot.
        foreach (GameObject other in Shots.Keys)
        {
            if (other != null)
            {
                Physics.IgnoreCollision(other.GetComponent<Collider>(), col);
            }
        }
        Shots[shot] = info;
    }

    /// <summary>
    /// Moves ammo from the store into the clip after ReloadTime.
    /// </summary>
    public void Reload()
    {
        if (Reloading || CurrAmmo >= AmmoPerClip || StoredAmmo <= 0)
        {
            return;
        }
        Reloading = true;
        AkSoundEngine.PostEvent(ReloadSound, gameObject);
        Invoke("FinishReload", ReloadTime);
    }

    void FinishReload()
    {
        int moved = Mathf.Min(AmmoPerClip - CurrAmmo, StoredAmmo);
        CurrAmmo += moved;
        StoredAmmo -= moved;
        Reloading = false;
        AmmoUpdate();
    }

    void AmmoUpdate()
    {
        if (Owner != null)
        {
            Owner.SendMessage("OnAmmoUpdate", this, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Swings the gun for 1 / melee_speed seconds; whatever the GunMelee box reaches meanwhile goes
    /// to GunMelee.MeleeAttack, which hits once per swing.
    /// </summary>
    public void Melee()
    {
        if (Meleeing)
        {
            return;
        }
        Meleeing = true;
        _Melee.AlreadyHit = false;
        AkSoundEngine.PostEvent(MeleeSwingSound, gameObject);
        StartCoroutine(Swing());
    }

    IEnumerator Swing()
    {
        for (float t = 0f; t < 0.1f / MeleeAttackSpeed; t += Time.deltaTime)
        {
            Bounds reach = _Melee.GetComponent<Collider>().bounds;
            foreach (Collider col in Physics.OverlapSphere(reach.center, reach.extents.magnitude))
            {
                _Melee.MeleeAttack(col);
            }
            yield return null;
        }
        Meleeing = false;
    }

    public bool IsMeleeing()
    {
        return Meleeing;
    }

    void OnEquip()
    {
        AkSoundEngine.PostEvent(EquipSound, gameObject);
    }

    /// <summary>
    /// Aiming: the gun goes to the scoped or the primary hand position, and a scope's camera runs
    /// only while scoped.
    /// </summary>
    public void SetScope(bool scoped)
    {
        transform.localPosition = scoped ? AuthorityWeaponPositions.GetWeaponScopedPosition() : AuthorityWeaponPositions.GetPrimaryWeaponPosition();
        Camera scope = GetComponentInChildren<Camera>();
        if (scope != null)
        {
            scope.enabled = scoped;
        }
    }

    /// <summary>
    /// Sent by GunMelee on a hit: scares those around the hit who are not on the owner's side.
    /// </summary>
    void CauseFear(Vector3 position)
    {
        Faction faction = Owner != null ? Owner.GetComponent<Faction>() : null;
        FearInfo info = new FearInfo(MeleeDamage, Owner, faction != null ? faction.Side : Sides.Nobody);
        Fear.CauseFear(position, 5f, ref info);
    }

    public int GetCurrAmmo()
    {
        return CurrAmmo;
    }

    public int GetStoredAmmo()
    {
        return StoredAmmo;
    }
}
