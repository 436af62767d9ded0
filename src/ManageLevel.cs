using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using RAIN;
using RAIN.Navigation.NavMesh;
using RAIN.Navigation.NavMesh.SimpleScripts;

public class ManageLevel : MonoBehaviour
{
	public CardinalDirection	LevelDirection;
	[SerializeField] 	public int MaximumRooms;

	public string				DefaultDoor;
	public string				ProhibitedDirection;
	public string				TempProhibitedDirection;
	public string				EntranceDoor;
	public int					CurrentRoom;
	[System.NonSerialized]		public GameObject GameManager;
	[System.NonSerialized]		public List<Transform> CurrentLevelRooms = new List<Transform>();

	public enum CardinalDirection
	{
		North,
		South,
		East,
		West
	}

	enum GenerationStep
	{
		Create,
		Adjust,
		Finalize
	}

	/// <summary>
	/// Index of the boss room. With MaximumRooms = 5, the boss room is built when CurrentRoom is 4.
	/// </summary>
	private int BeforeMaxRoom
	{
		get
		{
			return MaximumRooms - 1;
		}
	}

	/// <summary>
	/// Runs before Start, so the door names are set before the first room is generated.
	/// TempProhibitedDirection starts as a name that matches no door.
	/// </summary>
	void Awake()
	{
		//Sets the Prohibited door based on the direction that the level is generating
		switch (LevelDirection)
		{
			case CardinalDirection.North:
				ProhibitedDirection = "SouthDoor";
				TempProhibitedDirection = "Placeholder";
				DefaultDoor = "NorthDoor";
				break;
			case CardinalDirection.South:
				ProhibitedDirection = "NorthDoor";
				TempProhibitedDirection = "Placeholder";
				DefaultDoor = "SouthDoor";
				break;
			case CardinalDirection.East:
				ProhibitedDirection = "WestDoor";
				TempProhibitedDirection = "Placeholder";
				DefaultDoor = "EastDoor";
				break;
			case CardinalDirection.West:
				ProhibitedDirection = "EastDoor";
				TempProhibitedDirection = "Placeholder";
				DefaultDoor = "WestDoor";
				break;
			default:
				break;
		}
	}

	// Use this for initialization
	void Start ()
	{
		//Find the GameManager
		GameManager = GameObject.Find("GameManager");
		//Create a starting room
		gameObject.GetComponent<GenerateLevel>().SendMessage("CreateStartingRoom");
		//Advance the Room counter, given the first room
		CurrentRoom = 1;

		gameObject.GetComponent<GenerateLevel>().SendMessage("RoomGatherer");
		//The starting room holds no enemies: open its exit and build the first room
		OpenCurrentRoomExitDoor();
		LevelStateManager(GenerationStep.Create.ToString());
	}

	/// <summary>
	/// Flips a door name to its opposite. Any other value, including the starting placeholder, is
	/// left unchanged.
	/// </summary>
	void AssignTempProhibitedDoor()
	{
		if (TempProhibitedDirection == "NorthDoor")
		{
			TempProhibitedDirection = "SouthDoor";
		}
		else if (TempProhibitedDirection == "SouthDoor")
		{
			TempProhibitedDirection = "NorthDoor";
		}
		else if (TempProhibitedDirection == "EastDoor")
		{
			TempProhibitedDirection = "WestDoor";
		}
		else if (TempProhibitedDirection == "WestDoor")
		{
			TempProhibitedDirection = "EastDoor";
		}
	}

	/// <summary>
	/// Generation moves through Create, then Adjust, then Finalize, and each step is chosen by the
	/// enum name as a string. When CurrentRoom reaches MaximumRooms, Create builds nothing and
	/// loads the win screen, which ends the chain.
	/// </summary>
	public void LevelStateManager(string State)
	{
		if (State == GenerationStep.Create.ToString())
		{
			//If the current room count is less than the maximum
			if (CurrentRoom < MaximumRooms)
			{
				//Checks to see if it's the maximum rooms minus one and builds
				//the boss room should that condition be true
				if (CurrentRoom == BeforeMaxRoom)
				{
					// Built in place of a normal room when CurrentRoom equals MaximumRooms - 1, so
					// it is always the last room generated.
					gameObject.GetComponent<GenerateLevel>().SendMessage("CreateBossRoom");
					GameInfoManager.BossRoom = true;
				}
				//Else build a room like normal
				else
				{
					gameObject.GetComponent<GenerateLevel>().SendMessage("RoomSelector");
				}
			}
			// An else: building the boss room counts CurrentRoom up to MaximumRooms in this call.
			else if (CurrentRoom == MaximumRooms)
			{
				SceneManager.LoadScene("WinScreen");
			}
		}
		else if (State == GenerationStep.Adjust.ToString())
		{
			AdjustLevel();
		}
		else if (State == GenerationStep.Finalize.ToString())
		{
			//Increments the current room index
			CurrentRoom++;
			//Call to the GameSessionManager to increase the difficulty accordingly
			GameManager.GetComponent<GameInfoManager>().IncreaseDifficulty();
			//Manages the proper Position to spawn the next Room
			gameObject.GetComponent<GenerateLevel>().Position = CurrentLevelRooms[CurrentLevelRooms.Count - 1].position;
			//Manages the Hallway by Assigning the occuring hallway at the row selected
			gameObject.GetComponent<GenerateLevel>().CreateHallway(CurrentLevelRooms[CurrentLevelRooms.Count - 1]);
			//Cleans the gameObject's RoomList instance variable
			gameObject.GetComponent<GenerateLevel>().SendMessage("RoomClearer");
			//Instance the Level Script after receiving the created Room;
			gameObject.GetComponent<GenerateLevel>().SendMessage("RoomGatherer");
		}
	}

	/// <summary>
	/// Takes the same list object GenerateLevel holds, so later changes made by GenerateLevel show
	/// here too.
	/// </summary>
	void AdjustLevel()
	{
		//Assign the list of rooms
		CurrentLevelRooms = gameObject.GetComponent<GenerateLevel>().LevelRooms;
		//Rearrange the temporary prohibited direction
		AssignTempProhibitedDoor();
		//Send a message to the current room that it's entrance door needs to b moved
		CurrentLevelRooms[CurrentLevelRooms.Count - 1].GetComponent<RoomManager>().SendMessage("SelectEntranceDoor", this.TempProhibitedDirection);
		//Send a message to the current room that is's destination door needs to be moved
		CurrentLevelRooms[CurrentLevelRooms.Count - 1].GetComponent<RoomManager>().SendMessage("SelectExitDoor", this.TempProhibitedDirection);
		//Call to wrap up the level generation
		LevelStateManager(GenerationStep.Finalize.ToString());
	}

	public void OpenCurrentRoomExitDoor()
	{
		// Indexed by the player's room location, so that location must be a valid index into
		// CurrentLevelRooms.
		CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation()].GetComponent<RoomManager>().SendMessage("OpenExitDoor", "ExitDoor");
		for (int i = 0; i < PlayerManager.PlayerList.Count; ++i)
		{
			PlayerManager.PlayerList[i].GetComponentInChildren<PointToObjective>().SendMessage("TurnOnObjective");
			// Every player's objective pointer is aimed at the exit of the current room.
			PlayerManager.PlayerList[i].GetComponentInChildren<PointToObjective>().Target = CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation()].GetComponent<RoomManager>().RoomExit.transform.position;
		}
	}

	public void OpenNextRoomEntranceDoor()
	{
		// Needs the next room to exist already. At the last room this index goes past the end of
		// the list.
		CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation() + 1].GetComponent<RoomManager>().SendMessage("OpenEntranceDoor");
	}

	public void CloseCurrentRoomEntranceDoor()
	{
		//Close the door in the current room
		CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation()].GetComponent<RoomManager>().SendMessage("CloseEntranceDoor");
		//Destroy the prevouis room
		CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation() - 1].GetComponent<RoomManager>().SendMessage("DestroyRoom");
	}

	public void AdvancePlayerPosition()
	{
		GameManager.GetComponent<GameInfoManager>().UpdatePlayerRoomLocation();
	}

	public void SpawnEnemies()
	{
		// Enemies are spawned one room ahead of the player, at the current difficulty.
		CurrentLevelRooms[GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation() + 1].GetComponent<RoomManager>().SendMessage("SpawnEnemies", GameInfoManager.Difficulty);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}
