/*
 * Reads the owning wrapper's thumbsticks in two ways. LeftStick and RightStick give the current
 * position with a radial dead zone removed and the remaining range rescaled. The flick properties
 * report a single direction on the frame a stick axis crosses FlickSensitivity. Flick detection
 * compares the previous and current readings held by the owner, so it depends on
 * GamePadWrapper.Update running once per frame.
 */
using UnityEngine;
using XInputDotNetPure;

public struct GamePadSticksWrapper
{
    public float DeadZoneSensetivity;
    public GamePadWrapper Owner;
    public float FlickSensitivity;

    //Constructor
    public GamePadSticksWrapper(GamePadWrapper owner, float flick = 0.6f, float deadZone = 0.003f)
    {
        // These defaults apply only when this constructor is called; a parameterless new of the
        // struct zeroes every field, which is why GamePadWrapper assigns the same values itself.
        Owner = owner;
        FlickSensitivity = flick;
        DeadZoneSensetivity = deadZone;
    }

    public FlickState LeftStickFlick
    {
        get
        {
            // Axes are tested in the order right, left, up, down, and the first one past the
            // threshold decides: current X 0.7 after 0.2 gives FlickedRight, but X held at 0.7 in
            // both frames gives Untriggered even if Y just crossed 0.6, because the X branch was
            // taken.
            if (Owner.CurrState.ThumbSticks.Left.X >= FlickSensitivity)
            {
                // A flick fires only on the crossing frame; holding the stick past the threshold
                // gives Untriggered afterwards.
                if (Owner.PrevState.ThumbSticks.Left.X <= FlickSensitivity)
                    return FlickState.FlickedRight;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Left.X <= -FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Left.X >= -FlickSensitivity)
                    return FlickState.FlickedLeft;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Left.Y >= FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Left.Y <= FlickSensitivity)
                    return FlickState.FlickedUp;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Left.Y <= -FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Left.Y >= -FlickSensitivity)
                    return FlickState.FlickedDown;
                else
                    return FlickState.Untriggered;
            }
            else
            {
                return FlickState.Untriggered;
            }
        }
    }

    /// <summary>
    /// Same ordering and thresholds as LeftStickFlick, applied to the right stick.
    /// </summary>
    public FlickState RightStickFlick
    {
        get
        {
            if (Owner.CurrState.ThumbSticks.Right.X >= FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Right.X <= FlickSensitivity)
                    return FlickState.FlickedRight;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Right.X <= -FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Right.X >= -FlickSensitivity)
                    return FlickState.FlickedLeft;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Right.Y >= FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Right.Y <= FlickSensitivity)
                    return FlickState.FlickedUp;
                else
                    return FlickState.Untriggered;
            }
            else if (Owner.CurrState.ThumbSticks.Right.Y <= -FlickSensitivity)
            {
                if (Owner.PrevState.ThumbSticks.Right.Y >= -FlickSensitivity)
                    return FlickState.FlickedDown;
                else
                    return FlickState.Untriggered;
            }
            else
            {
                return FlickState.Untriggered;
            }
        }
    }

    public Vector2 LeftStick
    {
        get
        {
            return FixDeadzone(Owner.CurrState.ThumbSticks.Left.X, Owner.CurrState.ThumbSticks.Left.Y);
        }
    }

    public Vector2 RightStick
    {
        get
        {
            return FixDeadzone(Owner.CurrState.ThumbSticks.Right.X, Owner.CurrState.ThumbSticks.Right.Y);
        }
    }

    private Vector2 FixDeadzone(float x, float y)
    {
        Vector2 stick = new Vector2(x, y);
        // Example with dead zone 0.003: magnitude 0.002 becomes zero, 0.5 becomes 0.497 / 0.997 ≈
        // 0.4985 in the same direction, and 1 stays 1, so output rises continuously from zero at
        // the dead-zone edge.
        if (stick.magnitude < DeadZoneSensetivity)
            stick = Vector2.zero;
        else
            stick = stick.normalized * (stick.magnitude - DeadZoneSensetivity) / (1f - DeadZoneSensetivity);

        return stick;
    }
}
