using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A capture point of the match; registers with World like SpawnPointLogic. While a living player of the AI
/// side (the side GameManager.OnCapture counts for) stands on its trigger, it is taken over
/// CaptureTime seconds, once.
/// </summary>
public class CapturePointLogic : MonoBehaviour {

    GameObject World;

    [SerializeField]
    float CaptureTime = 5;

    float Progress;
    List<GameObject> PlayersOn = new List<GameObject>();

	void Awake () {
        World = GameObject.Find("World");
        World.SendMessage("OnCapturePointCreated", gameObject, SendMessageOptions.DontRequireReceiver);
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<PlayerController>() != null)
        {
            PlayersOn.Add(other.gameObject);
            SendMessage("OnSteppedOn");
            other.SendMessage("OnObjectiveStepOn");
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (PlayersOn.Remove(other.gameObject))
        {
            SendMessage("OnSteppedOff");
            other.SendMessage("OnObjectiveStepOff");
        }
    }

    void Update () {
        PlayersOn.RemoveAll(player => !player);
        if (Progress >= 1 || !PlayersOn.Exists(player => player.GetComponent<Faction>().Side == Sides.AI && player.GetComponent<PlayerController>().enabled))
        {
            return;
        }
        Progress = Mathf.Min(1, Progress + Time.deltaTime / CaptureTime);
        foreach (GameObject player in PlayersOn)
        {
            player.SendMessage("OnObjectiveBeingCaptured", Progress);
        }
        // Shifts toward blue as the capture advances, as World's lights do.
        SendMessage("OnColorUpdate", new Vector4(1 - Progress, 1 - Progress, 1, 1));
        if (Progress >= 1)
        {
            SendMessage("OnCapture");
            World.SendMessage("OnCapture", gameObject);
        }
    }
}
