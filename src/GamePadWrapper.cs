/*
 * Holds one pad's previous and current XInput states plus its claim and connection flags, with
 * button and stick views that read those states. Update advances the states and raises connect and
 * disconnect events on transitions.
 */
using UnityEngine;
using XInputDotNetPure;

public class GamePadWrapper
{
    public int Index;
    public bool Available;
    public bool Connected = true;

    public GamePadState PrevState = new GamePadState();
    public GamePadState CurrState = new GamePadState();
    public GamePadButtonsWrapper Buttons = new GamePadButtonsWrapper();
    public GamePadSticksWrapper Sticks = new GamePadSticksWrapper();

    //CONSTRUCTOR
    public GamePadWrapper()
    {
        // The struct fields were made by parameterless new, so the owner and every sensitivity are
        // set here.
        Buttons.Owner = this;
        Buttons.TriggerSensitivity = 0.9f;
        Sticks.Owner = this;
        Sticks.FlickSensitivity = 0.6f;
        Sticks.DeadZoneSensetivity = 0.003f;

        // Index is still 0 here because object initializers run after the constructor;
        // ControllerWrapper replaces both states afterwards.
        CurrState = GamePad.GetState((PlayerIndex)Index);
        PrevState = CurrState;
    }

    public event GamepadEvent OnDisconnect;
    public event GamepadEvent OnConnect;

    public void Release()
    {
        // Releases through the shared list entry at Index, which is this wrapper when
        // ControllerWrapper created it.
        ControllerWrapper.GamePads[Index].Available = true;
    }

    public void Update()
    {
        bool wasConnected = CurrState.IsConnected;
        PrevState = CurrState;
        CurrState = GamePad.GetState((PlayerIndex)Index);

        if (!CurrState.IsConnected)
        {
            Connected = false;
            // Events fire only on the frame the connection changes, and the log lines are written
            // only when a handler is attached; Available is left unchanged on disconnect.
            if (wasConnected && OnDisconnect != null)
            {
                OnDisconnect(Index);
                Debug.Log("Gamepad " + Index + " disconnected");
            }

        }
        if (CurrState.IsConnected)
        {
            Connected = true;
            // A pad plugged in after start-up is free to claim like one present at start.
            Available |= !wasConnected;
            if (!wasConnected && OnConnect != null)
            {
                OnConnect(Index);
                Debug.Log("Gamepad " + Index + " connected");
            }
        }
    }

    public delegate void GamepadEvent(int index);
}
