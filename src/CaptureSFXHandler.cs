/*
 * Drives a capture point's particles and light from messages: stepping on or off toggles the
 * capturing effect until capture, after which only the captured effect plays. Child order matters,
 * because children 0, 1 and 2 must hold the capturing particles, the captured particles and the
 * light.
 */
using UnityEngine;

public class CaptureSFXHandler : MonoBehaviour {
    private bool Captured;
    public ParticleSystem CapturingSFX, CapturedSFX; 
    private Light Light;

    static private int nameAppender = 0;
	// Use this for initialization
	void Start () {
        // Appends a running counter so each instance gets a distinct name until Reset sets the
        // counter back to zero.
        gameObject.name = gameObject.name + nameAppender;
        nameAppender++;

        CapturingSFX = gameObject.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
        CapturedSFX = gameObject.transform.GetChild(1).gameObject.GetComponent<ParticleSystem>();
        Light = gameObject.transform.GetChild(2).gameObject.GetComponent<Light>();        
        CapturingSFX.enableEmission = false;
        CapturedSFX.enableEmission = false;

    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnColorUpdate(Vector4 Color)
    {
        Light.color= CapturingSFX.startColor =Color;
    }

    void OnSteppedOn()
    {
        if (!Captured)
            CapturingSFX.enableEmission = true;
    }

    void OnSteppedOff()
    {
        if (!Captured)
            CapturingSFX.enableEmission = false;
    }

    void OnCapture()
    {
        Captured = true;
        CapturingSFX.GetComponent<ParticleSystem>().enableEmission = false;
        CapturedSFX.GetComponent<ParticleSystem>().enableEmission = true;
    }

    //Necessary to do this to reset the machine name appender
    //Will reset in level manager
    public static void Reset()
    {
        nameAppender = 0;

    }

}
