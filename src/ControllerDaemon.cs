/*
 * Advances every wrapper in ControllerWrapper.GamePads once per frame, so their previous and
 * current states step one frame at a time.
 */
using UnityEngine;
using XInputDotNetPure;

public class ControllerDaemon : MonoBehaviour
{
	void Update ()
    {
        foreach (GamePadWrapper gamePad in ControllerWrapper.GamePads)
        {
            gamePad.Update();
        }
    }
}
