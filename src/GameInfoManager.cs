using UnityEngine;

public class GameInfoManager : MonoBehaviour
{
    public delegate void LevelEvent();
    public static event LevelEvent LevelCleared;
    public static int Difficulty = 1;
    public static bool BossRoom;
    public int EnemyNum;
    public GameObject LevelManager;

    public void IncrementEnemyCount(int count) { }
    public void DecrementEnemyCount() { }
    public void IncreaseDifficulty() { }
    public int RequestPlayerRoomLocation() { return 0; }
    public void UpdatePlayerRoomLocation() { }
}
