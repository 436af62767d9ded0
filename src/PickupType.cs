/// <summary>
/// Three pickup kinds, Weapon, PICKUP_Health and PICKUP_Ammo, numbered 0 to 2 by default.
/// </summary>
public enum PickupType
{
    Weapon,
    PICKUP_Health,
    PICKUP_Ammo
}
