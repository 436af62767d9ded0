using UnityEngine;
using System;
using System.Globalization;

public static class Util
{
	/// <summary>
	/// True when the collider's object is t itself, one of its ancestors or one of its descendants.
	/// </summary>
	public static bool IsRelatedTo(Collider col, Transform t)
	{
		return col.transform.IsChildOf(t) || t.IsChildOf(col.transform);
	}

	/// <summary>
	/// The nearest object with the tag other than exclude, or null when there is none.
	/// </summary>
	public static GameObject FindClosestWithTag(string tag, Vector3 position, GameObject exclude)
	{
		GameObject closest = null;
		float best = float.MaxValue;
		foreach (GameObject obj in GameObject.FindGameObjectsWithTag(tag))
		{
			float dist = Vector3.Distance(obj.transform.position, position);
			if (obj != exclude && dist < best)
			{
				closest = obj;
				best = dist;
			}
		}
		return closest;
	}

	/// <summary>
	/// A normally distributed draw (Box-Muller).
	/// </summary>
	public static float GaussRand(float mean, float deviation)
	{
		float u = Mathf.Max(UnityEngine.Random.value, 1e-6f);
		float v = UnityEngine.Random.value;
		return mean + deviation * Mathf.Sqrt(-2f * Mathf.Log(u)) * Mathf.Cos(2f * Mathf.PI * v);
	}

	/// <summary>
	/// Parses a number, bool, string, enum name or colour name ("white") into the type; no type
	/// gives null.
	/// </summary>
	public static object StringToValue(string value, Type type)
	{
		if (type == null)
			return null;
		if (type == typeof(Color))
			return typeof(Color).GetProperty(value).GetValue(null);
		if (type.IsEnum)
			return Enum.Parse(type, value);
		return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}
