/*
 * Holds inspector-editable head offset, priority and size radius values with their defaults.
 */
using UnityEngine;

public class Sensable : MonoBehaviour 
{

	public Vector3	HeadOffset	= new Vector3(0.0f, 0.3f, 0.0f);

	public float Priority		= 0.5f;
	
	public float SizeRadius		= 1.0f;
}
