using UnityEngine;

public class ImpactReciever : MonoBehaviour
{
    public void AddForce(Vector3 force) { }
}
