using UnityEngine;

/// <summary>
/// Turns the attached mesh to face Target each frame while Active; the mesh is hidden from Awake
/// onward.
/// </summary>
public class PointToObjective : MonoBehaviour {
    public bool Active;
    public Vector3 Target;

    public Vector3 Orient;


    private Vector3 Direction;

	// Use this for initialization
	void Awake () {
        TurnOffObjective();
	}

    void TurnOnObjective()
    {
        Active = true;
        gameObject.GetComponent<MeshRenderer>().enabled = true;
    }

    void TurnOffObjective()
    {
        Active = false;
        gameObject.GetComponent<MeshRenderer>().enabled = false;
    }
	// Update is called once per frame
	void Update () {
	    // Only the rotation changes; Target is a world position, not an object to follow.
	    if(Active)
        {
            gameObject.transform.LookAt(Target, Vector3.up);
        }
	}
}
