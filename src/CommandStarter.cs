using UnityEngine;

/// <summary>
/// Placed in a scene to make sure the console daemon exists, then removes itself.
/// </summary>
public class CommandStarter : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        CommandPrompt.Instance.Init();
        Destroy(gameObject);
	}
}
