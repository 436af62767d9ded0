/*
 * Each call decrements RoomNumber and caps it at 10 (14 becomes 10, 5 becomes 4), then pins
 * Chest's direct child WeaponGenerators to that single level.
 */
using UnityEngine;

public class HallwayManager : MonoBehaviour {

	public int RoomNumber;
	GameObject GunGenerator1;
	GameObject GunGenerator2;
	
	public void SpawnHallwayGuns () {
		RoomNumber--;
		if( RoomNumber >= 10 ){
			RoomNumber = 10;
		}
		foreach( Transform child in transform.FindChild ( "Chest" ) )
		{
			WeaponGenerator wepGen = child.GetComponent<WeaponGenerator>();
			if( wepGen != null ){
				wepGen.LocalMaxLevel = RoomNumber;
				wepGen.LocalMinLevel = RoomNumber;
			}
		}
	}
}
