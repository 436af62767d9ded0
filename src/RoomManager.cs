using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One room of the level: sizes its floor and walls, chooses its entrance and exit among the doors
/// Walls/<Side>WallNode/<Side>Door, opens and closes them and spawns the room's enemies.
/// </summary>
public class RoomManager : MonoBehaviour
{
    public string RoomID;
    public string randExitDoor;
    public List<GameObject> AllDoors = new List<GameObject>();
    public int ChosenEntranceDoor;
    public GameObject RoomExit;

    [SerializeField] private float RoomScale = 40;
    [SerializeField] private float WallHeight = 10;
    [SerializeField] private float WallWidth = 3;
    private string ProhibitedDoor;
    private static readonly string[] Sides = { "North", "South", "East", "West" };
    private static readonly string[] Enemies = { "Enemies/Gunner", "Enemies/Cannon", "Enemies/Bouncer", "Enemies/Cleric" };

    /// <summary>
    /// Sizes the floor and walls through their DimensionScalers.
    /// </summary>
    void Start()
    {
        BroadcastMessage("AdjustWallHeight", WallHeight, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("AdjustWallWidth", WallWidth, SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("Build", RoomScale, SendMessageOptions.DontRequireReceiver);
    }

    public void UpdatePosition(Vector3 position)
    {
        transform.position = position;
    }

    /// <summary>
    /// Collects the four doors; the prohibited one is never chosen as the exit.
    /// </summary>
    public void SetupDoors(string prohibited)
    {
        ProhibitedDoor = prohibited;
        foreach (string side in Sides)
            AllDoors.Add(transform.FindChild("Walls/" + side + "WallNode/" + side + "Door").gameObject);
    }

    /// <summary>
    /// A name that matches no door (the starting room's) leaves the room without an entrance.
    /// </summary>
    void SelectEntranceDoor(string entrance)
    {
        ChosenEntranceDoor = AllDoors.FindIndex(door => door.name == entrance);
    }

    /// <summary>
    /// Draws the exit among the doors that are neither the entrance nor prohibited and hands it
    /// back to ManageLevel, whose next room enters from the opposite side.
    /// </summary>
    void SelectExitDoor(string entrance)
    {
        List<GameObject> exits = AllDoors.FindAll(door => door.name != entrance && door.name != ProhibitedDoor);
        RoomExit = exits[Random.Range(0, exits.Count)];
        RoomExit.GetComponent<DoorScript>().AssignAsExit();
        randExitDoor = RoomExit.name;
        GameObject.Find("LevelManager").GetComponent<ManageLevel>().TempProhibitedDirection = randExitDoor;
    }

    /// <summary>
    /// The room is cleared: the exit opens and the room calms down.
    /// </summary>
    void OpenExitDoor(string door)
    {
        RoomExit.GetComponent<DoorScript>().Open();
        SendMessage("Calm");
    }

    void OpenEntranceDoor()
    {
        AllDoors[ChosenEntranceDoor].GetComponent<DoorScript>().Open();
    }

    void CloseEntranceDoor()
    {
        AllDoors[ChosenEntranceDoor].GetComponent<DoorScript>().Close();
    }

    /// <summary>
    /// The room's spawn places leave the gunners' waypoint lists with it.
    /// </summary>
    void DestroyRoom()
    {
        foreach (List<GameObject> waypoints in Blackboard.WaypointLists.Values)
            waypoints.RemoveAll(waypoint => waypoint.transform.IsChildOf(transform));
        Destroy(gameObject);
    }

    public void MarkAsBossDoor(bool boss)
    {
        foreach (GameObject door in AllDoors)
            door.GetComponent<DoorScript>().BossDoor = boss;
    }

    /// <summary>
    /// One enemy of a random kind on each of the room's spawn places under Spawns, up to the
    /// difficulty; each counts itself through MustDie, as do the room's own (the boss's, disabled
    /// until now).
    /// </summary>
    void SpawnEnemies(int difficulty)
    {
        foreach (MustDie enemy in GetComponentsInChildren<MustDie>())
            enemy.enabled = true;
        Transform spawns = transform.FindChild("Spawns");
        for (int i = 0; i < spawns.childCount && i < difficulty; i++)
        {
            Transform place = spawns.GetChild(i);
            GameObject enemy = (GameObject)Instantiate(Resources.Load(Enemies[Random.Range(0, Enemies.Length)]), place.position, place.rotation);
            enemy.AddComponent<MustDie>();
        }
    }
}
