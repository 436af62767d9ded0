// Stand-in for the RAIN AI middleware: the namespaces the game imports, the rig components, and the
// navigation mesh that RuntimeNavmeshGeneration rebuilds at run time. No mesh is computed here.
using UnityEngine;

namespace RAIN
{
    // Base of the components RAIN puts on a game object (AI, entity and navigation mesh rigs).
    public abstract class RAINRig : MonoBehaviour
    {
    }
}

namespace RAIN.Core
{
    // Holds an agent's AI in RAIN.
    public class AIRig : RAIN.RAINRig
    {
    }
}

namespace RAIN.Entities
{
    // Makes an object something RAIN's sensors can detect.
    public class EntityRig : RAIN.RAINRig
    {
    }
}

namespace RAIN.Navigation.NavMesh
{
    // Holds a navigation mesh on a game object. (The graph type is not named after the namespace segment
    // "NavMesh", so that simple name keeps meaning UnityEngine's NavMesh in files importing both.)
    public class NavMeshRig : RAIN.RAINRig
    {
        NavMeshGraph navMesh;

        public NavMeshGraph NavMesh
        {
            get { return navMesh ?? (navMesh = new NavMeshGraph()); }
        }
    }

    // The rig's navigation graph: contours are built over several CreateContours passes while Creating
    // is true; the graph is used for path finding only while registered.
    public class NavMeshGraph
    {
        public const int ContourPasses = 3;

        int passesLeft;

        public bool Creating { get; private set; }
        public bool HasContours { get; private set; }
        public bool Registered { get; private set; }
        public NavMeshRig Rig { get; private set; }
        public int ThreadCount { get; private set; }
        public int PassesRun { get; private set; }

        public void StartCreatingContours(NavMeshRig rig, int threadCount)
        {
            Rig = rig;
            ThreadCount = threadCount;
            HasContours = false;
            PassesRun = 0;
            passesLeft = ContourPasses;
            Creating = true;
        }

        public void CreateContours()
        {
            if (!Creating) return;
            PassesRun++;
            if (--passesLeft > 0) return;
            Creating = false;
            HasContours = true;
        }

        public void RegisterNavigationGraph() { Registered = true; }

        public void UnregisterNavigationGraph() { Registered = false; }
    }
}

namespace RAIN.Navigation.NavMesh.SimpleScripts
{
    // A one-call rebuild: unregister, create the contours to the end, register again.
    public static class NavMeshRigBuilder
    {
        public static void Build(NavMeshRig rig, int threadCount)
        {
            rig.NavMesh.UnregisterNavigationGraph();
            rig.NavMesh.StartCreatingContours(rig, threadCount);
            while (rig.NavMesh.Creating) rig.NavMesh.CreateContours();
            rig.NavMesh.RegisterNavigationGraph();
        }
    }
}
