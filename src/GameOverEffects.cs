/*
 * Destroys its own GameObject when its game-over response runs, whatever the winner.
 */
using UnityEngine;

public class GameOverEffects : MonoBehaviour
{
	public bool Destroys;
	private void GameOverResponse(Sides winner)
	{
		Destroy(gameObject);
	}
}
