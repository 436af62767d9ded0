// Stand-in for the RAIN AI middleware: the namespaces the game imports and the navigation mesh rig that
// RuntimeNavmeshGeneration rebuilds at run time. No mesh is computed here.
using UnityEngine;

namespace RAIN
{
    public abstract class RAINRig : MonoBehaviour { }
}

namespace RAIN.Core
{
    public class AIRig : RAIN.RAINRig { }
}

namespace RAIN.Entities
{
    public class EntityRig : RAIN.RAINRig { }
}

namespace RAIN.Navigation.NavMesh
{
    // The graph type is not named NavMesh, so that name keeps meaning UnityEngine's NavMesh in files
    // importing both.
    public class NavMeshRig : RAIN.RAINRig
    {
        NavMeshGraph navMesh;
        public NavMeshGraph NavMesh { get { return navMesh ?? (navMesh = new NavMeshGraph()); } }
    }

    // Contours are built over a few CreateContours passes while Creating is true; the graph is used for
    // path finding only while registered.
    public class NavMeshGraph
    {
        int passesLeft;
        public bool Creating { get; private set; }
        public bool Registered { get; private set; }
        public void StartCreatingContours(NavMeshRig rig, int threadCount) { passesLeft = 3; Creating = true; }
        public void CreateContours() { if (Creating && --passesLeft <= 0) Creating = false; }
        public void RegisterNavigationGraph() { Registered = !Creating; }
        public void UnregisterNavigationGraph() { Registered = false; }
    }
}

namespace RAIN.Navigation.NavMesh.SimpleScripts
{
    public class NavMeshRigGenerator : RAIN.RAINRig { }
}
