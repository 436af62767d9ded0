using UnityEngine;

public class DropoffPoint : MonoBehaviour
{
    public static void Reset() { }
}
