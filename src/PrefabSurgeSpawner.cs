using UnityEngine;

public class PrefabSurgeSpawner : MonoBehaviour
{
    public static void Reset() { }
    public void OnPowerSurge() { }
}
