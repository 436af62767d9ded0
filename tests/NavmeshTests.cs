/*
 * Opens the level, checks that one update logs no navmesh build, then sets Test through Host and
 * expects the next update to build it and clear the flag.
 */
using UnityEngine;
using Xunit;

public class NavmeshTests : GameTest
{
    [Fact]
    public void TickingTestRebuildsTheNavmeshOnTheNextUpdate()
    {
        Host.Open(Scenes.Level);
        RuntimeNavmeshGeneration generation = GameObject.Find("Navmesh").GetComponent<RuntimeNavmeshGeneration>();
        Host.Step();
        Assert.DoesNotContain("RAIN NavMesh created", Host.Logs);

        Host.Set(generation, "Test", true);
        Host.Step();

        Assert.False(generation.Test);
        Assert.Contains("RAIN NavMesh created", Host.Logs);
    }
}
