/*
 * Gathers a room's four doors and the direct children of its Garnish object at start so Calm can
 * restyle them. Calm gives garnish meshes the Calmed material, tints garnish lights to that
 * material's color, turns off garnish reflection probes, and gives doors the DOOR material. Calm
 * only touches what Strip collected, so it has an effect only after Start has run.
 */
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
        GameObject Garnish = transform.FindChild("Garnish").gameObject;

        // The door paths are fixed names. If any level is missing, FindChild returns null and
        // reading gameObject from it throws.
        GameObject NorthDoor = transform.FindChild("Walls").FindChild("NorthWallNode").FindChild("NorthDoor").gameObject;
        GameObject SouthDoor = transform.FindChild("Walls").FindChild("SouthWallNode").FindChild("SouthDoor").gameObject;

        GameObject EastDoor = transform.FindChild("Walls").FindChild("EastWallNode").FindChild("EastDoor").gameObject;
        GameObject WestDoor = transform.FindChild("Walls").FindChild("WestWallNode").FindChild("WestDoor").gameObject;

        doors.Add(NorthDoor);
        doors.Add(SouthDoor);
        doors.Add(EastDoor);
        doors.Add(WestDoor);

        // Only direct children of Garnish are collected, so deeper descendants are left alone by
        // Calm.
        for (int i = 0; i < Garnish.transform.childCount; ++i)
        {
            garn.Add(Garnish.transform.GetChild(i).gameObject);
        }
    }

    List<GameObject> garn = new List<GameObject>();
    List<GameObject> doors = new List<GameObject>();

    void Calm()
    {
        // A garnish child may carry any mix of renderer, light and probe, and each one found is
        // handled on its own.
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

        foreach (GameObject g in doors)
        {
            if (g.GetComponent<MeshRenderer>() != null)
            {
                g.GetComponent<MeshRenderer>().material = DOOR;
            }
        }
    }
}
