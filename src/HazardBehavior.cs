/*
 * Destroys its object on the static LevelCleared event, unsubscribing when destroyed so no stale
 * handler remains.
 */
using UnityEngine;

public class HazardBehavior : MonoBehaviour {

	public bool BackandForth;

	// Use this for initialization
	void Start () {
		Debug.Log("I am "+gameObject);
		GameInfoManager.LevelCleared += KillSelf;
	}

	void OnDestroy(){
		GameInfoManager.LevelCleared -= KillSelf;
	}

	public void KillSelf(){
		if(this!=null && gameObject!=null){
			Destroy(gameObject);
		}
	}


}
