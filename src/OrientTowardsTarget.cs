using UnityEngine;

public class OrientTowardsTarget : MonoBehaviour
{
}
