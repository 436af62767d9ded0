// The values are the die rolls WeaponGenerator casts to them.
public enum weapon_type
{
    SMG = 1,
    Pistol = 2,
    Shotgun = 3,
    Sniper = 4,
    Launcher = 5,
    Magnum = 6
}

public enum projectile_type
{
    Laser = 1,
    Bullet = 2,
    Grenade = 3,
    Rocket = 4
}

/// <summary>
/// Element rolls 1 to 7 are cast to this, so Physical comes first.
/// </summary>
public enum damage_type
{
    Physical,
    Fire,
    Ice,
    Lightning,
    Arc,
    Linger
}

public enum BarrelMods { None, Accurate, Impact, DoubleBarrel }

public enum ClipMods { None, QuickEject, DrumMag, HighCapacity }

public enum StockMods { None, FullStock, Nimble }

public enum Extra { None, Multishot, Compact, RapidFire, Heavy }
