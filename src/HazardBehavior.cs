using UnityEngine;

public class HazardBehavior : MonoBehaviour {

	public bool BackandForth;

	// Use this for initialization
	void Start () {
		Debug.Log("I am "+gameObject);
		// The anonymous handler is never removed, because the removal names KillSelf and not this
		// delegate.
		GameInfoManager.LevelCleared += delegate() {
			GameInfoManager.LevelCleared -= KillSelf;
			KillSelf();
		};
	}

	public void KillSelf(){
		// Guards against the object having been destroyed before the event is raised.
		if(this!=null && gameObject!=null){
			Destroy(gameObject);
		}
	}


}
