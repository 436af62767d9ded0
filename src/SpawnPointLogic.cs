/*
 * On Awake, announces this object as a spawn point for its side to the object named World.
 */
using UnityEngine;

public class SpawnPointLogic : MonoBehaviour {

    GameObject World; 

    [SerializeField]
    Sides side_;

	// Use this for initialization
	void Awake () {
        World = GameObject.Find("World");
        World.SendMessage("OnSpawnPointCreated", new SpawnPoint(gameObject, false, side_), SendMessageOptions.DontRequireReceiver);
	}
}
