using UnityEngine;

public class Inventory : MonoBehaviour
{
    public GameObject Primary;
    public GameObject Secondary;
}
