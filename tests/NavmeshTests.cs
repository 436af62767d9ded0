using RAIN.Navigation.NavMesh;
using UnityEngine;
using Xunit;

public class NavmeshTests : GameTest
{
    [Fact]
    public void TickingTestRebuildsTheNavmeshOnTheNextUpdate()
    {
        GameObject level = new GameObject("Navmesh", typeof(NavMeshRig), typeof(RuntimeNavmeshGeneration));
        RuntimeNavmeshGeneration generation = level.GetComponent<RuntimeNavmeshGeneration>();
        NavMeshRig rig = level.GetComponent<NavMeshRig>();
        Host.Step();
        Assert.False(rig.NavMesh.Registered);

        generation.Test = true;
        Host.Step();

        Assert.True(rig.NavMesh.Registered);
        Assert.False(rig.NavMesh.Creating);
        Assert.False(generation.Test);
        Assert.Contains("RAIN NavMesh created", Host.Logs);
    }
}
