/*
 * Configures a generated weapon object at Start from the Weapon record in wepdata. Start caches
 * three child parts by index. Attune then sets sounds, the projectile prefab, the pickup name
 * colour, tints, part meshes and mod effects on the Gun and WeaponPickup components. Stattune
 * copies the numeric stats and calls gun.StartGun, so the gun starts only after both passes have
 * written their fields. Last, the weapon name goes to the pickup message and the GameObject name.
 * Changes to wepdata after Start are not applied by this code.
 */
using UnityEngine;

/// <summary>
/// Takes in Weapon data stucture and sets the local Gun and WeaponPickup components to the proper values.
/// </summary>
public class WeaponAttuner : MonoBehaviour {
	
    /// <summary>
    /// Unless it is replaced before Start runs, this default record gives the pickup and the object
    /// an empty name.
    /// </summary>
    public Weapon wepdata = new Weapon();
    /// <summary>
    /// Attune recolours and reshapes these parts, so Start must assign them before it calls Attune.
    /// </summary>
    private GameObject BarrelLocation;
    private GameObject StockLocation;
    private GameObject ClipLocation;
    void Start() {
        // The prefab hierarchy fixes the part order: child 0 is the stock, 1 the barrel and 2 the
        // clip. Reordering the children swaps which part gets which mesh, and fewer than three
        // children makes GetChild throw.
        BarrelLocation = gameObject.transform.GetChild( 1 ).gameObject;
        StockLocation = gameObject.transform.GetChild( 0 ).gameObject;
        ClipLocation = gameObject.transform.GetChild( 2 ).gameObject;
        Attune();
        Stattune();
        GetComponent<WeaponPickup>().MessageText = wepdata.name;
        gameObject.name = wepdata.name;
    }

    /// <summary>
    /// Take the values stored in the Weapon data struct and set the proper values on the Gun component.
    /// </summary>
    void Stattune() {
        Gun gun = GetComponent<Gun>();
		
        gun.Damage = wepdata.damage;
        // The cast applies to clip_size before the multiply, so the fraction is dropped first:
        // clip_size 7.6 gives MaxAmmo 7 × 8 = 56 and AmmoPerClip 7 × 2 = 14, a reserve of four
        // clips.
        gun.MaxAmmo = (int)wepdata.clip_size * 8;
        gun.BaseAccuracy = wepdata.accuracy;
        // Melee speed is scaled down by ten, so melee_speed 5 gives 0.5.
        gun.MeleeAttackSpeed = wepdata.melee_speed / 10;
        gun.MeleeDamage = wepdata.melee_damage;
        gun.AmmoPerClip = (int)wepdata.clip_size * 2;
        // fire_speed is inverted into a delay: 4 gives 0.25, and 0 gives positive infinity under
        // float division.
        gun.FireDelay = 1f / wepdata.fire_speed;
        gun.NumShots = wepdata.shots;
        // Reload time is one second plus a quarter of reload_speed, so reload_speed 2 gives 1.5
        // and larger values mean longer reloads.
        gun.ReloadTime = 1f + wepdata.reload_speed / 4;
        gun.zoomtime = wepdata.sight_speed;
        gun.Automatic = wepdata.automatic;
        gun.TriggerFingers = wepdata.triggerFingers;

        // StartGun comes last so that it sees every field written here and in Attune.
        gun.StartGun();
    }

    /// <summary>
    /// Attune the weapon to act as the weapon and projectile types specify
    /// </summary>
    void Attune() {
        //get the componenets to work off of
        Gun gun = GetComponent<Gun>();
        WeaponPickup pickup = GetComponent<WeaponPickup>();

        //set the projectile creation such that you don't make a laser have a casing
        if( this.GetComponent<WeaponAttuner>().wepdata.proj == projectile_type.Laser ) {
            gun.Casing = null;
        }
        // Equip and swing sounds are the same for every weapon type. Only the out-of-ammo sound,
        // the melee-hit sound and the size event below vary.
        gun.EquipSound = "pickupObject";
        gun.MeleeSwingSound = "meleeSwing";
        //check the weapon's class and set its size and sound effects
        switch( wepdata.type ) {
            // Shotguns and launchers get the heavy melee hit, and SMGs and magnums the normal one.
            case weapon_type.SMG:
                gun.OutOfAmmoSound = "smgNoAmmo";
                gun.MeleeHitSounds = "meleeHit";
                // Posts the named Wwise event on the gun's object, choosing Small, Medium or Large
                // by weapon class.
                AkSoundEngine.PostEvent( "setSize_Small", gun.gameObject );
                break;
            case weapon_type.Shotgun:
                gun.OutOfAmmoSound = "shotgunNoAmmo";
                gun.MeleeHitSounds = "meleeHitHeavy";
                AkSoundEngine.PostEvent( "setSize_Medium", gun.gameObject );
                break;
            case weapon_type.Launcher:
                gun.OutOfAmmoSound = "launcherNoAmmo";
                gun.MeleeHitSounds = "meleeHitHeavy";
                AkSoundEngine.PostEvent( "setSize_Large", gun.gameObject );
                break;
            case weapon_type.Magnum:
                gun.OutOfAmmoSound = "magnumNoAmmo";
                gun.MeleeHitSounds = "meleeHit";
                AkSoundEngine.PostEvent( "setSize_Medium", gun.gameObject );
                break;
            default: //same as SMG
                gun.OutOfAmmoSound = "smgNoAmmo";
                gun.MeleeHitSounds = "meleeHit";
                AkSoundEngine.PostEvent( "setSize_Small", gun.gameObject );
                break;
        }
        //set properties according to projectile type
        switch( wepdata.proj ) {
            // Each projectile type picks a prefab loaded from Resources under GunParts, a speed
            // taken from bullet_force and a shoot sound name.
            case projectile_type.Bullet:
                GetComponent<Gun>().ProjectileSpeed = wepdata.bullet_force; //set the speed of the bullet
                GetComponent<Gun>().Projectile = Resources.Load<GameObject>( "GunParts/Bullet" ); //set the prefab used to create the bullet
                GetComponent<Gun>().ShootSound = "shootBullet";
                break;
            case projectile_type.Laser:
                // Lasers leave ProjectileSpeed untouched, so bullet_force has no effect for them.
                GetComponent<Gun>().ShootsRay = true; //set up to use the raycast
                GetComponent<Gun>().Projectile = null; //nothing to spawn in this case
                GetComponent<Gun>().ShootSound = "shootLaser";
                break;
            case projectile_type.Grenade:
                GetComponent<Gun>().ProjectileSpeed = wepdata.bullet_force; //set the speed of the projectile
                // This is the only projectile case that also depends on the weapon type.
                if( wepdata.type == weapon_type.Launcher ) {
                    //if the gun is a launcher, use the flak prefab
                    GetComponent<Gun>().Projectile = Resources.Load<GameObject>( "GunParts/Flak" );
                }
                else {//else use the grenade prefab
                    GetComponent<Gun>().Projectile = Resources.Load<GameObject>( "GunParts/Grenade" );
                }
                GetComponent<Gun>().ShootSound = "shootGrendade";
                break;
            case projectile_type.Rocket:
                GetComponent<Gun>().ProjectileSpeed = wepdata.bullet_force; //set the speed of the projectile
                GetComponent<Gun>().Projectile = Resources.Load<GameObject>( "GunParts/Rocket" ); //set rocket to the prefab used to create the bullet
                GetComponent<Gun>().ShootSound = "shootRocket";
                break;
            default: //same as bullets
                GetComponent<Gun>().ProjectileSpeed = wepdata.bullet_force;
                GetComponent<Gun>().Projectile = Resources.Load<GameObject>( "GunParts/Bullet" );
                GetComponent<Gun>().ShootSound = "shootBullet";
                break;
        }

        //determine the weapon name color
        switch( (int)wepdata.value ) {
            // The value is truncated before matching, so 2.9 lands on case 2 (green). Anything
            // outside 0 to 7 after truncation falls to the default grey, the same as 0.
            case 0:
                pickup.NameTextColor = Color.grey;
                break;
            case 1:
                pickup.NameTextColor = Color.white;
                break;
            case 2:
                pickup.NameTextColor = Color.green;
                break;
            case 3:
                pickup.NameTextColor = Color.blue;
                break;
            case 4:
                pickup.NameTextColor = Color.magenta;
                break;
            case 5:
                pickup.NameTextColor = Color.red;
                break;
            case 6:
                pickup.NameTextColor = Color.yellow;
                break;
            case 7:
                pickup.NameTextColor = Color.cyan;
                break;
            default:
                pickup.NameTextColor = Color.grey;
                break;
        }

        //set the colors according to the damage type
        switch( wepdata.damage_type ) {
            // The ray end colour is set first because the three lines after it read it back. The
            // ray start colour uses the same RGB at alpha 0.4. The barrel particles add 0.2 to
            // each channel at full alpha, so red gives (1.2, 0.2, 0.2, 1). The body and all three
            // parts are tinted to match.
            case damage_type.Fire:
                gun.RayEndColor = Color.red;
				// Fire and Lightning replace MuzzleFlashPrefab. Ice, Physical and the default keep
				// whatever prefab the Gun already had.
				gun.MuzzleFlashPrefab = Resources.Load<GameObject>( "Effects/MuzzleBurning" );
                gun.RayStartColor = new Color( gun.RayEndColor.r, gun.RayEndColor.g, gun.RayEndColor.b, 0.4f );
                BarrelLocation.GetComponent<ParticleSystem>().startColor = new Color( gun.RayEndColor.r + 0.2f, gun.RayEndColor.g + 0.2f, gun.RayEndColor.b + 0.2f, 1f );
                gameObject.GetComponent<MeshRenderer>().material.color = Color.red;
                BarrelLocation.GetComponent<MeshRenderer>().material.color = Color.red;
                StockLocation.GetComponent<MeshRenderer>().material.color = Color.red;
                ClipLocation.GetComponent<MeshRenderer>().material.color = Color.red;
                break;
            case damage_type.Ice:
                gun.RayEndColor = Color.cyan;
                gun.RayStartColor = new Color( gun.RayEndColor.r, gun.RayEndColor.g, gun.RayEndColor.b, 0.4f );
                BarrelLocation.GetComponent<ParticleSystem>().startColor = new Color( gun.RayEndColor.r + 0.2f, gun.RayEndColor.g + 0.2f, gun.RayEndColor.b + 0.2f, 1f );
                gameObject.GetComponent<MeshRenderer>().material.color = Color.cyan;
                BarrelLocation.GetComponent<MeshRenderer>().material.color = Color.cyan;
                StockLocation.GetComponent<MeshRenderer>().material.color = Color.cyan;
                ClipLocation.GetComponent<MeshRenderer>().material.color = Color.cyan;
                break;
            case damage_type.Lightning:
                gun.RayEndColor = Color.yellow;
				gun.MuzzleFlashPrefab = Resources.Load<GameObject>( "ShockMuzzle" );
                gun.RayStartColor = new Color( gun.RayEndColor.r, gun.RayEndColor.g, gun.RayEndColor.b, 0.4f );
                BarrelLocation.GetComponent<ParticleSystem>().startColor = new Color( gun.RayEndColor.r + 0.2f, gun.RayEndColor.g + 0.2f, gun.RayEndColor.b + 0.2f, 1f );
                gameObject.GetComponent<MeshRenderer>().material.color = Color.yellow;
                BarrelLocation.GetComponent<MeshRenderer>().material.color = Color.yellow;
                StockLocation.GetComponent<MeshRenderer>().material.color = Color.yellow;
                ClipLocation.GetComponent<MeshRenderer>().material.color = Color.yellow;
                break;
            // The Physical ray is (1, 0.5, 1), so its particles start at (1.2, 0.7, 1.2, 1), while
            // the meshes use plain magenta.
            case damage_type.Physical:
                gun.RayEndColor = new Color( 1f, 0.5f, 1f );
                gun.RayStartColor = new Color( gun.RayEndColor.r, gun.RayEndColor.g, gun.RayEndColor.b, 0.4f );
                BarrelLocation.GetComponent<ParticleSystem>().startColor = new Color( gun.RayEndColor.r + 0.2f, gun.RayEndColor.g + 0.2f, gun.RayEndColor.b + 0.2f, 1f );
                gameObject.GetComponent<MeshRenderer>().material.color = Color.magenta;
                BarrelLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                StockLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                ClipLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                break;
            // Unrecognised damage types match Physical exactly.
            default:
                gun.RayEndColor = new Color( 1f, 0.5f, 1f );
                gun.RayStartColor = new Color( gun.RayEndColor.r, gun.RayEndColor.g, gun.RayEndColor.b, 0.4f );
                BarrelLocation.GetComponent<ParticleSystem>().startColor = new Color( gun.RayEndColor.r + 0.2f, gun.RayEndColor.g + 0.2f, gun.RayEndColor.b + 0.2f, 1f );
                gameObject.GetComponent<MeshRenderer>().material.color = Color.magenta;
                BarrelLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                StockLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                ClipLocation.GetComponent<MeshRenderer>().material.color = Color.magenta;
                break;
        }

        //set mods up chief
        switch( wepdata.stock ) {
            // A stock mod swaps the stock mesh and gives the MeshCollider the same mesh so
            // collisions follow the new shape. Other stock values keep the prefab's mesh.
            case StockMods.FullStock:
                StockLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/Bulky" );
                // The collider reads the filter's mesh after it is assigned, so these two lines
                // must stay in this order.
                StockLocation.GetComponent<MeshCollider>().sharedMesh = StockLocation.GetComponent<MeshFilter>().mesh;
                break;
            case StockMods.Nimble:
                StockLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/Nimble" );
                StockLocation.GetComponent<MeshCollider>().sharedMesh = StockLocation.GetComponent<MeshFilter>().mesh;
                break;
            default:
                break;
        }
        // Barrel mods swap the mesh as stocks do and add an effect. Accurate narrows RayWidth by
        // 0.05 and Impact widens it by 0.05, relative to the width the Gun already has.
        switch( wepdata.barrel ) {
            case BarrelMods.Accurate:
                BarrelLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/Accurate" );
                BarrelLocation.GetComponent<MeshCollider>().sharedMesh = BarrelLocation.GetComponent<MeshFilter>().mesh;
                gun.RayWidth -= 0.05f;
                break;
            case BarrelMods.Impact:
                BarrelLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/Impact" );
                BarrelLocation.GetComponent<MeshCollider>().sharedMesh = BarrelLocation.GetComponent<MeshFilter>().mesh;
                gun.RayWidth += 0.05f;
                break;
            case BarrelMods.DoubleBarrel:
                BarrelLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/DoubleBarrel" );
                BarrelLocation.GetComponent<MeshCollider>().sharedMesh = BarrelLocation.GetComponent<MeshFilter>().mesh;
                // Use more ammo per shot
                gun.AmmoSpentPerShot *= 2;
                break;
            default:
                break;
        }
        // Every clip case sets ReloadSound, and the default stands for no mod. QuickEject changes
        // only the sound and keeps the prefab's clip mesh.
        switch( wepdata.clip ) {
            case ClipMods.QuickEject:
                gun.ReloadSound = "reloadQuickEject";
                break;
            case ClipMods.DrumMag:
                ClipLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/DrumMag" );
                ClipLocation.GetComponent<MeshCollider>().sharedMesh = ClipLocation.GetComponent<MeshFilter>().mesh;
                gun.ReloadSound = "reloadDrumMag";
                break;
            case ClipMods.HighCapacity:
                ClipLocation.GetComponent<MeshFilter>().mesh = Resources.Load<Mesh>( "GunParts/HighClip" );
                ClipLocation.GetComponent<MeshCollider>().sharedMesh = ClipLocation.GetComponent<MeshFilter>().mesh;
                gun.ReloadSound = "reloadHighCap";
                break;
            default:
                gun.ReloadSound = "reloadNoMod";
                break;
        }

        // Heavy scales the object up by 1.125 and Compact divides by it, so a scale of 1 becomes
        // about 0.889. Both act on the current scale. Values with no case leave scale and ammo
        // unchanged.
        switch( wepdata.extra ) {
            case Extra.Heavy:
                transform.localScale *= 1.125f;
                break;
            case Extra.Compact:
                transform.localScale /= 1.125f;
                break;
            case Extra.Multishot:
                gun.AmmoSpentPerShot *= 2;
                break;
        }
    }
}
