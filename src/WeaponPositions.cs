/*
 * Holds fixed local weapon offsets for two views, Authority and Onlooker. Each view has a primary,
 * a scoped and a secondary position. Vector3 is a struct, so each getter returns a copy and
 * callers cannot change the stored values.
 */
using UnityEngine;

public static class AuthorityWeaponPositions
{
	static Vector3 PrimaryWeaponPosition = new Vector3( 0.1790004f, 0.3960002f, 0.7330012f );
	static Vector3 WeaponScopedPosition = new Vector3( 0.0f, 0.5f, 0.671f );
	static Vector3 SecondaryWeaponPosition = new Vector3( 0.054f, 0.273f, -0.8f );

	public static Vector3 GetPrimaryWeaponPosition()
	{
		return PrimaryWeaponPosition;
	}

	public static Vector3 GetWeaponScopedPosition()
	{
		return WeaponScopedPosition;
	}

	public static Vector3 GetSecondaryWeaponPosition()
	{
		return SecondaryWeaponPosition;
	}
}

/// <summary>
/// Uses the same layout as AuthorityWeaponPositions, but its primary and scoped values differ, and
/// its secondary z is -0.4 instead of -0.8.
/// </summary>
public static class OnlookerWeaponPositions
{
	static Vector3 PrimaryWeaponPosition = new Vector3( 0.2790004f, 0.2660002f, 0.7330012f );
	static Vector3 WeaponScopedPosition = new Vector3( 0.1790004f, 0.3660002f, 0.7330012f );
	static Vector3 SecondaryWeaponPosition = new Vector3( 0.054f, 0.273f, -0.4f );

	public static Vector3 GetPrimaryWeaponPosition()
	{
		return PrimaryWeaponPosition;
	}

	public static Vector3 GetWeaponScopedPosition()
	{
		return WeaponScopedPosition;
	}

	public static Vector3 GetSecondaryWeaponPosition()
	{
		return SecondaryWeaponPosition;
	}
}
