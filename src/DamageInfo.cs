using UnityEngine;

/// <summary>
/// One hit, sent with the OnDamage message. A struct, so a receiver that changes its copy (as
/// DamageOverTime does) leaves the sender's alone.
/// </summary>
public struct DamageInfo
{
    public float Damage;
    public GameObject Damager;
    public bool Crit;
    public damage_type Type;

    public DamageInfo(float damage, GameObject damager)
    {
        Damage = damage;
        Damager = damager;
        Crit = false;
        Type = damage_type.Physical;
    }
}
