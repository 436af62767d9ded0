using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the players when the level scene starts: one per slot the join screen left Ready, or the
/// console's autoplayers. Keeps the roster the level and HUD code read.
/// </summary>
public class PlayerManager : MonoBehaviour
{
	public static List<GameObject> PlayerList = new List<GameObject>();
	public static int PlayerCount;
	/// <summary>
	/// Counted down by each player's death.
	/// </summary>
	public static int PlayersAlive;

	/// <summary>
	/// Where the first player stands; the others follow 2 units apart along x.
	/// </summary>
	Vector3 SpawnPosition = new Vector3(0, 1, 0);

	void Awake()
	{
		PlayerList.Clear();
		PlayerCount = PlayersAlive = 0;
		// Pause state is kept per player and starts over with them.
		PauseLogic.PauseCanvases.Clear(); PauseLogic.IsPaused = false;
		for (int i = 0; i < StartMenuLogic.ReadyArray.Length; ++i)
		{
			if (StartMenuLogic.ReadyArray[i] != StartMenuLogic.ReadyStates.Ready && i >= CommandPrompt.NumAutoplayers)
				continue;
			GameObject player = (GameObject)Instantiate(Resources.Load("Players/Player"), SpawnPosition + Vector3.right * 2 * i, Quaternion.identity);
			// Named per slot, so each player's HUD gets its own canvas.
			player.name = "Player" + (i + 1);
			// The slot's pad, when it was connected at start-up; without one the player uses the
			// keyboard and mouse.
			GamePadWrapper pad = ControllerWrapper.RequestAvailableGamePad(i + 1);
			player.GetComponent<PlayerController>().MyController = pad;
			if (pad != null)
				player.SendMessage("ControllerFound", pad);
			PlayerList.Add(player);
			PlayerCount++;
			PlayersAlive++;
		}
	}

	public static void UpdatePlayerEnemyIndicator(int enemies)
	{
		HUDScript.EnemiesRemaining = enemies;
		foreach (GameObject player in PlayerList)
			player.SendMessage("UpdateEnemiesRemaining");
	}

	public static void HUDMessageToPlayers(string text, Color color, TextType type)
	{
		foreach (GameObject player in PlayerList)
			player.SendMessage("OnAddTextElement", new HUDTextElement(type, text, color, 0));
	}
}
