using UnityEngine;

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

    public void StartGun() { }
    public bool Shoot() { return false; }
    public bool IsMeleeing() { return false; }
    public int GetCurrAmmo() { return 0; }
    public int GetStoredAmmo() { return 0; }
}
