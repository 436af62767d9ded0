// Stand-in for the XInputDotNetPure plug-in (XInput gamepad access). No device is read: a slot's state is
// whatever the host last gave it through GamePad.SetState; every slot starts disconnected.
namespace XInputDotNetPure
{
    public enum PlayerIndex { One = 0, Two = 1, Three = 2, Four = 3 }

    public enum ButtonState { Released, Pressed }

    public struct GamePadButtons
    {
        public ButtonState A, B, X, Y, Back, Start, Guide, LeftShoulder, RightShoulder, LeftStick, RightStick;
    }

    public struct GamePadTriggers
    {
        public float Left, Right;
    }

    public struct GamePadThumbSticks
    {
        public struct StickValue
        {
            public float X, Y;
            public StickValue(float x, float y) { X = x; Y = y; }
        }

        public StickValue Left, Right;
    }

    // A value type, so a state handed out by GetState is a copy the caller may keep across frames.
    public struct GamePadState
    {
        public bool IsConnected;
        public GamePadButtons Buttons;
        public GamePadTriggers Triggers;
        public GamePadThumbSticks ThumbSticks;
    }

    public static class GamePad
    {
        static readonly GamePadState[] states = new GamePadState[4];

        public static GamePadState GetState(PlayerIndex playerIndex)
        {
            return states[(int)playerIndex];
        }

        // ---- Host side: not part of XInputDotNetPure's API. Plays the part of the physical pads. ----

        // The state GetState returns for this slot from now on (set IsConnected for a plugged-in pad).
        public static void SetState(PlayerIndex playerIndex, GamePadState state)
        {
            states[(int)playerIndex] = state;
        }

        // Every slot back to disconnected with nothing pressed.
        public static void Reset()
        {
            System.Array.Clear(states, 0, states.Length);
        }
    }
}
