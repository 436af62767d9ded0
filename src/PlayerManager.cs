using UnityEngine;
using System.Collections.Generic;

public class PlayerManager : MonoBehaviour
{
    public static List<GameObject> PlayerList = new List<GameObject>();
    public static int PlayerCount;
    public static int PlayersAlive;

    public static void UpdatePlayerEnemyIndicator(int enemies) { }
    public static void HUDMessageToPlayers(string text, Color color, TextType type) { }
}
