/*
 * When a Player-tagged collider enters this trigger, it tells the player's child PointToObjective
 * to run TurnOffObjective.
 */
using UnityEngine;

public class ArrowTurnOffCollider : MonoBehaviour {


	void Start () {
	
	}
	

	void Update () {
	
	}

	void OnTriggerEnter( Collider col )
	{
		if (col.gameObject.CompareTag("Player"))
		{
			col.gameObject.GetComponentInChildren<PointToObjective>().SendMessage("TurnOffObjective");
		}
	}
}
