/*
 * Slows a rigidbody for a while. Slow attaches a fresh particle effect and starts a countdown, and
 * Update damps velocity each frame until the countdown ends, then removes the effect and this
 * component.
 */
using UnityEngine;

public class Slowed : MonoBehaviour {

    float Timer = 0;
    float Timed = 0;
    bool Started = false;

    GameObject Partic;

    public void Slow(float timer)
    {
        // Calling Slow again replaces the existing effect and restarts the countdown instead of
        // stacking.
        if (gameObject.transform.FindChild("Slowed(Clone)")== null)
        {
            Partic = Instantiate(Resources.Load<GameObject>("GunParts/Slowed"), gameObject.transform.position, new Quaternion());
            Partic.transform.parent = gameObject.transform;
        }
        else
        {
            Destroy(gameObject.transform.FindChild("Slowed(Clone)").gameObject);
            Partic = Instantiate(Resources.Load<GameObject>("GunParts/Slowed"), gameObject.transform.position, new Quaternion());
            Partic.transform.parent = gameObject.transform;
        }
        Timer = timer;
        Timed = 0;
        Started = true;
    }

    void Update()
    {
        if (Started)
        {
            // Damping is applied per frame, not per second. At 60 frames, one second leaves about
            // 0.9^60 ≈ 0.2% of the speed.
            gameObject.GetComponent<Rigidbody>().velocity = gameObject.GetComponent<Rigidbody>().velocity * 0.9f;  
            Timed = Timed + Time.deltaTime;
            if (Timed >= Timer)
            {
                if (Partic!=null)
                {
                    Destroy(Partic);
                }
                
                Destroy(this);
            }
        }
    }

}
