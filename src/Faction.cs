/*
 * Stores a component's side and picks which side the next member joins, using per-side counts kept
 * in a caller-owned byte array.
 */
using UnityEngine;

public class Faction : MonoBehaviour {

    [SerializeField]public Sides Side;

    private void Start () {
	
	}

    //returns which faction to add to next
    public static Sides GetOpenFaction(ref byte[] sides)
    {
        // An empty AI slot is filled first; otherwise Good joins only while it has fewer members,
        // so with Good 2 and Illuminati 2, Illuminati is chosen.
        if (sides[3] == 0)
        {
            sides[3]++;
            return Sides.AI;
        }
        else if (sides[2] < sides[1])
        {
            sides[2]++;
            return Sides.Good;
        }
        else
        {
            sides[1]++;
            return Sides.Illuminati;
        }
    }
}
