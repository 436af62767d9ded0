using UnityEngine;

public static class Explosion
{
    public static void At(Vector3 position, float radius, float damage, float force, GameObject prefab, string sound, GameObject source) { }
}
