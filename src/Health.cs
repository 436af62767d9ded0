using UnityEngine;
using System.Collections;

/// <summary>
/// Takes hits sent with the OnDamage message. Shows them (OnHealthUpdate, OnDamagePopup), applies the
/// element (Fire burns through DamageOverTime, Ice slows through Slowed) and at zero sends OnDeath,
/// once, to its object and OnDeath(gameObject) to the match's World object when there is one.
/// </summary>
public class Health : MonoBehaviour
{
    public float MaxHealth = 100f;
    [System.NonSerialized] public float CurrentHealth;
    public bool Invulnerable;
    private bool GodMode;
    private bool Dead;
    private GameObject KilledBy;

    void Awake()
    {
        CurrentHealth = MaxHealth;
    }

    /// <summary>
    /// Tells the HUD the starting health once the object's other components have started.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        SendMessage("OnHealthUpdate", CurrentHealth, SendMessageOptions.DontRequireReceiver);
    }

    void OnDamage(DamageInfo info)
    {
        if (Invulnerable || GodMode || Dead)
        {
            return;
        }
        CurrentHealth -= info.Damage;
        KilledBy = info.Damager;
        SendMessage("OnHealthUpdate", CurrentHealth, SendMessageOptions.DontRequireReceiver);
        // The popup faces the damager; a hit without one (the console's wipe) shows none.
        if (info.Damager != null)
        {
            SendMessage("OnDamagePopup", info, SendMessageOptions.DontRequireReceiver);
        }
        if (info.Type == damage_type.Fire)
        {
            // One burn per object: a new fire hit restarts it.
            DamageOverTime burn = GetComponent<DamageOverTime>();
            if (burn == null)
            {
                burn = gameObject.AddComponent<DamageOverTime>();
            }
            burn.Burn(1f, info);
        }
        else if (info.Type == damage_type.Ice)
        {
            Slowed slow = GetComponent<Slowed>();
            if (slow == null)
            {
                slow = gameObject.AddComponent<Slowed>();
            }
            slow.Slow(2f);
        }
        if (CurrentHealth <= 0)
        {
            Dead = true;
            SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            GameObject world = GameObject.Find("World");
            if (world != null)
            {
                world.SendMessage("OnDeath", gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// The last damager, which is the killer once health has reached zero.
    /// </summary>
    public GameObject GetKilledBy()
    {
        return KilledBy;
    }

    /// <summary>
    /// Heals by the pickup's Value, up to MaxHealth, and uses the pickup up.
    /// </summary>
    void OnHealthPickUp(GameObject pickup)
    {
        CurrentHealth = Mathf.Min(CurrentHealth + pickup.GetComponent<WeaponPickup>().Value, MaxHealth);
        SendMessage("OnHealthUpdate", CurrentHealth, SendMessageOptions.DontRequireReceiver);
        Destroy(pickup);
    }

    /// <summary>
    /// The console's god command: toggles taking no damage.
    /// </summary>
    void OnGodMode()
    {
        GodMode = !GodMode;
    }
}
