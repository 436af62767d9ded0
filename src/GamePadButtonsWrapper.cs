/*
 * Turns the owning GamePadWrapper's previous and current XInput readings into edge-aware button
 * states. Each property compares the two frames and reports Pressed on the first frame down, Down
 * while held, Released on the first frame up and Up while idle. Digital buttons test ButtonState
 * directly, while triggers count as held once their analogue value reaches TriggerSensitivity.
 * States are read through Owner on each access, so results change only when GamePadWrapper.Update
 * shifts its states, and Pressed and Released each last one polled frame.
 */
using UnityEngine;
using XInputDotNetPure;

public struct GamePadButtonsWrapper
{
    /// <summary>
    /// Threshold on the 0 to 1 trigger value, which GamePadWrapper sets to 0.9; left at the struct
    /// default of 0, every reading counts as held.
    /// </summary>
    public float TriggerSensitivity;
    /// <summary>
    /// Reference to the wrapper whose states are compared, so copies of this struct still read that
    /// same wrapper's states.
    /// </summary>
    public GamePadWrapper Owner;

    public ButtonStateWrapper A
    {
        get
        {
            // Rule shared by every digital button here: current down with previous up gives
            // Pressed, both down gives Down, current up with previous down gives Released, and
            // both up gives Up.
            if (Owner.CurrState.Buttons.A == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.A == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                // Released appears only on the first poll after the button lets go and does not
                // repeat while it stays up.
                if (Owner.PrevState.Buttons.A == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper B
    {
        get
        {
            if (Owner.CurrState.Buttons.B == ButtonState.Pressed)
            {
                // Example: B held across two polls reads Pressed after the first Update that sees
                // it and Down after the next.
                if (Owner.PrevState.Buttons.B == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.B == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper X
    {
        get
        {
            if (Owner.CurrState.Buttons.X == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.X == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.X == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper Y
    {
        get
        {
            if (Owner.CurrState.Buttons.Y == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.Y == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.Y == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper Back
    {
        get
        {
            if (Owner.CurrState.Buttons.Back == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.Back == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.Back == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper Start
    {
        get
        {
            if (Owner.CurrState.Buttons.Start == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.Start == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.Start == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper Guide
    {
        get
        {
            if (Owner.CurrState.Buttons.Guide == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.Guide == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.Guide == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper LeftShoulder
    {
        get
        {
            // Shoulders are the digital bumpers, separate from the analogue triggers below.
            if (Owner.CurrState.Buttons.LeftShoulder == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.LeftShoulder == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.LeftShoulder == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper RightShoulder
    {
        get
        {
            if (Owner.CurrState.Buttons.RightShoulder == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.RightShoulder == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.RightShoulder == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }
        }
    }

    public ButtonStateWrapper LeftTrigger
    {
        get
        {
            // Example with the 0.9 threshold: 0.5 then 0.95 gives Pressed, 0.95 then 0.92 gives
            // Down, 0.95 then 0.8 gives Released, and a value of exactly 0.9 counts as held.
            if (Owner.CurrState.Triggers.Left >= TriggerSensitivity)
            {
                if (Owner.PrevState.Triggers.Left < TriggerSensitivity)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                // The release test uses the same threshold as the press test, so a trigger
                // hovering around 0.9 can alternate Pressed and Released on successive frames.
                if (Owner.PrevState.Triggers.Left >= TriggerSensitivity)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }

        }
    }

    public ButtonStateWrapper RightTrigger
    {
        get {
            // Uses the same TriggerSensitivity as LeftTrigger, so the two triggers always share
            // one threshold.
            if (Owner.CurrState.Triggers.Right >= TriggerSensitivity)
            {
                if (Owner.PrevState.Triggers.Right < TriggerSensitivity)
                    return ButtonStateWrapper.Pressed; 
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Triggers.Right >= TriggerSensitivity)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }

        }
    }

    public ButtonStateWrapper LeftClick
    {
        get
        {
            // LeftClick and RightClick read the thumbstick buttons, that is, a stick pressed
            // inward.
            if (Owner.CurrState.Buttons.LeftStick == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.LeftStick == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.LeftStick == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }

        }
    }

    public ButtonStateWrapper RightClick
    {
        get {
            if (Owner.CurrState.Buttons.RightStick == ButtonState.Pressed)
            {
                if (Owner.PrevState.Buttons.RightStick == ButtonState.Released)
                    return ButtonStateWrapper.Pressed;
                else
                    return ButtonStateWrapper.Down;
            }
            else
            {
                if (Owner.PrevState.Buttons.RightStick == ButtonState.Pressed)
                    return ButtonStateWrapper.Released;
                else
                    return ButtonStateWrapper.Up;
            }

        }
    }
}
