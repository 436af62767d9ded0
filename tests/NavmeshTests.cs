using RAIN.Navigation.NavMesh;
using UnityEngine;
using Xunit;

public class NavmeshTests : GameTest
{
    [Fact]
    public void TickingTestRebuildsTheNavmeshOnTheNextUpdate()
    {
        Host.Open(Scenes.Level);
        GameObject level = GameObject.Find("Navmesh");
        RuntimeNavmeshGeneration generation = level.GetComponent<RuntimeNavmeshGeneration>();
        NavMeshRig rig = level.GetComponent<NavMeshRig>();
        Host.Step();
        Assert.False(rig.NavMesh.Registered);

        Host.Set(generation, "Test", true);
        Host.Step();

        Assert.True(rig.NavMesh.Registered);
        Assert.False(rig.NavMesh.Creating);
        Assert.False(generation.Test);
        Assert.Contains("RAIN NavMesh created", Host.Logs);
    }
}
