using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each frame senses every Sensable within Range (plus its SizeRadius) and FieldOfView whose head
/// is in line of sight from the eye, raising DetectedObject when one comes into sense and
/// LostObject when it leaves it.
/// </summary>
public class Sensing : MonoBehaviour
{
	public delegate void SenseEvent(GameObject obj);
	public event SenseEvent DetectedObject;
	public event SenseEvent LostObject;

	public float Range = 20f;
	public float FieldOfView = 120f;
	public Vector3 EyeOffset = new Vector3(0f, 1f, 0f);

	private List<GameObject> Sensed = new List<GameObject>();
	private int BitMask;

	void Start()
	{
		// Guns and IgnoreRaycast objects never block the view.
		BitMask = ~(1 << LayerMask.NameToLayer("Ignore Raycast") | 1 << LayerMask.NameToLayer("Guns"));
	}

	void Update()
	{
		List<GameObject> sensing = new List<GameObject>();
		foreach (Sensable s in FindObjectsOfType<Sensable>())
		{
			if (s.gameObject != gameObject && CanSense(s))
				sensing.Add(s.gameObject);
		}
		List<GameObject> before = Sensed;
		Sensed = sensing;
		foreach (GameObject obj in before)
		{
			if (!sensing.Contains(obj) && LostObject != null)
				LostObject(obj);
		}
		foreach (GameObject obj in sensing)
		{
			if (!before.Contains(obj) && DetectedObject != null)
				DetectedObject(obj);
		}
	}

	bool CanSense(Sensable s)
	{
		Vector3 eye = transform.position + EyeOffset;
		Vector3 toHead = s.transform.position + s.HeadOffset - eye;
		if (toHead.magnitude > Range + s.SizeRadius || Vector3.Angle(transform.forward, toHead) > FieldOfView * 0.5f)
			return false;
		RaycastHit hit;
		return !Physics.Raycast(eye, toHead, out hit, toHead.magnitude, BitMask) || Util.IsRelatedTo(hit.collider, s.transform);
	}
}
