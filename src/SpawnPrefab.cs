/*
 * Spawns one prefab, picked at random from PossiblePrefabs, at this position once Delay seconds
 * have passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SpawnPrefab : MonoBehaviour {

    public List<GameObject> PossiblePrefabs = new List<GameObject>();

    public float Delay = 1f;

    void Start()
    {
        StartCoroutine(SpawnThing());
    }

    IEnumerator SpawnThing()
    {
        float timer = Delay;
        while (timer >= 0)
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        // The integer Random.Range excludes its upper bound, so every index is valid, but an empty
        // list throws.
        Instantiate(PossiblePrefabs[Random.Range(0, PossiblePrefabs.Count)], transform.position, Quaternion.identity);
    }
}
