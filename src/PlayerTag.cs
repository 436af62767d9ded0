using UnityEngine;

/// <summary>
/// Marks an object as a player.
/// </summary>
public class PlayerTag : MonoBehaviour
{
}
