/*
 * Keeps this object alive when a new scene loads.
 */
using UnityEngine;

public class Permanent : MonoBehaviour {
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
	}
}
