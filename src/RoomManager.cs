using UnityEngine;
using System.Collections.Generic;

public class RoomManager : MonoBehaviour
{
    public string RoomID;
    public string randExitDoor;
    public List<GameObject> AllDoors = new List<GameObject>();
    public int ChosenEntranceDoor;
    public GameObject RoomExit;

    public void UpdatePosition(Vector3 position) { }
    public void SetupDoors(string prohibited) { }
    public void MarkAsBossDoor(bool boss) { }
}
