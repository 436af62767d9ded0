/*
 * Registers this component and its AudioSource with the PauseLogic singleton when it starts.
 */
using UnityEngine;

public class PauseDaemon : MonoBehaviour {
    public AudioClip MenuSound;

	// Use this for initialization
	void Start () {
        PauseLogic.Instance.Daemon = this;
        PauseLogic.Instance.DaemonAudio = GetComponent<AudioSource>();
	}
}
