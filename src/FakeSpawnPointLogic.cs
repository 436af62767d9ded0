using UnityEngine;

/// <summary>
/// A spawn spot handed out by GameManager.GetRandomFakeSpawn; registers with World like SpawnPointLogic.
/// </summary>
public class FakeSpawnPointLogic : MonoBehaviour {

    public bool Occupied;

	void Awake () {
        GameObject.Find("World").SendMessage("OnFakeSpawnPointCreated", gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
