/*
 * Each frame turns the object toward target by at most speed radians per second, so it swings
 * gradually.
 */
using UnityEngine;

public class SlowlyRotate : MonoBehaviour {

    public Transform target;

    public float speed;

    void Update()
    {
        Vector3 targetDir = target.position - transform.position;
        float step = speed * Time.deltaTime;

        Vector3 newDir = Vector3.RotateTowards(transform.forward, targetDir, step, 0.0F);

        transform.rotation = Quaternion.LookRotation(newDir);
    }

}
