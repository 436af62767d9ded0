/*
 * Runs a boss as a timed three-phase loop that starts only once the static active flag is set.
 * Each frame Update advances one shared timer; while a phase lasts its action runs, and when the
 * timer expires that phase's exit block sets the next phase's length, shield and invulnerability
 * before switching. Enemy spawning (10 s, shielded) leads to rising lava (10 s, shielded), then
 * spinning and shooting (5 s, exposed), then back to spawning.
 */
using UnityEngine;

public class BossScript : MonoBehaviour
{
	GameObject Lava;
	GameObject GameSessionManager;
    /// <summary>
    /// Shared by every instance and set by the hallway trigger when the boss room is reached; until
    /// then Update does nothing.
    /// </summary>
    public static bool active = false;
    private BossState State = BossState.EnemySpawn;
    /// <summary>
    /// Length in seconds of the current phase; each exit block writes the next phase's length
    /// before changing State.
    /// </summary>
    private float stateTime = 10;
    private float stateTimer = 0;
	[SerializeField]
	private GameObject Bullet;
	private GameObject Shield;
	private float shootTime = 0.1f;
	private float shootTimer = 0;
	/// <summary>
	/// The lava travels between its start height (dist 0) and maxDist above it, with dist tracking
	/// the current offset.
	/// </summary>
	private float maxDist = 1.9f;
	private float dist = 0;
	/// <summary>
	/// Direction of lava travel; it flips at either end of the range.
	/// </summary>
	private bool up = true;
	/// <summary>
	/// Keeps the HUD warning to one per lava phase; cleared when that phase ends.
	/// </summary>
	private bool LavaMessage = false;

	[SerializeField]
	private GameObject Bouncer;
	[SerializeField]
	GameObject Cleric;
	/// <summary>
	/// Limits spawning to one wave per enemy phase; reset on leaving that phase.
	/// </summary>
	private bool EnemiesSpawned = false;
	// Use this for initialization
	void Start ()
	{
		GameSessionManager = GameObject.Find("GameManager");
		Shield = transform.FindChild ("Shield").gameObject;
		Shield.SetActive (true);
		// The boss starts shielded and invulnerable because the first phase is enemy spawning.
		gameObject.GetComponent<Health> ().Invulnerable = true;
		Lava = GameObject.Find("Lava");
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!active)
            return;
		//Enemy Spawns
		if (State == BossState.EnemySpawn) 
		{
			if (StateTimer ()) 
			{
				stateTime = 10;
				Shield.SetActive (true);
				gameObject.GetComponent<Health> ().Invulnerable = true;
				State = BossState.LavaRise;
				EnemiesSpawned = false;
			} 
			else 
			{
				EnemySpawn ();
			}
		} 
		//Lava Rises
		else if (State == BossState.LavaRise) 
		{
			if (StateTimer ()) 
			{
				stateTime = 5;
				Shield.SetActive (false);
				State = BossState.SpinAndShoot;
				gameObject.GetComponent<Health> ().Invulnerable = false;
				LavaMessage = false;
			} 
			else 
			{
				LavaRiseState ();
			}
		} 
		else if (State == BossState.SpinAndShoot) 
		{
			if (StateTimer ()) {
				stateTime = 10;
				Shield.SetActive (true);
				State = BossState.EnemySpawn;
				gameObject.GetComponent<Health> ().Invulnerable = true;
			} else {
				SpinAndShootState ();
			}
		}
	}

	/// <summary>
	/// Adds the frame time and reports true once the current phase's length is reached, resetting
	/// to zero so the next phase counts from nothing; any overshoot past stateTime is dropped, not
	/// carried.
	/// </summary>
	bool StateTimer()
	{
		stateTimer += Time.deltaTime;
		if (stateTimer >= stateTime) {
			stateTimer = 0;
			return true;
		}
		return false;
	}

	void SpinAndShootState()
	{
		// Turns 1 degree per frame, so spin speed follows the frame rate.
		gameObject.transform.eulerAngles += new Vector3 (0, 1, 0);
		shootTimer += Time.deltaTime;
		// Every 0.1 s fires four bullets along forward, back, right and left of the current
		// facing, each spawned 8 units out, moving at 50 with rotation frozen.
		if (shootTimer >= shootTime) {
			shootTimer = 0;
			Quaternion direction;
			GameObject shot;
			direction = new Quaternion();
			direction.SetLookRotation(gameObject.transform.forward);
			shot = Instantiate(Bullet, gameObject.transform.position + gameObject.transform.forward * 8, direction);
			shot.GetComponent<Rigidbody>().velocity = gameObject.transform.forward * 50;
			shot.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY
				| RigidbodyConstraints.FreezeRotationZ;
			// Each shot ignores the collider on this object's grandparent so it does not hit that
			// object as it spawns.
			Physics.IgnoreCollision(shot.GetComponent<Collider>(), transform.parent.parent.GetComponent<Collider>());
			direction = new Quaternion();
			direction.SetLookRotation(-gameObject.transform.forward);
			shot = Instantiate(Bullet, gameObject.transform.position - gameObject.transform.forward * 8, direction);
			shot.GetComponent<Rigidbody>().velocity = -gameObject.transform.forward * 50;
			shot.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY
				| RigidbodyConstraints.FreezeRotationZ;
			Physics.IgnoreCollision(shot.GetComponent<Collider>(), transform.parent.parent.GetComponent<Collider>());

			direction = new Quaternion();
			direction.SetLookRotation(gameObject.transform.right);
			shot = Instantiate(Bullet, gameObject.transform.position + gameObject.transform.right * 8, direction);
			shot.GetComponent<Rigidbody>().velocity = gameObject.transform.right * 50;
			shot.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY
				| RigidbodyConstraints.FreezeRotationZ;
			Physics.IgnoreCollision(shot.GetComponent<Collider>(), transform.parent.parent.GetComponent<Collider>());
			direction = new Quaternion();
			direction.SetLookRotation(-gameObject.transform.right);
			shot = Instantiate(Bullet, gameObject.transform.position - gameObject.transform.right * 8, direction);
			shot.GetComponent<Rigidbody>().velocity = -gameObject.transform.right * 50;
			shot.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY
				| RigidbodyConstraints.FreezeRotationZ;
			Physics.IgnoreCollision(shot.GetComponent<Collider>(), transform.parent.parent.GetComponent<Collider>());
		}
	}

	void LavaRiseState()
	{
		if(!LavaMessage)
			PlayerManager.HUDMessageToPlayers("LAVA IS RISING", Color.white, TextType.MedText);
		LavaMessage = true;
		// Step is sized so a full up-and-down trip of 2 × maxDist spans the phase: with maxDist
		// 1.9 and stateTime 10 the lava moves 0.38 units per second.
		float step = (maxDist * 2) / stateTime * Time.deltaTime;
		// Direction flips only after an end has been passed, so dist can overshoot the range by up
		// to one step.
		if (dist >= maxDist) {
			up = false;
		} else if (dist <= 0) {
			up = true;
		}
		print (dist);
		if (up) {
			dist += step;
			// The lava moves by the same step as dist, so its height offset stays equal to dist.
			Lava.transform.position = Lava.transform.position + new Vector3 (0, step, 0);
		} else {
			dist -= step;
			Lava.transform.position = Lava.transform.position - new Vector3 (0, step, 0);
		}

	}

	void EnemySpawn()
	{
		if (EnemiesSpawned)
			return;
		Instantiate (Bouncer, transform.position, transform.rotation);
		Instantiate (Bouncer, transform.position, transform.rotation);
		Instantiate (Bouncer, transform.position, transform.rotation);
		Instantiate (Cleric, transform.position, transform.rotation);

		// Four enemies were created above, so the count rises by four before the players'
		// indicator is refreshed.
		GameSessionManager.GetComponent<GameInfoManager>().IncrementEnemyCount(4);
		PlayerManager.UpdatePlayerEnemyIndicator(GameSessionManager.GetComponent<GameInfoManager>().EnemyNum);
		EnemiesSpawned = true;
	}

}
