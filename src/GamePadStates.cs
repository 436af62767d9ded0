/// <summary>
/// A button's edge state across two frames.
/// </summary>
public enum ButtonStateWrapper
{
    Up,
    Pressed,
    Down,
    Released
}

/// <summary>
/// A stick flick, reported on the frame the stick crosses the flick threshold.
/// </summary>
public enum FlickState
{
    Untriggered,
    FlickedUp,
    FlickedDown,
    FlickedLeft,
    FlickedRight
}
