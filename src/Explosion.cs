using UnityEngine;
using System.Collections.Generic;

public static class Explosion
{
    /// <summary>
    /// Spawns the prefab (if any), posts the sound on the source, and hits and pushes every other
    /// object with a collider in the radius once. A fired projectile's explosion carries its shot (see
    /// Gun.Shots); any other deals plain damage from the source.
    /// </summary>
    public static void At(Vector3 position, float radius, float damage, float force, GameObject prefab, string sound, GameObject source)
    {
        if (prefab != null)
        {
            Object.Instantiate(prefab, position, Quaternion.identity);
        }
        AkSoundEngine.PostEvent(sound, source);
        DamageInfo info;
        if (source == null || !Gun.Shots.TryGetValue(source, out info))
        {
            info = new DamageInfo(damage, source);
        }
        else
        {
            Gun.Shots.Remove(source);
        }
        // Neither the exploding object nor the one it hits for is hurt or pushed by it.
        List<GameObject> hit = new List<GameObject> { source, info.Damager };
        foreach (Collider col in Physics.OverlapSphere(position, radius))
        {
            GameObject obj = col.gameObject;
            if (hit.Contains(obj))
            {
                continue;
            }
            hit.Add(obj);
            obj.SendMessage("OnDamage", info, SendMessageOptions.DontRequireReceiver);
            // A body with an ImpactReciever is pushed by it alone, below.
            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb != null && obj.GetComponent<ImpactReciever>() == null)
            {
                rb.AddExplosionForce(force, position, radius, 0f, ForceMode.Impulse);
            }
            ImpactReciever impact = obj.GetComponent<ImpactReciever>();
            if (impact != null)
            {
                impact.AddForce((obj.transform.position - position).normalized * force);
            }
        }
    }
}
