/*
 * Builds a level one room at a time at Position. Each room, whether the starting room, the boss
 * room or a random prefab from Resources "Rooms", is instantiated and has its doors set up from
 * ManageLevel.ProhibitedDirection. It then gets newRoomPosition, is added to LevelRooms, and
 * ManageLevel is told "Adjust" through SendMessage. CreateHallway places a random hallway 40 units
 * toward the room's randExitDoor and records where the next room goes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GenerateLevel : MonoBehaviour {

    public Transform newRoom;
    public Vector3 newRoomPosition;
    /// <summary>
    /// Index into Rooms of the last prefab built.
    /// </summary>
    private int roomchosen;
    public Vector3 Position;
    public string NextRoomEntrance;
    [SerializeField]
    private GameObject StartingRoom;
    [SerializeField]
    private GameObject BossRoom;
    private static Transform BossRoomTransform;
    public List<Transform> Rooms = new List<Transform>();
    public List<Transform> Hallways = new List<Transform>();
    public List<Transform> LevelRooms = new List<Transform>();

 
    void Start()
    {
        Position = new Vector3(0, 0, 0);
    }
 

    /// <summary>
    /// Passes newRoomPosition, which CreateHallway sets, while the room itself is placed at
    /// Position.
    /// </summary>
    void UpdatePathways() {
        newRoom.GetComponent<RoomManager>().UpdatePosition(newRoomPosition);
    }

    void CreateStartingRoom () {
        string prohibitedDoor = gameObject.GetComponent<ManageLevel>().ProhibitedDirection;
        newRoom = Instantiate (StartingRoom.transform, Position, StartingRoom.transform.rotation);
        newRoom.GetComponent<RoomManager> ().SetupDoors (prohibitedDoor);
        UpdatePathways ();
        LevelRooms.Add (newRoom);
        gameObject.GetComponent<ManageLevel> ().SendMessage ("LevelStateManager", "Adjust");
        // The starting room's door is marked as not a boss door, the boss room's as one.
        newRoom.GetComponent<RoomManager>().MarkAsBossDoor(false);

    }
     
    void RoomGatherer() {
        // Appends to Rooms, so Rooms must be filled here before RoomSelector picks from it.
        foreach (Transform C in Resources.LoadAll("Rooms",typeof(Transform)))
        {
            Rooms.Add(C);
        }
    }

    void CreateBossRoom() {
        Debug.Log("Creating boss room");
        BossRoomTransform = BossRoom.transform;
        string prohibitedDoor = gameObject.GetComponent<ManageLevel>().ProhibitedDirection;
        newRoom = Instantiate(BossRoomTransform, Position, BossRoomTransform.rotation);
        newRoom.GetComponent<RoomManager>().SetupDoors(prohibitedDoor);
        UpdatePathways();
        LevelRooms.Add(newRoom);
        gameObject.GetComponent<ManageLevel>().SendMessage("LevelStateManager", "Adjust");
        newRoom.GetComponent<RoomManager>().MarkAsBossDoor(true);
        
        
    }

    public void CreateHallway(Transform Room) {
        Transform Hallway;
        Vector3 HallwayPosition = Position;
        Quaternion HallwayRotation = Quaternion.Euler(0f, 0f, 0f);
        // Appends every hallway prefab on each call; each call adds one copy of each, so the
        // random pick stays uniform.
        foreach (Transform C in Resources.LoadAll("Hallways", typeof(Transform)))
        {
            Hallways.Add(C);
        }
        int i = Random.Range(0, Hallways.Count);
        // North keeps the prefab's own rotation; South, East and West turn it 180°, 90° and 270°
        // about Y. Any other value leaves no rotation and the hallway at Position.
        if (Room.GetComponent<RoomManager>().randExitDoor == "NorthDoor")
        {
            HallwayRotation = Hallways[i].transform.localRotation;
        } else if (Room.GetComponent<RoomManager>().randExitDoor == "SouthDoor")
        {
            HallwayRotation = Quaternion.Euler(0f, 180f, 0f);
        } else if (Room.GetComponent<RoomManager>().randExitDoor == "EastDoor")
        {
            HallwayRotation = Quaternion.Euler(0f, 90f, 0f);
        } else if (Room.GetComponent<RoomManager>().randExitDoor == "WestDoor")
        {
            HallwayRotation = Quaternion.Euler(0f, 270f, 0f);
        }
        // Example: Position (0,0,0) with EastDoor puts the hallway at (40,0,0) and the next room
        // at (80,0,0).
        if (Room.GetComponent<RoomManager>().randExitDoor == "NorthDoor") { HallwayPosition = new Vector3(Position.x, Position.y, Position.z + 40); }
        else if (Room.GetComponent<RoomManager>().randExitDoor == "SouthDoor") { HallwayPosition = new Vector3(Position.x, Position.y, Position.z + -40); }
        else if (Room.GetComponent<RoomManager>().randExitDoor == "WestDoor") { HallwayPosition = new Vector3(Position.x + -40, Position.y, Position.z); }
        else if (Room.GetComponent<RoomManager>().randExitDoor == "EastDoor") { HallwayPosition = new Vector3(Position.x + 40, Position.y, Position.z); }
        // The next room stands as far beyond the hallway as the hallway stands from this room.
        newRoomPosition = HallwayPosition * 2 - Position;
        Hallway = Instantiate(Hallways[i], HallwayPosition, HallwayRotation);
        Hallway.GetComponent<HallwayManager>().RoomNumber = GameInfoManager.Difficulty;
        Hallway.GetComponent<HallwayManager>().SpawnHallwayGuns();
    }

    /// <summary>
    /// Once LevelRooms holds more than one room, a pick named like the RoomID of the room at
    /// CurrentRoom - 1 is removed from Rooms for good, and a new index is drawn from the rest. With
    /// fewer rooms, any prefab may be chosen.
    /// </summary>
    void RoomSelector () {
        int c = Random.Range(0, Rooms.Count);
        if (LevelRooms.Count > 1)
        {
            if (Rooms[c].name == LevelRooms[gameObject.GetComponent<ManageLevel>().CurrentRoom - 1].GetComponent<RoomManager>().RoomID)
            {
                Rooms.RemoveAt(c);
                int d = Random.Range(0, Rooms.Count);
                RoomConstructor(d);

            }
            else if (Rooms[c].name != LevelRooms[gameObject.GetComponent<ManageLevel>().CurrentRoom - 1].GetComponent<RoomManager>().RoomID)
            {
                RoomConstructor(c);
            }
        } else
        {
            int e = Random.Range(0, Rooms.Count);
            RoomConstructor(e);
        }
    }

    void RoomConstructor(int chosenroomindex) {

        roomchosen = chosenroomindex;
        string prohibitedDoor = gameObject.GetComponent<ManageLevel>().ProhibitedDirection;
        newRoom = Instantiate (Rooms[roomchosen], Position, Rooms[roomchosen].rotation);
        newRoom.GetComponent<RoomManager> ().SetupDoors (prohibitedDoor);
        UpdatePathways();
        LevelRooms.Add (newRoom);
        gameObject.GetComponent<ManageLevel> ().SendMessage ("LevelStateManager","Adjust");

    }

    /// <summary>
    /// Empties Rooms, so RoomGatherer must run again before the next selection.
    /// </summary>
    void RoomClearer() {
        Rooms.Clear();
      }

    void Update()
    {

    }
}
