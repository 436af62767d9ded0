using UnityEngine;

public class Sensing : MonoBehaviour
{
	public delegate void SenseEvent(GameObject obj);
	public event SenseEvent DetectedObject;
	public event SenseEvent LostObject;
}
