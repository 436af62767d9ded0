using UnityEngine;

public class SpectatorController : MonoBehaviour {

    public int ControllerNumber;

    [SerializeField]
    public bool Active = true;
    [SerializeField]
    public float MoveSpeed = 3;

    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        
        // Needs Input Manager axes named Horizontal/Vertical plus the number; an undefined axis
        // throws.
        Vector3 move = new Vector3(Input.GetAxis("Horizontal" + ControllerNumber), 0, Input.GetAxis("Vertical" + ControllerNumber));
        
        // Turns the input to match the object's facing, then moves MoveSpeed units per second.
        move = transform.TransformDirection(move);

        transform.position += move * MoveSpeed * Time.deltaTime;
	}
}
