using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// WaypointLists is static, so every character shares it and it outlives any one instance until
/// GameOverResponse clears it.
/// </summary>
public class Blackboard : MonoBehaviour 
{
	//How to use a dictionary
	//You can have a dictionary of lists. You can then retrieve said lists and add or remove from the list
	public static Dictionary<string, List<GameObject>> WaypointLists = new Dictionary<string, List<GameObject>>();
	public static bool DebugOn = true;


	/// <summary>
	/// The group name is the text after the first "_", up to a "(", else a space, else the end.
	/// "waypointLocation_red(Clone)" gives "red". With no "_" it starts at 0.
	/// </summary>
	public static void GetWaypointList(string fullName, out List<GameObject> waypointList)
	{
		//We trim the name because we know the home of each character is in waypointLocation_*
		//So we separate on the _. It also removes the extra stuff at the end, (Clone) or what not
		//The end result should be red, ect.
		int startLoc = fullName.IndexOf("_") + 1;
		int stopLoc = fullName.IndexOf("(");
		if (stopLoc == -1)
		{
			stopLoc = fullName.IndexOf(" ");
		}
		if (stopLoc == -1)
		{
			stopLoc = fullName.Length;
		}
		int newLength = stopLoc - startLoc;
		// The stop came before the "_", so take the rest of the name instead.
		if (newLength < 0)
		{
			newLength = fullName.Length - startLoc;
		}
		string trimmedName = fullName.Substring(startLoc, newLength);

		// On a miss, TryGetValue leaves waypointList null.
		if (WaypointLists.TryGetValue(trimmedName, out waypointList)) 
		{
			return;
		}
	}
	
	public static void AddSelfToWaypoints(GameObject self)
	{
		//We trim the name because we know the home of each character is in waypointLocation_*
		//So we separate on the _. It also removes the extra stuff at the end, (Clone) or what not
		//The end result should be red, ect.
		int startLoc = self.name.IndexOf("_") + 1;
		int stopLoc = self.name.IndexOf(" ");
		if (stopLoc == -1)
		{
			stopLoc = self.name.IndexOf("(");
		}
		int newLength = stopLoc - startLoc;
		if (newLength < 0)
		{
			newLength = self.name.Length - startLoc;
		}
		string trimmedName = self.name.Substring(startLoc, newLength);

		List<GameObject> waypointList;
		//See if waypoint list has already been added, and add ourselves to the list
		if (WaypointLists.TryGetValue(trimmedName, out waypointList)) 
		{
			// Nothing stops the same object being added twice.
			waypointList.Add(self);
			return;
		}
		else //Waypoint list was not in the dictionary yet, add it and us in
		{
			waypointList = new List<GameObject>();
			waypointList.Add(self);
			WaypointLists.Add(trimmedName, waypointList);
		}
	}
	
	public static void GameOverResponse(Sides winner)
	{
		WaypointLists.Clear();
	}

	public static void ShortPrintWaypointLists()
	{
		Debug.Log("Waypoint list: ");
		foreach (KeyValuePair<string, List<GameObject>> entry in WaypointLists)
		{
			Debug.Log("Waypoint List: " + entry.Key);
		}
	}

	public static void PrintWaypointLists()
	{
		foreach (KeyValuePair<string, List<GameObject>> entry in WaypointLists)
		{
			Debug.Log("Waypoint List: " + entry.Key);
			foreach (GameObject item in entry.Value)
			{
				Debug.Log("with: " + item.name);
			}
		}
	}

}
