/*
 * Keeps a camera trailing its parent. Each frame it casts a ray backward from the parent and eases
 * toward a point CameraDistance behind it, or toward just off whatever surface the ray hits.
 */
using UnityEngine;
using System.Collections;

public class SpectatorCamController : MonoBehaviour {

    private Ray MyRay;
    private Vector3 Target;

    [SerializeField]
    private Vector3 StartDistance = new Vector3(0, 0, -4);
    [SerializeField]
    private float StartMoveTime = 0.5f;

    [SerializeField]
    private float CameraDistance = 5f;
    [SerializeField]
    private float CameraCollisionRadius = 1f;

    [SerializeField]
    private float CameraMoveSpeed = 1f;

	// Use this for initialization
    void Start () {
        
	}
	
	// Update is called once per frame
	void Update () 
    {
        RaycastPosition();

        // Moves a fraction of the remaining gap each frame. For example, speed 1 at 60 frames
        // closes about 1/60 of it per frame.
        transform.position += (Target - this.transform.position) * Time.deltaTime * CameraMoveSpeed;
	}

    void RaycastPosition()
    {
        MyRay.origin = transform.parent.position;
        MyRay.direction = -transform.parent.forward;

        RaycastHit hit;

        Physics.Raycast(MyRay.origin, MyRay.direction, out hit, CameraDistance + CameraCollisionRadius);

        // A miss leaves hit.point at zero, which is how the hit and miss cases are told apart
        // here.
        if (hit.point != Vector3.zero)
        {
            Target = hit.point + (hit.normal * CameraCollisionRadius / 2);
        }
        else
        {
            Target = transform.parent.position + (MyRay.direction * CameraDistance);
        }
    }

    IEnumerator MoveCamToStart()
    {
        // Each step lerps from the current position, so the motion is eased, and the end snaps
        // exactly to StartDistance.
        float currentTime = Time.deltaTime;
        while (currentTime < StartMoveTime)
        {
            gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, StartDistance, currentTime / StartMoveTime);

            currentTime += Time.deltaTime;
            yield return null;
        }
        gameObject.transform.localPosition = StartDistance;
    }

}
