/*
 * Keeps one wrapper per XInput player slot, built once by the static constructor, and hands them
 * out by marking each claimed pad unavailable until its Release sets it back.
 */
using UnityEngine;
using System.Collections.Generic;
using XInputDotNetPure;

public static class ControllerWrapper
{
    public static List<GamePadWrapper> GamePads;

    static ControllerWrapper()
    {
        GamePads = new List<GamePadWrapper>();
        ConnectGamepads();
    }

    /// <summary>
    /// Claims the lowest-indexed available pad, or returns null when none is available.
    /// </summary>
    public static GamePadWrapper GetFirstAvailableGamePad()
    {
        for (int i = 0; i < GamePads.Count; ++i)
        {
            if (GamePads[i].Available)
            {
                GamePads[i].Available = false;
                return GamePads[i];
            }
        }
        return null;
    }

    public static GamePadWrapper RequestAvailableGamePad(int index)
    {
        // Callers pass a one-based number: 1 maps to slot 0, and a number past the count returns
        // null.
        index -= 1;
        if (index < GamePads.Count)
        {
            if(GamePads[index].Available)
            {
                GamePads[index].Available = false;
                return GamePads[index];
            }
        }
        return null;
    }

    public static int NumActiveGamepads()
    {
        // Counts connected pads whether or not they are claimed.
        int count = 0;
        foreach (GamePadWrapper gamepad in GamePads)
        {
            if (gamepad.Connected)
                ++count;
        }

        return count;
    }


    /// <summary>
    /// Pads connected at startup start out available; pads connected later become available when
    /// they connect.
    /// </summary>
    private static void ConnectGamepads()
    {
        for (int i = 0; i < 4; ++i)
        {
            GamePadState tempPrevState = GamePad.GetState((PlayerIndex)i);
            // The initializer runs after the constructor, whose state read used the default Index
            // 0, so setting both states here gives each wrapper its own pad's reading.
            GamePadWrapper tempGamePad = new GamePadWrapper
            {
                Index = i,
                PrevState = tempPrevState, CurrState = tempPrevState,
                Connected = tempPrevState.IsConnected,
                Available = tempPrevState.IsConnected
            };
            GamePads.Add(tempGamePad);
        }
    }
}
