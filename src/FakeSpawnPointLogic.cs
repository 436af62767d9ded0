using UnityEngine;

public class FakeSpawnPointLogic : MonoBehaviour
{
    public bool Occupied;
}
