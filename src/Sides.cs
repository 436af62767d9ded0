/// <summary>
/// The teams. Faction.GetOpenFaction indexes its count array by the first four values.
/// </summary>
public enum Sides
{
	Nobody = 0,
	Illuminati = 1,
	Good = 2,
	AI = 3,
	Spectator,
	Any,
	Neutral
}
