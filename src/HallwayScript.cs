/*
 * Counts distinct players inside this trigger and, when that count reaches the player total read
 * at Start, advances the level: it spawns enemies, opens the next entrance, moves the player
 * position on, closes and places the current room's entrance door at the hallway floor, arms the
 * boss if this is the boss room, pushes the players out, and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HallwayScript : MonoBehaviour {

	GameObject LevelManager;

	int TotalPlayerNumber;

	int CurrentlyTouchingPlayers;
	
	List<GameObject> PlayersInContact=new List<GameObject>();

	// Use this for initialization
	void Start () {

		// Read once, so players joining later do not change the threshold.
		TotalPlayerNumber=PlayerManager.PlayerCount;
		
		CurrentlyTouchingPlayers=0;

		LevelManager=GameObject.Find("LevelManager");

	}

	void OnTriggerEnter (Collider other) {
		
		// A player already counted is ignored, so repeat enter events cannot count it twice.
		foreach(GameObject obj in PlayersInContact){
			if(obj==other.gameObject){
				return;
			}
		}

		if(other.GetComponent<PlayerTag>()!=null){

			CurrentlyTouchingPlayers++;
			PlayersInContact.Add(other.gameObject);
			CheckforActivation();
		}
	}

	void OnTriggerExit (Collider other){

		bool IsThere=false;
		
		foreach(GameObject obj in PlayersInContact){
			if(obj==other.gameObject){
				IsThere=true;
			}
		}
		
		if(!IsThere){
			return;
		}

		if(other.GetComponent<PlayerTag>()!=null){
			CurrentlyTouchingPlayers--;
			PlayersInContact.Remove(other.gameObject);
		}
	}

	void CheckforActivation(){

		if(CurrentlyTouchingPlayers>=TotalPlayerNumber){


			///Level Completion Communication
			LevelManager.GetComponent<ManageLevel>().SpawnEnemies();
			PlayerManager.UpdatePlayerEnemyIndicator(GameObject.Find("GameManager").GetComponent<GameInfoManager>().EnemyNum);

			LevelManager.GetComponent<ManageLevel>().OpenNextRoomEntranceDoor();

			LevelManager.GetComponent<ManageLevel>().AdvancePlayerPosition();

			//Wall closing communication

			ManageLevel levelScript=LevelManager.GetComponent<ManageLevel>();
			levelScript.CloseCurrentRoomEntranceDoor();
			RoomManager roomItem=levelScript.CurrentLevelRooms[levelScript.GameManager.GetComponent<GameInfoManager>().RequestPlayerRoomLocation()].GetComponent<RoomManager>();
			Transform RoomDoor=roomItem.AllDoors[roomItem.ChosenEntranceDoor].transform;
			Transform selectedHallway=transform.parent.FindChild("HallwayFloor");

			// Raises the door by half its world height so that, with a centred pivot, its base
			// sits at floor level.
			RoomDoor.transform.position=selectedHallway.transform.position+(Vector3.up*RoomDoor.transform.lossyScale.y*0.5f);
			RoomDoor.GetComponent<MeshRenderer>().enabled=true;



			///Update Boss State
			if(GameInfoManager.BossRoom)
			{
				BossScript.active = true;
			}

			// The push direction is the offset from the parent to this trigger, with y forced to 1
			// before normalizing; an offset of (4,0,0) becomes about (0.97,0.24,0).
			Vector3 dir = gameObject.transform.position - gameObject.transform.parent.position;
			dir.y = 1;
			dir.Normalize ();
			foreach(GameObject obj in PlayersInContact)
			{
				ImpactReciever receiver = obj.GetComponent<ImpactReciever>();
				if(receiver)
					receiver.AddForce (dir*50);
			}


			//Destroys itself
			Destroy(this.gameObject);
		}

	}
	
}
