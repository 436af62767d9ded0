using UnityEngine;

/// <summary>
/// Only holds settings. Other scripts read Grows and ChangesColor to choose the selection
/// animation.
/// </summary>
public class OnButton : MonoBehaviour {

    //Component on a button to determine what type of animation it will have when selected
	// Use this for initialization

    public bool Grows;
    public bool ChangesColor;
	
	void Start ()
    {
	    
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
