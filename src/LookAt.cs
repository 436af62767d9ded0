using UnityEngine;

public class LookAt : MonoBehaviour
{

	[SerializeField]
	public GameObject Target;
	[SerializeField]
  public bool FixedY;
	[SerializeField]
    public bool ScalesSlightly;

	void Start ()
	{
	}
	
	void FixedUpdate ()
	{
		if (Target != null)
	    {
            if (ScalesSlightly)
		    {
                // Scale grows linearly with distance, e.g. 10 units gives (-0.01, 0.01, 0.01). The
                // negative x mirrors the object.
                transform.localScale = new Vector3(-.001f, .001f, .001f) * Vector3.Distance(Target.transform.position, transform.position);
            }
            
			transform.LookAt(Target.transform);
			gameObject.SetActive(true);
	    }

	}
}
