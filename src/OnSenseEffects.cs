/*
 * Reacts when the required Sensing component detects or loses an object carrying a PlayerTag. It
 * spawns an exclamation marker and plays a sound only when more than three seconds have passed
 * since a player was last seen.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Sensing))]
public class OnSenseEffects : MonoBehaviour {
    public Vector3 ExclamationOffset = Vector3.zero;

    private AudioSource _AudioSource;

    public bool Exclaims = false;
    public GameObject ExclamationPrefab;
    public AudioClip SoundEffect;

	// Use this for initialization
	void Start () {
	    _AudioSource = GetComponent<AudioSource>();
	    // CountingEnum has to exist before any event arrives, because LostObjectResponse starts it
	    // and DetectedObjectResponse stops it.
	    CountingEnum = CountCoroutine();
        Sensing sn = GetComponent<Sensing>();
        sn.DetectedObject += DetectedObjectResponse;
        sn.LostObject += LostObjectResponse;
    }
	
    private IEnumerator CountingEnum;

    /// <summary>
    /// Counts the tagged players currently sensed; the countdown starts only when this falls to
    /// zero or below.
    /// </summary>
    private int PlayersISee = 0;

    /// <summary>
    /// Starts high so that the first detection counts as a fresh sighting.
    /// </summary>
    private float TimeSinceLastSeen = 10000f;

    private GameObject ExclamationInstance = null;
    void DetectedObjectResponse(GameObject obj) {
        if (!obj.GetComponent<PlayerTag>()) {
            return;
        }
        PlayersISee++;
        // A new enumerator is built so that the next loss starts a fresh countdown instead of
        // resuming this one.
        StopCoroutine(CountingEnum);
        CountingEnum = CountCoroutine();

        // A repeat sighting within three seconds, or while a marker exists, only resets the timer.
        if (TimeSinceLastSeen > 3f && ExclamationInstance == null)
        {
            TimeSinceLastSeen = 0f;
            if (Exclaims) {
                ExclamationInstance = Instantiate(ExclamationPrefab, transform.position + ExclamationOffset, new Quaternion());
                ExclamationInstance.transform.parent = transform;
            }
            if (SoundEffect != null)
            {
                _AudioSource.PlayOneShot(SoundEffect);
            }
        } else {
            TimeSinceLastSeen = 0f;
        }
    }

    void LostObjectResponse(GameObject obj) {
        if (obj.GetComponent<PlayerTag>()) {
            PlayersISee--;
            if (PlayersISee <= 0)
            {
                StartCoroutine(CountingEnum);
            }
        }
    }

    /// <summary>
    /// Adds frame time to TimeSinceLastSeen until it passes three seconds, then ends.
    /// </summary>
    IEnumerator CountCoroutine() {
        while (true) {
            TimeSinceLastSeen += Time.deltaTime;

            if (TimeSinceLastSeen > 3f) {
                break;
            }

            yield return null;
        }
    }

}
