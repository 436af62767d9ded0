using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    /// <summary>
    /// One Ready slot and the object holding PlayerManager, as the level scene has it; returns the
    /// spawned player after its first frame.
    /// </summary>
    internal static GameObject Spawn()
    {
        StartMenuLogic.ReadyArray[0] = StartMenuLogic.ReadyStates.Ready;
        new GameObject("GameManager", typeof(PlayerManager), typeof(ControllerDaemon));
        Host.Step();
        return PlayerManager.PlayerList[0];
    }
}
