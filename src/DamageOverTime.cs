/*
 * Applies burning damage to its GameObject. Burn attaches a fire particle child and prepares a
 * reduced Linger hit; Update sends that hit through OnDamage at a fixed interval and, after five
 * hits, removes the particles and this component.
 */
using UnityEngine;

public class DamageOverTime : MonoBehaviour
{
    private float Timer;
    private float Tick;
    private int Ticks;
    private DamageInfo Damage;
    private bool Started;

    private GameObject Partic;


    public void Burn(float timer, DamageInfo damage, float tick = 0.5f)
    {
        // An existing burning child is replaced, so only one effect stays attached.
        if (gameObject.transform.FindChild("Burning(Clone)") == null)
        {
            Partic = Instantiate(Resources.Load<GameObject>("GunParts/Burning"), gameObject.transform.position, new Quaternion());

            Partic.transform.parent = gameObject.transform;
        }
        else
        {
            Destroy(gameObject.transform.FindChild("Burning(Clone)").gameObject);
            Partic = Instantiate(Resources.Load<GameObject>("GunParts/Burning"), gameObject.transform.position, new Quaternion());

            Partic.transform.parent = gameObject.transform;
        }

        Timer = timer;
        Tick = tick;
        Damage = damage;
        // Example: 30 damage becomes 2 per hit; a result of zero or below is raised to 1.
        Damage.Damage /= 15;
        if (Damage.Damage <= 0)
        {
            Damage.Damage = 1;
        }
        Damage.Type = damage_type.Linger;
        Started = true;
    }

    private void Update()
    {
        if (Started)
        {
            // Tick counts up from the tick argument toward timer, so timer is the interval and the
            // first hit comes after timer minus tick: Burn(2, ...) hits after 1.5 s, then every 2
            // s.
            Tick += Time.deltaTime;
            if (Tick >= Timer)
            {
                gameObject.SendMessage("OnDamage", Damage);
                Tick = 0;
                Ticks++;
            }
            // Burn does not reset Ticks, so repeat burns on one component share the same count of
            // five.
            if (Ticks == 5)
            {
                if (Partic != null)
                    Destroy(Partic);
                Destroy(this);
            }
        }
    }
}
