using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public GameObject MyWorldCamera;
    public GameObject MyHudCamera;
    public GamePadWrapper MyController;
}
