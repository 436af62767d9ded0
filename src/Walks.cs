/*
 * Plays a random clip from Sounds each time the object has moved StepDistance while grounded. The
 * grounded state comes from the ColEnter and ColExit events of the FootLogic on Foot, which Start
 * subscribes to.
 */
using UnityEngine;

public class Walks : MonoBehaviour {

    [SerializeField]
    public AudioClip[] Sounds;
    [SerializeField]
    public GameObject Foot;

    [SerializeField]
    public float StepDistance = 0.5f;
    private Vector3 PrevPos;
    private float CurrDisplacement;
    private bool onGround;
    
    void Start() {
        PrevPos = transform.position;

        Foot.GetComponent<FootLogic>().ColEnter += GroundSelf;
        Foot.GetComponent<FootLogic>().ColExit += UngroundSelf;
    }

    void Update() {
        // PrevPos is not updated while airborne, so the first grounded frame adds the whole
        // distance moved in the air; a 2-unit jump then gives a step at once.
        if( !onGround ) {
            return;
        }
        Vector3 currPos = transform.position;
        Vector3 displacement = PrevPos - currPos;
        CurrDisplacement += displacement.magnitude;
        if( CurrDisplacement >= StepDistance ) {
            print("Stepping");
            GetComponent<AudioSource>().PlayOneShot( Sounds[ Random.Range( 0, Sounds.Length ) ] );
            // Resetting to zero drops the excess, so 0.7 against a StepDistance of 0.5 starts the
            // next step from 0, not 0.2.
            CurrDisplacement = 0;
        }
        PrevPos = currPos;
    }

    void GroundSelf() {
        onGround = true;
    }

    void UngroundSelf() {
        onGround = false;
    }
}
