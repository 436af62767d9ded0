/*
 * Rolls random weapon stats and turns them into spawned gun objects. Generate_Weapon_Internal
 * builds a Weapon by calling the part pickers in a fixed order. Each picker rolls a die and
 * applies its modifier's stat changes, name prefix and value bonus, and value becomes the level
 * shown in the name. Generate_Weapon rerolls whole weapons until the truncated value equals the
 * requested level. GunPicker then instantiates the prefab for the weapon's type, and the data is
 * attached to its WeaponAttuner. Start and SpawnWeapon choose a level from the static override or
 * the local range and give the new gun a starting velocity.
 */
using UnityEngine;

public class WeaponGenerator : MonoBehaviour
{


    /// <summary>
    /// Static, so it is shared by every WeaponGenerator: while true, each one that spawns on Start
    /// uses StaticLevel instead of its own range.
    /// </summary>
    [SerializeField] public static bool StaticOverride;
    // The level to override the weapon generation to.
    [SerializeField] public static int StaticLevel = 0;
    /// <summary>
    /// Bounds for random levels. Unity's integer Random.Range excludes its max, so levels run from
    /// LocalMinLevel to LocalMaxLevel - 1, and equal bounds always give LocalMinLevel.
    /// </summary>
    [SerializeField] public int LocalMinLevel;
    [SerializeField] public int LocalMaxLevel;
    // Spawns a weapon on start.
    [SerializeField] public bool SpawnOnStart = true;
    /// <summary>
    /// Given in this generator's local space; SpawnWeapon converts it to world space before
    /// applying it to the gun.
    /// </summary>
    [SerializeField] public Vector3 StartingVelocity = new Vector3(0, 0, 0);

    // Use this for initialization
    void Start()
    {
        if (SpawnOnStart)
        {
            if (StaticOverride)
            {
                SpawnWeapon(StaticLevel);
            }
            else
            {
                SpawnWeapon(Random.Range(LocalMinLevel, LocalMaxLevel));
            }
        }
    }

    public void SpawnWeapon()
    {
        SpawnWeapon(Random.Range(LocalMinLevel, LocalMaxLevel));
    }

    /// <summary>
    /// Creates a weapon of exactly this level at the generator's position. The spawned prefab needs
    /// a Rigidbody, because the next line reads it without a null check.
    /// </summary>
    public void SpawnWeapon(int level)
    {
        GameObject gun = Generate_Weapon(level, gameObject.transform.position);
        // TransformDirection rotates the local velocity by this object's rotation and ignores its
        // scale, so a generator turned 90 degrees launches the gun sideways in world terms.
        gun.GetComponent<Rigidbody>().velocity = transform.TransformDirection(StartingVelocity);
    }

    /// <summary>
    /// Unity's float Random.Range includes its upper bound, so truncating and adding 1 gives 1 to
    /// sides, and sides + 1 when the draw lands exactly on sides.
    /// </summary>
    public static int DieRoll(int sides)
    {
        return (int)Random.Range(0f, sides) + 1;
    }

    private static Weapon Generate_Weapon_Internal(Vector3 pos)
    {
        var weapon = new Weapon();
        // The type must be decided first, because it sets the base name and stats that the barrel,
        // clip and extra modifiers then scale.
        Decide_Type(ref weapon);
        AddBarrel(ref weapon);
        AddClip(ref weapon);
        AddExtra(ref weapon);
        // Melee damage comes only from the value gathered so far, so value 2.5 gives 35. Stock
        // modifiers applied later still scale this result.
        weapon.melee_damage = 10f * (weapon.value + 1f);
        // Damage = (value/2 + 1) * (50 + d5) / (shots * fire_speed), so more shots or faster fire
        // lower per-shot damage. Example: value 3, 1 shot, fire_speed 9 and a roll of 4 give 2.5 *
        // 54 / 9 = 15. This runs before ProjType, AddStock and AddElement, so their multipliers
        // (Laser 0.65, Bashing 0.5, unprefixed element 1.15) act on it.
        weapon.damage = ((weapon.value / 2f) + 1f) * (50f + DieRoll(5)) / (weapon.shots * weapon.fire_speed);
        ProjType(ref weapon);
        AddStock(ref weapon);
        AddElement(ref weapon);
        // Prefixes stack outward in call order, giving names such as "Lvl: <value> Burning Laser
        // Heavy DoubleBarrel Shotgun". Value is a float, so a fractional level prints with its
        // fraction.
        weapon.name = "Lvl: " + weapon.value + " " + weapon.name;
        return weapon;
    }

    /// <summary>
    /// Returns a gun of whatever level one roll produces, with no level-matching loop.
    /// </summary>
    public static GameObject Generate_Weapon_BallsToWalls(Vector3 pos)
    {
        var weapon = Generate_Weapon_Internal(pos);
        GameObject gun = GunPicker(ref weapon, pos);
        gun.GetComponent<WeaponAttuner>().wepdata = weapon;
        return gun;
    }

    /// <summary>
    /// Rerolls like Generate_Weapon but returns only the data and creates no GameObject.
    /// </summary>
    public static Weapon Diagnose_Weapon(int value)
    {
        var result = new Weapon();
        do
        {
            result = Generate_Weapon_Internal(new Vector3(0f, 0f, 0f));
        } while ((int)result.value != value);

        return result;
    }

    public static GameObject Generate_Weapon(int value, Vector3 pos)
    {
        var weapon = new Weapon();
        // Whole weapons are rerolled rather than adjusted, and there is no retry limit, so the
        // requested level must be one the rolls can produce. The (int) cast truncates, so value
        // 4.5 matches level 4.
        do
        {
            weapon = Generate_Weapon_Internal(pos);
        } while ((int)weapon.value != value);

        GameObject gun = GunPicker(ref weapon, pos);
        gun.GetComponent<WeaponAttuner>().wepdata = weapon;
        gun.transform.position = pos;
        return gun;
    }

    /// <summary>
    /// Loads the prefab for wep.type from Resources/GunParts and instantiates it at pos, falling
    /// back to the Magnum prefab for unlisted types. Callers read WeaponAttuner from the result
    /// without a null check.
    /// </summary>
    private static GameObject GunPicker(ref Weapon wep, Vector3 pos)
    {
        GameObject result = null;
        switch (wep.type)
        {
            case weapon_type.Pistol:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Pistol"), pos, default(Quaternion));
                break;
            case weapon_type.Shotgun:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Shotgun"), pos, default(Quaternion));
                break;
            case weapon_type.SMG:
                result = Instantiate(Resources.Load<GameObject>("GunParts/SMG"), pos, default(Quaternion));
                break;
            case weapon_type.Sniper:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Sniper"), pos, default(Quaternion));
                break;
            case weapon_type.Launcher:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Launcher"), pos, default(Quaternion));
                // Widens the ray of the instantiated clone only, not the loaded prefab: a base
                // width of 0.2 becomes 0.7.
                result.GetComponent<Gun>().RayWidth *= 3.5f;
                break;
            case weapon_type.Magnum:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Magnum"), pos, default(Quaternion));
                break;
            default:
                result = Instantiate(Resources.Load<GameObject>("GunParts/Magnum"), pos, default(Quaternion));
                break;
        }
        return result;
    }

    private static projectile_type ProjType(ref Weapon wep)
    {
        var roll = 0;
        // Launchers reroll until the projectile is not Bullet, Laser or Grenade and casts below 5.
        // Every other type only rerolls away Rocket.
        if (wep.type == weapon_type.Launcher)
        {
            do
            {
                roll = DieRoll(5);
                wep.proj = (projectile_type)roll;
            } while (wep.proj == projectile_type.Bullet || wep.proj == projectile_type.Laser ||
                     wep.proj == projectile_type.Grenade || (int)wep.proj >= 5);
        }
        else
        {
            do
            {
                roll = DieRoll(5);
                wep.proj = (projectile_type)roll;
            } while (wep.proj == projectile_type.Rocket);
        }
        // Matches the final raw roll against the enum's integer values; a roll matching no listed
        // case is reset to Bullet.
        switch (roll)
        {
            case (int)projectile_type.Bullet:
                wep.name = "Bullet " + wep.name;
                wep.bullet_force = 140f;
                return (projectile_type)roll;
            case (int)projectile_type.Laser:
                wep.name = "Laser " + wep.name;
                wep.damage *= 0.65f;
                wep.bullet_force = 0f;
                wep.value += 1f;
                wep.crit -= 5;
                return (projectile_type)roll;
            case (int)projectile_type.Grenade:
                wep.name = "Grenade " + wep.name;
                wep.bullet_force = 40f;
                wep.value += 2f;
                wep.crit += 5;
                return (projectile_type)roll;
            case (int)projectile_type.Rocket:
                wep.name = "Rocket " + wep.name;
                wep.bullet_force = 50f;
                wep.crit += 5;
                return (projectile_type)roll;
            default:
                wep.proj = projectile_type.Bullet;
                wep.name = "Bullet " + wep.name;
                wep.bullet_force = 140f;
                return projectile_type.Bullet;
        }
    }

    private static weapon_type Decide_Type(ref Weapon weapon)
    {
        // The roll is cast straight to weapon_type. Only SMG, Shotgun, Launcher and Magnum have
        // cases, and any other roll becomes a Magnum with Magnum stats, so weapon.type leaves here
        // as one of those four.
        var roll = DieRoll(6);
        weapon.type = (weapon_type)roll;
        switch (roll)
        {
            case (int)weapon_type.SMG:
                weapon.name = "SMG";
                weapon.fire_speed = 9f;
                weapon.accuracy = 2.5f;
                weapon.clip_size = 20f;
                weapon.damage = 1.5f;
                weapon.draw_speed = 2f;
                weapon.melee_damage += 3f;
                weapon.melee_speed = 2f;
                weapon.reload_speed = 1f;
                weapon.sight_speed = 3f;
                weapon.automatic = true;
                weapon.triggerFingers = true;
                weapon.value += 0.5f;
                return (weapon_type)roll;
            case (int)weapon_type.Shotgun:
                weapon.name = "Shotgun";
                weapon.fire_speed = 2f;
                weapon.accuracy = 8f;
                weapon.clip_size = 10f;
                weapon.damage = 2f;
                weapon.draw_speed = 3f;
                weapon.melee_damage += 4f;
                weapon.melee_speed = 2f;
                weapon.reload_speed = 2f;
                weapon.sight_speed = 3f;
                // Shotgun is the only type that sets shots here; DoubleBarrel and Multishot later
                // scale it.
                weapon.shots = 5;
                weapon.automatic = false;
                weapon.triggerFingers = false;
                weapon.value += 1f;
                return (weapon_type)roll;
            case (int)weapon_type.Launcher:
                weapon.name = "Launcher";
                weapon.fire_speed = 1f;
                weapon.accuracy = 1f;
                weapon.clip_size = 3f;
                weapon.damage = 10f;
                weapon.draw_speed = 5f;
                weapon.melee_damage += 4f;
                weapon.melee_speed = 1f;
                weapon.reload_speed = 3f;
                weapon.sight_speed = 1f;
                weapon.automatic = false;
                weapon.triggerFingers = false;
                weapon.value += 2.5f;
                return (weapon_type)roll;
            case (int)weapon_type.Magnum:
                weapon.name = "Magnum";
                weapon.fire_speed = 5f;
                weapon.accuracy = 1.5f;
                weapon.clip_size = 10f;
                weapon.damage = 4f;
                weapon.draw_speed = 5f;
                weapon.melee_damage += 4f;
                weapon.melee_speed = 1f;
                weapon.reload_speed = 3f;
                weapon.sight_speed = 3f;
                weapon.automatic = false;
                weapon.triggerFingers = true;
                return (weapon_type)roll;
            default:
                weapon.type = weapon_type.Magnum;
                weapon.name = "Magnum";
                weapon.fire_speed = 5f;
                weapon.accuracy = 1.5f;
                weapon.clip_size = 10f;
                weapon.damage = 4f;
                weapon.draw_speed = 5f;
                weapon.melee_damage += 4f;
                weapon.melee_speed = 1f;
                weapon.reload_speed = 3f;
                weapon.sight_speed = 3f;
                weapon.automatic = false;
                weapon.triggerFingers = true;
                return (weapon_type)roll;
        }
    }

    private static void AddElement(ref Weapon weapon)
    {
        // Rolls above 7 (8 of the 15 outcomes) stay Physical with no value bonus. Rolls 1 to 7 are
        // cast to damage_type and add 1 to value.
        var roll = DieRoll(15);
        if (roll > 7)
        {
            weapon.damage_type = damage_type.Physical;
        }
        else
        {
            AddElement(ref weapon, (damage_type)roll, 1);
        }
    }

    private static void AddExtra(ref Weapon weapon)
    {
        // Rolls 1 to 4 each pick one extra, a 1 in 11 chance apiece; every other outcome leaves
        // Extra.None.
        switch (DieRoll(11))
        {
            case 1:
                AddMultishot(ref weapon);
                break;
            case 2:
                AddCompact(ref weapon);
                break;
            case 4:
                AddRapidFire(ref weapon);
                break;
            case 3:
                AddHeavy(ref weapon);
                break;
            default:
                weapon.extra = Extra.None;
                break;
        }
    }

    private static void AddBarrel(ref Weapon weapon)
    {
        // Rolls 1 to 3 pick a barrel mod, so 7 of the 10 outcomes give none.
        switch (DieRoll(10))
        {
            case 1:
                AddAccurate(ref weapon);
                break;
            case 3:
                AddImpact(ref weapon);
                break;
            case 2:
                AddDoubleBarrel(ref weapon);
                break;
            default:
                weapon.barrel = BarrelMods.None;
                break;
        }
    }

    private static void AddStock(ref Weapon weapon)
    {
        // Only rolls 1 and 2 add a stock mod.
        switch (DieRoll(9))
        {
            case 2:
                AddFullStock(ref weapon);
                break;
            case 1:
                AddNimble(ref weapon);
                break;
            default:
                weapon.stock = StockMods.None;
                break;
        }
    }

    private static void AddClip(ref Weapon weapon)
    {
        // Rolls 1 to 3 pick a clip mod.
        switch (DieRoll(10))
        {
            case 2:
                AddHighCapacity(ref weapon);
                break;
            case 1:
                AddQuickEject(ref weapon);
                break;
            case 3:
                AddDrumMag(ref weapon);
                break;
            default:
                weapon.clip = ClipMods.None;
                break;
        }
    }

    /// <summary>
    /// Fire, Ice and Lightning add only a name prefix. Any other element gets no prefix but takes
    /// 1.15x damage. Every call adds value.
    /// </summary>
    private static void AddElement(ref Weapon wep, damage_type type, int value)
    {
        wep.damage_type = type;
        switch (type)
        {
            case damage_type.Fire:
                wep.name = "Burning " + wep.name;
                break;
            case damage_type.Ice:
                wep.name = "Freezing " + wep.name;
                break;
            case damage_type.Lightning:
                wep.name = "Shocking " + wep.name;
                break;
            default:
                wep.damage *= 1.15f;
                break;
        }
        wep.value += value;
    }

    private static void AddMultishot(ref Weapon wep)
    {
        wep.extra = Extra.Multishot;
        wep.name = "Multishot " + wep.name;
        wep.accuracy *= 2f;
        // Uses integer division: 1 shot becomes 2, 5 become 8, and a DoubleBarrel shotgun's 10
        // become 16.
        wep.shots += 1 + wep.shots / 2;
        wep.fire_speed *= 0.75f;
        wep.value += 3f;
    }

    private static void AddCompact(ref Weapon wep)
    {
        wep.extra = Extra.Compact;
        wep.name = "Compact " + wep.name;
        wep.damage *= 0.85f;
        wep.fire_speed *= 1.35f;
        wep.reload_speed *= 0.5f;
        wep.draw_speed += 1f;
        wep.value += 1f;
    }

    private static void AddRapidFire(ref Weapon wep)
    {
        wep.extra = Extra.RapidFire;
        wep.name = "Full Auto " + wep.name;
        wep.reload_speed *= 1.25f;
        wep.fire_speed *= 1.5f;
        wep.damage *= 0.85f;
        wep.value += 1f;
    }

    private static void AddHeavy(ref Weapon wep)
    {
        wep.extra = Extra.Heavy;
        wep.name = "Heavy " + wep.name;
        wep.damage *= 1.25f;
        wep.fire_speed *= 0.85f;
        wep.reload_speed *= 1.5f;
        wep.draw_speed -= 1f;
        wep.value += 1f;
    }

    private static void AddAccurate(ref Weapon wep)
    {
        wep.barrel = BarrelMods.Accurate;
        wep.accuracy /= 1.5f;
        wep.crit -= 3;
        wep.value += 1f;
    }

    private static void AddImpact(ref Weapon wep)
    {
        wep.barrel = BarrelMods.Impact;
        wep.fire_speed *= 0.75f;
        wep.bullet_force += 50f;
        wep.value += 2f;
    }

    private static void AddDoubleBarrel(ref Weapon wep)
    {
        wep.barrel = BarrelMods.DoubleBarrel;
        wep.name = "DoubleBarrel " + wep.name;
        wep.accuracy *= 2f;
        // AddBarrel runs before AddExtra, so this doubling happens before Multishot's increase.
        wep.shots *= 2;
        wep.fire_speed *= 0.85f;
        wep.value += 2f;
    }

    private static void AddFullStock(ref Weapon wep)
    {
        wep.stock = StockMods.FullStock;
        wep.name = "Bashing " + wep.name;
        // AddStock runs after melee damage is computed, so the doubling applies to the final melee
        // value.
        wep.draw_speed /= 2f;
        wep.melee_speed /= 2f;
        wep.melee_damage *= 2f;
        wep.accuracy *= 0.85f;
        wep.damage *= 0.5f;
        wep.value += 1f;
    }

    private static void AddNimble(ref Weapon wep)
    {
        wep.stock = StockMods.Nimble;
        wep.draw_speed *= 2f;
        wep.melee_speed *= 2f;
        // Halves the melee damage already computed, so 35 becomes 17.5.
        wep.melee_damage /= 2f;
        wep.value += 2f;
    }

    private static void AddHighCapacity(ref Weapon wep)
    {
        wep.clip = ClipMods.HighCapacity;
        wep.clip_size *= 2f;
        wep.value += 1f;
    }

    private static void AddQuickEject(ref Weapon wep)
    {
        wep.clip = ClipMods.QuickEject;
        // clip_size is a float, so a 10-round clip becomes 7.5 and a 20-round clip becomes 15.
        wep.clip_size *= 0.75f;
        wep.reload_speed /= 2f;
        wep.value += 1f;
    }

    private static void AddDrumMag(ref Weapon wep)
    {
        wep.clip = ClipMods.DrumMag;
        // Doubles capacity at the cost of doubling reload_speed.
        wep.reload_speed *= 2f;
        wep.clip_size *= 2f;
        wep.value += 2f;
    }
}
