using UnityEngine;

public static class Util
{
	public static bool IsRelatedTo(Collider col, Transform t) { return false; }
	public static GameObject FindClosestWithTag(string tag, Vector3 position, GameObject exclude) { return null; }
	public static float GaussRand(float mean, float deviation) { return mean; }
	public static object StringToValue(string value, System.Type type) { return null; }
}
