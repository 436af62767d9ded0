/*
 * Counts TimeUntilDeath down by frame time while Active; once it reaches zero, it optionally sends
 * OnDeath to this object's components, optionally destroys the object, then stops.
 */
using UnityEngine;

public class TimedDeath : MonoBehaviour {
	[SerializeField] public float TimeUntilDeath;
	[SerializeField] public bool SendsDeath;
	[SerializeField] public bool Destroys;
	[SerializeField] public bool Active = true;

    void Update()
    {
        if (!Active)
        {
            return;
        }

        TimeUntilDeath -= Time.deltaTime;

        if (TimeUntilDeath <= 0)
        {
            if (SendsDeath)
            {
                gameObject.SendMessage("OnDeath");
            }

            if (Destroys)
            {
                Destroy(gameObject);
            }

            // Clearing Active halts the countdown, so OnDeath is sent once per activation even
            // when the object is not destroyed.
            Active = false;
        }
    }
}
