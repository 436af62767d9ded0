/// <summary>
/// The match's state; it starts in Starting until MatchStartCountdown ends.
/// </summary>
public enum GameState
{
	Starting,
	Playing,
	Over
}
