using UnityEngine;

/// <summary>
/// Listed in World's GameManager.PrefabSurgeSpawners: each power surge spawns its prefab at its place.
/// </summary>
public class PrefabSurgeSpawner : MonoBehaviour {

    [SerializeField]
    GameObject Prefab;

    // Numbers the spawns of every spawner so each has a unique name; Reset restarts the numbering.
    static private int nameAppender = 0;

    public static void Reset()
    {
        nameAppender = 0;
    }

    public void OnPowerSurge()
    {
        GameObject spawned = Instantiate(Prefab, transform.position, transform.rotation) as GameObject;
        spawned.name = Prefab.name + nameAppender;
        nameAppender++;
    }
}
