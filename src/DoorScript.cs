using UnityEngine;

/// <summary>
/// Opens or closes a door and posts the Wwise music event for the area being entered.
/// </summary>
public class DoorScript : MonoBehaviour 
{
    public int DoorID;
    public bool ExitDoor;
    public bool EntranceDoor;
    public bool BossDoor;

    string ReturnedDoor;
    private float ClosedPosition;
    private float OpenPosition;

	// Use this for initialization
	void Start () 
    {
        // The closed height is taken from the starting local position, so the door must be placed
        // closed in the scene.
        ClosedPosition = gameObject.transform.localPosition.y;
        OpenPosition = 0.5f;
	}

    public void AssignAsExit()
    {
        ExitDoor = true;
    }

    /// <summary>
    /// Deactivates the door's mesh (making it transparent) and its collider, allowing people to pass through it.
    /// </summary>
    public void Open()
    {
        // Time.time is used as the lerp factor; it passes 1 soon after startup, so the door moves
        // straight to its end height.
        transform.localPosition = new Vector3(0, Mathf.Lerp(ClosedPosition, OpenPosition, Time.time), 0);
        this.gameObject.GetComponent<MeshRenderer>().enabled = false;
        GetComponent<Collider>().enabled = false;

        // Exit doors never post music; other doors post boss or room music.
        if (!ExitDoor)
        {
            if (BossDoor)
            {
                TriggerBossMusic();
            }
            else
            {
                TriggerRoomMusic();
            }
        }
    }

    /// <summary>
    /// Activates the door's mesh, and blocks people from passing through it.
    /// </summary>
    public void Close()
    {
        transform.localPosition = new Vector3(0, Mathf.Lerp(transform.localPosition.y, ClosedPosition, Time.time), 0);
        this.gameObject.GetComponent<MeshRenderer>().enabled = true;
        GetComponent<Collider>().enabled = true;
    }

    private void TriggerHallMusic()
    {
        AkSoundEngine.PostEvent("enterHall", this.gameObject);
    }

    private void TriggerRoomMusic()
    {
        AkSoundEngine.PostEvent("enterRoom", this.gameObject);
    }
    private void TriggerBossMusic()
    {
        AkSoundEngine.PostEvent("enterBoss", this.gameObject);
    }
}
