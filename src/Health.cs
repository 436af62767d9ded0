using UnityEngine;

public class Health : MonoBehaviour
{
    public bool Invulnerable;
    public GameObject GetKilledBy() { return null; }
}
