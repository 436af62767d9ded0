using UnityEngine;

/// <summary>
/// Keeps the level's state: the difficulty, the room the players are in and the enemies left in
/// it. When the last one dies the room is cleared: its exit opens and the next room is built.
/// </summary>
public class GameInfoManager : MonoBehaviour
{
    public delegate void LevelEvent();
    public static event LevelEvent LevelCleared;
    public static int Difficulty = 1;
    public static bool BossRoom;
    public int EnemyNum;
    public GameObject LevelManager;

    private int PlayerRoomLocation;

    /// <summary>
    /// A new level (also after a reload) starts from the first difficulty with no boss room yet:
    /// these statics outlive the scene.
    /// </summary>
    void Awake()
    {
        Difficulty = 1;
        BossRoom = false;
        BossScript.active = false;
    }

    /// <summary>
    /// The level is unloaded: its waypoints leave the shared lists with it.
    /// </summary>
    void OnDestroy()
    {
        Blackboard.WaypointLists.Clear();
    }

    public void IncrementEnemyCount(int count)
    {
        EnemyNum += count;
        PlayerManager.UpdatePlayerEnemyIndicator(EnemyNum);
    }

    public void DecrementEnemyCount()
    {
        EnemyNum--;
        PlayerManager.UpdatePlayerEnemyIndicator(EnemyNum);
        if (EnemyNum == 0)
        {
            if (LevelCleared != null)
                LevelCleared();
            LevelManager.GetComponent<ManageLevel>().OpenCurrentRoomExitDoor();
            LevelManager.GetComponent<ManageLevel>().LevelStateManager("Create");
        }
    }

    public void IncreaseDifficulty()
    {
        Difficulty++;
    }

    /// <summary>
    /// Index into ManageLevel.CurrentLevelRooms of the room the players are in; 0 is the starting room.
    /// </summary>
    public int RequestPlayerRoomLocation()
    {
        return PlayerRoomLocation;
    }

    public void UpdatePlayerRoomLocation()
    {
        PlayerRoomLocation++;
    }
}
