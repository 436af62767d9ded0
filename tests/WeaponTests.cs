/*
 * Tests the random weapon pipeline: generation at a level, the attuner that turns a rolled Weapon
 * into Gun settings, chest generators, and the pickup stat popup. Most tests create guns through
 * WeaponGenerator, call Host.Step so the components start, and then compare the Gun, its meshes
 * and its sounds with the Weapon roll in the attuner. Attuned finds a generated gun of a given
 * type and swaps in a chosen roll before Start, so mod and element effects can be checked exactly.
 * The roll test reverses the damage formula over 300 rolls to check that the random factor stays
 * in its range.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Random weapons: generation, attuning, chests and enemy guns (issue 4).
/// </summary>
public class WeaponTests : GameTest
{
    /// <summary>
    /// Maps a roll to the projectile prefab name the test expects; a Grenade roll gives "Flak" on a
    /// Launcher and "Grenade" on any other type.
    /// </summary>
    static string ProjectileName(Weapon w)
    {
        return w.proj == projectile_type.Rocket ? "Rocket"
            : w.proj == projectile_type.Grenade ? (w.type == weapon_type.Launcher ? "Flak" : "Grenade") : "Bullet";
    }

    [Fact]
    public void GeneratesAGunAtALevelAndAttunesIt()
    {
        GameObject go = WeaponGenerator.Generate_Weapon(3, new Vector3(1, 2, 3));
        Host.Step();

        Weapon w = go.GetComponent<WeaponAttuner>().wepdata;
        Gun gun = go.GetComponent<Gun>();
        WeaponPickup pickup = go.GetComponent<WeaponPickup>();
        // The level passed in shows up as the integer part of value, and the name starts with
        // "Lvl: " followed by that value.
        Assert.Equal(3, (int)w.value);
        Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
        Assert.StartsWith("Lvl: " + w.value + " ", w.name);
        Assert.Equal(w.name, go.name);
        Assert.Equal(w.name, pickup.MessageText);
        // For this level, the pickup name, the pickup colour and the SoulLight all use blue.
        Assert.Equal(Color.blue, pickup.NameTextColor);
        Assert.Equal(Color.blue, go.transform.FindChild("SoulLight").GetComponent<MeshRenderer>().material.color);

        Assert.Equal(w.damage, gun.Damage);
        // The clip size scales both ammo counts; for example clip_size 10 gives MaxAmmo 80 and
        // AmmoPerClip 20.
        Assert.Equal((int)w.clip_size * 8, gun.MaxAmmo);
        Assert.Equal((int)w.clip_size * 2, gun.AmmoPerClip);
        // Fire speed is shots per second, so fire_speed 2 gives a FireDelay of 0.5, and
        // reload_speed 4 gives a ReloadTime of 1 + 4 / 4 = 2.
        Assert.Equal(1f / w.fire_speed, gun.FireDelay);
        Assert.Equal(w.shots, gun.NumShots);
        Assert.Equal(1f + w.reload_speed / 4, gun.ReloadTime);
        Assert.Equal(w.melee_damage, gun.MeleeDamage);
        Assert.Equal(w.melee_speed / 10, gun.MeleeAttackSpeed);
        // StartGun leaves it loaded.
        Assert.Equal(gun.AmmoPerClip, gun.GetCurrAmmo());
        Assert.Equal(gun.MaxAmmo, gun.GetStoredAmmo());
        // A Laser roll shoots rays and has no projectile, so the prefab and speed checks apply
        // only to the other projectile types.
        Assert.Equal(w.proj == projectile_type.Laser, gun.ShootsRay);
        if (!gun.ShootsRay)
        {
            Assert.Equal(ProjectileName(w), gun.Projectile.name);
            Assert.Equal(w.bullet_force, gun.ProjectileSpeed);
        }
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void ChestGeneratorsSpawnInTheirRangeOrAtTheConsoleLevel()
    {
        for (int i = 0; i < 3; i++)
        {
            WeaponGenerator chest = new GameObject("Chest").AddComponent<WeaponGenerator>();
            // Turning the chest 90 degrees about Y changes its local velocity (0, 0, 5) into the
            // world velocity (5, 0, 0), which the x and z checks below expect.
            chest.transform.rotation = Quaternion.Euler(0, 90, 0);
            chest.LocalMinLevel = 1;
            chest.LocalMaxLevel = 2;
            chest.StartingVelocity = new Vector3(0, 0, 5);
        }
        Host.Step();
        WeaponAttuner[] guns = Object.FindObjectsOfType<WeaponAttuner>();
        Assert.Equal(3, guns.Length);
        // The max level is excluded, and the velocity is turned into world space.
        Assert.All(guns, g => Assert.Equal(1, (int)g.wepdata.value));
        Vector3 v = guns[0].GetComponent<Rigidbody>().velocity;
        Assert.Equal(5f, v.x, 3);
        Assert.Equal(0f, v.z, 3);

        // With the static override on, the chest ignores its local range and spawns at StaticLevel
        // 4, even though LocalMaxLevel is 2.
        WeaponGenerator.StaticOverride = true;
        WeaponGenerator.StaticLevel = 4;
        new GameObject("Chest").AddComponent<WeaponGenerator>().LocalMaxLevel = 2;
        Host.Step();
        // Except removes the three earlier guns, so Single picks out the one the new chest
        // spawned.
        Assert.Equal(4, (int)Object.FindObjectsOfType<WeaponAttuner>().Except(guns).Single().wepdata.value);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void RollsKeepTheTypeProjectileAndDamageRules()
    {
        var types = new System.Collections.Generic.HashSet<weapon_type>();
        for (int i = 0; i < 300; i++)
        {
            // The level cycles from 0 to 7, so every one of those levels is rolled many times.
            Weapon w = WeaponGenerator.Diagnose_Weapon(i % 8);
            types.Add(w.type);
            Assert.Equal(w.type == weapon_type.Launcher, w.proj == projectile_type.Rocket);
            // Damage is rolled after type, barrel, clip and extra: taking the later projectile, stock
            // and element changes off leaves (value / 2 + 1) * (50 + d5) / (shots * fire_speed).
            float value = w.value, damage = w.damage, melee = 1f;
            if (w.proj == projectile_type.Laser) { value -= 1; damage /= 0.65f; }
            if (w.proj == projectile_type.Grenade) value -= 2;
            if (w.stock == StockMods.FullStock) { value -= 1; damage /= 0.5f; melee = 2f; }
            if (w.stock == StockMods.Nimble) { value -= 2; melee = 0.5f; }
            if (w.damage_type != damage_type.Physical)
            {
                value -= 1;
                if (w.damage_type != damage_type.Fire && w.damage_type != damage_type.Ice && w.damage_type != damage_type.Lightning) damage /= 1.15f;
            }
            // Worked example: a Physical bullet roll at value 6 with 1 shot, fire_speed 2 and
            // damage 106 gives 106 * 1 * 2 / (6 / 2 + 1) - 50 = 3.
            float roll = damage * w.shots * w.fire_speed / (value / 2 + 1) - 50;
            // The d5 roll must come back as a whole number from 1 to 5; the slack of 0.01 absorbs
            // float error from the divisions.
            Assert.InRange(roll, 0.99f, 5.01f);
            Assert.Equal(Mathf.Round(roll), roll, 2);
            // Melee uses the corrected value; for example value 3 with FullStock gives 10 * 4 * 2
            // = 80.
            Assert.Equal(10f * (value + 1) * melee, w.melee_damage, 3);
        }
        // Rolls 2 and 4 become Magnum, so no Pistol or Sniper comes out.
        Assert.Equal(new[] { weapon_type.SMG, weapon_type.Shotgun, weapon_type.Launcher, weapon_type.Magnum }, types.OrderBy(t => t));
    }

    /// <summary>
    /// A generated gun of the type, its roll replaced by the given one before its Start.
    /// </summary>
    static Gun Attuned(weapon_type type, Weapon w)
    {
        GameObject go;
        // Guns are generated 100 units below the origin, and any of the wrong type is destroyed,
        // until one of the requested type comes out.
        while ((go = WeaponGenerator.Generate_Weapon_BallsToWalls(Vector3.down * 100)).GetComponent<WeaponAttuner>().wepdata.type != type)
        {
            Object.Destroy(go);
        }
        // The type is forced to match the generated body, and fire speed and clip size are fixed,
        // so only the fields the test supplies change between guns.
        w.type = type;
        w.fire_speed = 2;
        w.clip_size = 10;
        go.GetComponent<WeaponAttuner>().wepdata = w;
        return go.GetComponent<Gun>();
    }

    static string Mesh(Gun gun, string part)
    {
        // Checks that the part's render mesh and collider mesh are the same object, then returns
        // the mesh name, or null when the part has no mesh.
        Transform t = gun.transform.FindChild(part);
        Assert.Same(t.GetComponent<MeshFilter>().sharedMesh, t.GetComponent<MeshCollider>().sharedMesh);
        return t.GetComponent<MeshFilter>().sharedMesh?.name;
    }

    [Fact]
    public void ModsAndElementsShapeTheAttunedGun()
    {
        Gun flak = Attuned(weapon_type.Launcher, new Weapon { proj = projectile_type.Grenade, bullet_force = 40, barrel = BarrelMods.DoubleBarrel,
            extra = Extra.Multishot, clip = ClipMods.QuickEject, stock = StockMods.FullStock, damage_type = damage_type.Fire });
        Gun laser = Attuned(weapon_type.SMG, new Weapon { proj = projectile_type.Laser, barrel = BarrelMods.Accurate, extra = Extra.Heavy,
            clip = ClipMods.DrumMag, stock = StockMods.Nimble, damage_type = damage_type.Lightning });
        Gun bullet = Attuned(weapon_type.Magnum, new Weapon { proj = projectile_type.Bullet, bullet_force = 190, barrel = BarrelMods.Impact,
            extra = Extra.Compact, clip = ClipMods.HighCapacity, damage_type = damage_type.Ice });
        Host.Step();

        // A Grenade projectile on a Launcher loads the Flak prefab at the roll's bullet_force, and
        // this roll spends 4 ammo per shot.
        Assert.Equal("Flak", flak.Projectile.name);
        Assert.Equal(40f, flak.ProjectileSpeed);
        Assert.NotNull(flak.Casing);
        Assert.Equal(4, flak.AmmoSpentPerShot);
        Assert.Equal(0.35f, flak.RayWidth, 4);
        Assert.StartsWith("DoubleBarrel", Mesh(flak, "Barrel"));
        Assert.StartsWith("Bulky", Mesh(flak, "Stock"));
        Assert.Equal("reloadQuickEject", flak.ReloadSound);
        Assert.Equal(("launcherNoAmmo", "meleeHitHeavy", "shootGrendade"), (flak.OutOfAmmoSound, flak.MeleeHitSounds, flak.ShootSound));
        // Posted events are recorded as pairs of event name and game object, so this checks that
        // the size event was posted on this gun.
        Assert.Contains(("setSize_Large", flak.gameObject), AkSoundEngine.PostedEvents);
        Assert.Equal("MuzzleBurning", flak.MuzzleFlashPrefab.name);
        // The fire element colours the ray end red, the ray start red at 0.4 alpha, and the clip
        // red, and it uses the burning muzzle flash.
        Assert.Equal(Color.red, flak.RayEndColor);
        Assert.Equal(new Color(1, 0, 0, 0.4f), flak.RayStartColor);
        Assert.Equal(Color.red, flak.transform.FindChild("Clip").GetComponent<MeshRenderer>().material.color);

        // The laser shoots rays, so it has neither a projectile nor a casing.
        Assert.True(laser.ShootsRay);
        Assert.Null(laser.Projectile);
        Assert.Null(laser.Casing);
        Assert.Equal(1, laser.AmmoSpentPerShot);
        Assert.Equal(0.05f, laser.RayWidth, 4);
        // The laser gun is scaled up by 1.125, and the bullet gun below is scaled down by the same
        // factor.
        Assert.Equal(Vector3.one * 1.125f, laser.transform.localScale);
        Assert.StartsWith("Accurate", Mesh(laser, "Barrel"));
        Assert.StartsWith("Nimble", Mesh(laser, "Stock"));
        Assert.StartsWith("DrumMag", Mesh(laser, "Clip"));
        Assert.Equal("reloadDrumMag", laser.ReloadSound);
        Assert.Equal("ShockMuzzle", laser.MuzzleFlashPrefab.name);
        Assert.Equal(Color.yellow, laser.RayEndColor);

        Assert.Equal("Bullet", bullet.Projectile.name);
        Assert.Equal(190f, bullet.ProjectileSpeed);
        Assert.Equal(0.15f, bullet.RayWidth, 4);
        Assert.Equal(1f / 1.125f, bullet.transform.localScale.x, 4);
        Assert.StartsWith("HighClip", Mesh(bullet, "Clip"));
        // This roll sets no stock, so the Stock part has no mesh.
        Assert.Null(Mesh(bullet, "Stock"));
        Assert.Null(bullet.MuzzleFlashPrefab);
        Assert.Equal(Color.cyan, bullet.RayEndColor);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void AScopeMovesTheGunAndRendersToItsOwnTextureOnlyWhileScoped()
    {
        // A scope has its own render texture, shown through a copy of CamCorder.
        GameObject a = Object.Instantiate(Resources.Load<GameObject>("GunParts/Sniper"));
        GameObject b = Object.Instantiate(Resources.Load<GameObject>("GunParts/Sniper"));
        Host.Step();
        Camera scope = a.GetComponentInChildren<Camera>();
        RenderTexture texture = scope.targetTexture;
        Assert.True(texture.IsCreated());
        Assert.Equal(1920, texture.width);
        // The two copies do not share a texture, so each scope renders separately.
        Assert.NotSame(texture, b.GetComponentInChildren<Camera>().targetTexture);
        Assert.Same(texture, scope.GetComponent<MeshRenderer>().sharedMaterial.GetTexture("_MainTex"));
        // SetScope is sent as a message; scoping turns the scope camera on and moves the gun to
        // the scoped position, and unscoping turns the camera off.
        a.SendMessage("SetScope", true);
        Assert.True(scope.enabled);
        Assert.Equal(AuthorityWeaponPositions.GetWeaponScopedPosition(), a.transform.localPosition);
        a.SendMessage("SetScope", false);
        Assert.False(scope.enabled);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void LookingAtAGunPopsUpItsStatsAgainstTheHeldOne()
    {
        GameObject player = Object.Instantiate(Resources.Load<GameObject>("Players/Player"));
        // The held SMG's roll leaves damage at its default and sets accuracy 2 and melee 30, which
        // sets up the comparison colours checked below.
        Gun held = Attuned(weapon_type.SMG, new Weapon { accuracy = 2, melee_damage = 30 });
        player.GetComponent<Inventory>().Primary = held.gameObject;
        Gun seen = Attuned(weapon_type.Magnum, new Weapon { name = "Lvl: 1 Magnum", value = 1, damage = 12.7f, shots = 2, accuracy = 2, melee_damage = 20 });
        // The gun is placed where the test expects the new player's view to land on it, so that
        // its popup opens.
        seen.transform.position = new Vector3(0, 0.6f, 1.2f);
        Host.Step();

        Transform popup = seen.GetComponent<WeaponPickup>().PopupCanvas.transform;
        Assert.Equal("Lvl: 1 Magnum", popup.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(Color.white, popup.FindChild("Text").GetComponent<UnityEngine.UI.Text>().color);
        // The damage 12.7 is shown as 12, so the popup truncates rather than rounds, and 2 shots
        // are shown as "(x2)".
        Assert.EndsWith("12 (x2)", popup.FindChild("Damage").GetComponent<UnityEngine.UI.Text>().text);
        // The colours compare the gun with the held one: higher damage gives green, equal accuracy
        // gives yellow, and lower melee (20 against 30) gives red.
        Assert.Equal(Color.green, popup.FindChild("DamageI").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Color.yellow, popup.FindChild("AccuracyI").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Color.red, popup.FindChild("MeleeDamageI").GetComponent<UnityEngine.UI.Image>().color);
        // The popup turns to face the player's HUD camera.
        Assert.Same(player.GetComponent<PlayerController>().MyHudCamera, popup.GetComponent<LookAt>().Target);
        Assert.Empty(Host.Exceptions);
    }
}
