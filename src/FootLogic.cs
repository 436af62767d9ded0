using UnityEngine;

public class FootLogic : MonoBehaviour
{
    public delegate void FootEvent();
    public event FootEvent ColEnter;
    public event FootEvent ColExit;
}
