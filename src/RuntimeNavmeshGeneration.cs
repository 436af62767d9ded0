/*
 * Rebuilds the RAIN nav mesh of this object's NavMeshRig when Test is ticked. It unregisters the
 * graph, starts contour creation with ThreadCount threads, polls until creation ends, then
 * registers the graph again.
 */
using UnityEngine;
using System.Threading;
using RAIN.Core;				// for RAINComponent
using RAIN.Entities;			// for EntityRig

using RAIN.Navigation.NavMesh;

public class RuntimeNavmeshGeneration : MonoBehaviour {
	
	public	bool	Test;
	public	int		ThreadCount = 4;

	public void Update()
	{
		if (Test == true )
		{
			GenerateNavmesh();
			Test = false;
		}
	}
	
	public void GenerateNavmesh()
	{
		NavMeshRig	rig = GetComponent<NavMeshRig>();
		rig.NavMesh.UnregisterNavigationGraph();
		
		rig.NavMesh.StartCreatingContours(rig, ThreadCount);

		// Blocks the calling frame, sleeping 10 ms per poll, until Creating turns false.
		while (rig.NavMesh.Creating)
		{
			rig.NavMesh.CreateContours();
			Thread.Sleep(10);  
		}
		
		Debug.Log("RAIN NavMesh created");
		rig.NavMesh.RegisterNavigationGraph();
	}
}
