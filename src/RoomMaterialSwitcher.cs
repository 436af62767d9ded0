using UnityEngine;
using System.Collections.Generic;

public class RoomMaterialSwitcher : MonoBehaviour {

    [SerializeField]
    Material Calmed;

    [SerializeField]
    Material DOOR;

    // Use this for initialization
    void Start () {
        Strip();
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    void Strip()
    {
        // Expects children Garnish and Walls/<Side>WallNode/<Side>Door; if any is missing,
        // FindChild gives null and this throws.
        GameObject GG = transform.FindChild("Garnish").gameObject;

        GameObject NorthWall = transform.FindChild("Walls").FindChild("NorthWallNode").FindChild("NorthDoor").gameObject;
        GameObject SouthWall = transform.FindChild("Walls").FindChild("SouthWallNode").FindChild("SouthDoor").gameObject;

        GameObject EastWall = transform.FindChild("Walls").FindChild("EastWallNode").FindChild("EastDoor").gameObject;
        GameObject WestWall = transform.FindChild("Walls").FindChild("WestWallNode").FindChild("WestDoor").gameObject;

        doors.Add(NorthWall);
        doors.Add(SouthWall);
        doors.Add(EastWall);
        doors.Add(WestWall);

        // Only direct children of Garnish are collected, not deeper descendants.
        for (int i = 0; i < GG.transform.childCount; ++i)
        {
            garn.Add(GG.transform.GetChild(i).gameObject);
        }
    }

    List<GameObject> garn = new List<GameObject>();
    List<GameObject> doors = new List<GameObject>();

    /// <summary>
    /// Lights take the calm material's colour; reflection probes are switched off rather than
    /// recoloured.
    /// </summary>
    void Calm()
    {
        foreach (GameObject g in garn)
        {
            if (g.GetComponent<MeshRenderer>() != null)
            {
                g.GetComponent<MeshRenderer>().material = Calmed;
            }
            if (g.GetComponent<Light>() != null)
            {
                g.GetComponent<Light>().color = Calmed.color;
            }
            if (g.GetComponent<ReflectionProbe>() != null)
            {
                g.GetComponent<ReflectionProbe>().enabled = false;
            }
        }

        // Doors get their own material so they stay distinct from the calmed garnish.
        foreach (GameObject g in doors)
        {
            if (g.GetComponent<MeshRenderer>() != null)
            {
                g.GetComponent<MeshRenderer>().material = DOOR;
            }
        }
    }
}
