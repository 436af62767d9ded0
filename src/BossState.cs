/// <summary>
/// Three named boss phases, EnemySpawn, LavaRise and SpinAndShoot, numbered 0 to 2 by default.
/// </summary>
public enum BossState
{
	EnemySpawn,
	LavaRise,
	SpinAndShoot
}
