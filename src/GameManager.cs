/*
 * Runs one match. The On… callbacks collect players, capture points and spawn points, and they
 * count deaths and captures. WinGame settles the winner once: it raises GameOver and passes the
 * winner to every GameOverEffects by SendMessage. Start hooks Blackboard.GameOverResponse to
 * GameOver and starts a two-second countdown that raises GameStarting and sets the state to
 * Playing. Update runs a 500-second clock down and ends the match with Sides.Nobody once it passes
 * zero. Each capture, and some AI deaths, trigger a power surge whose restored lights are tinted
 * by the share of points captured.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RAIN.Core;

public class GameManager : MonoBehaviour {

    public delegate void PointCapturedAction();
    public delegate void GameOverAction(Sides winner);
    public delegate void GameStartingAction();
    public delegate void PlayerAction(GameObject player);
    public delegate void PowerResetAction();
    public delegate void Delegate_NoParam();

    public event PointCapturedAction PointCaptured;
    public event GameOverAction GameOver;
    public event GameStartingAction GameStarting;
    public event PlayerAction PlayerJoined;
    public event PlayerAction PlayerLeft;
    /// <summary>
    /// PowerReset is raised only through PowerResetHack.
    /// </summary>
    public event PowerResetAction PowerReset;

    [System.NonSerialized]
    public GameState CurrState;

    // Faction.GetOpenFaction's counts for the players who join this match.
    [System.NonSerialized]
    public byte[] SideCounts = new byte[4];

    /// <summary>
    /// Per-side player death counts, incremented in OnDeath.
    /// </summary>
    private int IlluminatiDeaths = 0;
    private int GoodDeaths = 0;
    /// <summary>
    /// Captures so far, compared with CapturePoints.Count in OnCapture and divided by it in
    /// ShutDownLights.
    /// </summary>
    private int PointsCapped = 0;
    private int AIDeaths = 0;
    /// <summary>
    /// Share of capture points taken, recomputed on every ShutDownLights call; for example, 2 of 4
    /// gives 0.5.
    /// </summary>
    private float coef = 0.0f;

    [SerializeField] private GameObject EpicMomentObj;

    private List<GameObject> IlluminatiTeam = new List<GameObject>();
    private List<GameObject> GoodTeam = new List<GameObject>();
    private List<GameObject> SpectatorTeam = new List<GameObject>();
    public List<GameObject> CapturePoints = new List<GameObject>();

    /// <summary>
    /// Match length in seconds, counted down in Update from scene load, not from GameStarting.
    /// </summary>
    private float GameTimer = 500;

    public List<SpawnPoint> SpawnPoints = new List<SpawnPoint>();
    public List<GameObject> FakeSpawnPoints = new List<GameObject>();
    public List<PrefabSurgeSpawner> PrefabSurgeSpawners = new List<PrefabSurgeSpawner>();

    public List<Light> LightList = new List<Light>();
    /// <summary>
    /// Seconds the lights stay off after a power surge.
    /// </summary>
    private float EpicTimer = 3; 
    private float EpicTime = 0; 
    private GameObject EpicMomentPref;
    /// <summary>
    /// AI kills credited to each side; once either reaches 2, the next AI death decides the match.
    /// </summary>
    private int illumkills;
    private int govtkills;

    public static Delegate_NoParam MyStaticFunction;

    public float GetGameTimer()
    {
        return GameTimer;
    }

    /// <summary>
    /// Retries random picks until it finds an unoccupied fake spawn, then marks it occupied;
    /// PowerSurgeHelper frees only real SpawnPoints, not these.
    /// </summary>
    public FakeSpawnPoint GetRandomFakeSpawn() {

        FakeSpawnPointLogic fakeSpawn = FakeSpawnPoints[Random.Range(0, FakeSpawnPoints.Count)].GetComponent<FakeSpawnPointLogic>();

        while (fakeSpawn.Occupied)
        {
            fakeSpawn = FakeSpawnPoints[Random.Range(0, FakeSpawnPoints.Count)].GetComponent<FakeSpawnPointLogic>();
        }
        fakeSpawn.Occupied = true;

        return new FakeSpawnPoint(fakeSpawn.gameObject, false);
    }

    public void ShutDownLights(bool toggle)
    {
        // With 1 of 4 points captured, coef is 0.25, so the fog becomes (0.375, 0.375, 0.625) and
        // the lights (0.75, 0.75, 1); more captures shift both toward blue.
        coef = (float)PointsCapped / CapturePoints.Count; 
        // Passing true turns the lights off and leaves the colours; passing false turns them on
        // and recolours them.
        if (!toggle)
        {
            RenderSettings.fogColor = new Vector4(.5f - coef/2, .5f - coef / 2, .5f + coef / 2, 1);
        }
        foreach (Light Light in LightList) {
            Light.GetComponent<Light>().enabled = !toggle;
            if (!toggle) {
                Light.GetComponent<Light>().color = new Vector4(1f - coef, 1f - coef, 1, 1);
            }
        }
    }

    /// <summary>
    /// Keeps free spawns whose side matches or is Any, picks one at random and returns null when
    /// there are none; the parameterless overload therefore matches only spawns marked Any.
    /// </summary>
    public SpawnPoint GetRandomSpawn(Sides side) {

        List<SpawnPoint> ValidSpawns = new List<SpawnPoint>();

        foreach (SpawnPoint spawnPoint in SpawnPoints)
        {
            if (spawnPoint.side_  == side || spawnPoint.side_ == Sides.Any)
            {
                if (!spawnPoint.Occupied)
                {
                    ValidSpawns.Add(spawnPoint);
                }
            }
        }

        if (ValidSpawns.Count == 0)
        {
            Debug.Log("No spawns for side " + side);
            return null;
        }

        SpawnPoint SpawnPoint = ValidSpawns[Random.Range(0, ValidSpawns.Count)];
        // The spawn stays taken until PowerSurgeHelper clears every spawn.
        SpawnPoint.Occupied = true;

        return SpawnPoint;
    }
    public SpawnPoint GetRandomSpawn()
    {
        return GetRandomSpawn(Sides.Any);
    }

    /// <summary>
    /// Awake runs before any Start in the scene, so these resets happen before other objects begin.
    /// </summary>
    void Awake() {
        PrefabSurgeSpawner.Reset();
        DropoffPoint.Reset();
        CaptureSFXHandler.Reset();
    }

	// Use this for initialization
	void Start () {

        // Subscribed before any WinGame call, so Blackboard hears the winner before the
        // GameOverEffects messages go out.
        GameOver += Blackboard.GameOverResponse;
        StartCoroutine(MatchStartCountdown());
    }

    public void EpicMoment()
    {
        // Spawned at a fixed world position; the rotation is then overwritten with a plain 90°
        // turn about X.
        GameObject EpicMomentPref = Instantiate(EpicMomentObj, new Vector3(35.08425f, 73.33f, -53.8f), new Quaternion(Mathf.PI / 2, 0, 0, 0));
        EpicMomentPref.transform.rotation = Quaternion.Euler(90, 0, 0);    
    }

    #region Callbacks
    /// <summary>
    /// Only objects with a PlayerController go into the team lists, but PlayerJoined is raised for
    /// every object, AI included; sides other than Illuminati, Good and Spectator join no list.
    /// </summary>
    void OnPlayerCreated(GameObject who){

        Sides side = who.GetComponent<Faction>().Side;

        if (who.GetComponent<PlayerController>() != null){

            if (side == Sides.Illuminati){
                IlluminatiTeam.Add(who);
            }
            else if (side == Sides.Good){
                GoodTeam.Add(who);
            }
            else if (side == Sides.Spectator){
                SpectatorTeam.Add(who);
            }
        }

        if (PlayerJoined != null){
            PlayerJoined(who);
        }
    }

    /// <summary>
    /// Removes the object from the list that matches its current side, then raises PlayerLeft for
    /// every object.
    /// </summary>
    void OnPlayerLeft(GameObject who){

        Sides side = who.GetComponent<Faction>().Side;

        if (who.GetComponent<PlayerController>() != null){

            if (side == Sides.Illuminati){
                IlluminatiTeam.Remove(who);
            }
            else if (side == Sides.Good){
                GoodTeam.Remove(who);
            }
            else if (side == Sides.Spectator){
                SpectatorTeam.Remove(who);
            }
        }

        if (PlayerLeft != null){
            PlayerLeft(who);
        }
    }

    /// <summary>
    /// AI branch example: illumkills is 1 and an Illuminati kill makes it 2, which triggers a
    /// surge; the next AI death goes to WinGame(Illuminati) and is not itself credited.
    /// </summary>
    void OnDeath(GameObject who)
    {
        Sides side = who.GetComponent<Faction>().Side;
        if (side == Sides.Illuminati){
            IlluminatiDeaths++;
        }
        else if (side == Sides.Good){
            GoodDeaths++;
        }
        else if (side == Sides.AI) {
            if (illumkills < 2 && govtkills < 2) {
                // A death with no killer left (the console's wipe) counts for neither side.
                GameObject killer = who.GetComponent<Health>().GetKilledBy();
                Sides killerSide = killer != null ? killer.GetComponent<Faction>().Side : Sides.Nobody;
                if (killerSide == Sides.Illuminati)
                {
                    illumkills += 1;
                }
                if (killerSide == Sides.Good)
                {
                    govtkills += 1;
                }
                PowerSurgeHelper();
            }
            else
            {
                WinGame(illumkills >= 2 ? Sides.Illuminati : Sides.Good);
            }
        }
    }

    /// <summary>
    /// Clears the player from all three lists before re-adding it, so it is never listed twice; any
    /// side but Good or Illuminati counts as spectator here.
    /// </summary>
    void OnChangedSides(GameObject player){

        IlluminatiTeam.Remove(player);
        GoodTeam.Remove(player);
        SpectatorTeam.Remove(player);

        Sides side = player.GetComponent<Faction>().Side;

        if (side == Sides.Good){
            GoodTeam.Add(player);
        }
        else if (side == Sides.Illuminati){
            IlluminatiTeam.Add(player);
        }
        else{
            SpectatorTeam.Add(player);
        }
    }

    public void PowerResetHack() {
        if (PowerReset != null) { PowerReset(); }
    }

    void OnCapture(GameObject obj)
    {

        // Pre-increment counts this capture before comparing, so the last capture wins for the AI
        // instead of raising PointCaptured.
        if (++PointsCapped == CapturePoints.Count){

            WinGame(Sides.AI);
        }
        else if (PointCaptured != null) {
            PointCaptured();
        }

        // The surge also runs on the winning capture, after WinGame.
        PowerSurgeHelper();
    }

    /// <summary>
    /// Each registered point raises the number of captures the AI needs to win.
    /// </summary>
    void OnCapturePointCreated(GameObject obj){
        CapturePoints.Add(obj);
    }

    void OnSpawnPointCreated(SpawnPoint obj){
        SpawnPoints.Add(obj);
    }

    void OnFakeSpawnPointCreated(GameObject obj)
    {
        FakeSpawnPoints.Add(obj);
    }

    #endregion

    // Update is called once per frame
    void Update () {

        GameTimer -= Time.deltaTime;

        // The state check keeps WinGame from being called every frame once the match is over.
        if (GameTimer < 0 && CurrState != GameState.Over){
            WinGame(Sides.Nobody);
        }
	}

    /// <summary>
    /// Names are joined with no separator.
    /// </summary>
    public void PrintTeams(){

        string teamout = "Illuminati : ";

        foreach (GameObject obj in IlluminatiTeam){
            teamout += obj.name;
        }

        print(teamout);
        teamout = "Good Guys : ";

        foreach (GameObject obj in GoodTeam)
        {
            teamout += obj.name;
        }

        print(teamout);

        teamout = "Spectators : ";

        foreach (GameObject obj in SpectatorTeam)
        {
            teamout += obj.name;
        }

        print(teamout);
    }

    /// <summary>
    /// Waits about two seconds of frame time; CurrState becomes Playing only after GameStarting
    /// handlers have run.
    /// </summary>
    IEnumerator MatchStartCountdown() {

        float timer = 2.0f;

        while (timer >= 0){
            timer -= Time.deltaTime;
            yield return null;
        }

        if (GameStarting != null)
        {
            GameStarting();
        }

        CurrState = GameState.Playing;
    }

    /// <summary>
    /// Steps 0.1 per frame, so it waits about 250 frames whatever the frame rate.
    /// </summary>
    IEnumerator EndGame(){

        float timer = 25f;

        while (timer > 0) {
            timer -= .1f;
            yield return null;
        }
    }

    /// <summary>
    /// Only the first call has effect; later calls return at the Over check.
    /// </summary>
    public void WinGame(Sides winner){

        if (this.CurrState == GameState.Over) {
            return;
        }

        this.CurrState = GameState.Over;

        if (GameOver != null){
            GameOver(winner);
        }
        // Sent by method name to every GameOverEffects found in the scene at that moment.
        foreach (GameOverEffects effects in FindObjectsOfType<GameOverEffects>())
            effects.SendMessage("GameOverResponse", winner);

        StartCoroutine(EndGame());
    }

    /// <summary>
    /// Power surge: lights off, all real spawns freed, surge spawners fire, then the visual effect
    /// plays; the lights come back after EpicTimer.
    /// </summary>
    public void PowerSurgeHelper()
    {
        ShutDownLights(true);
        foreach (SpawnPoint SpawnPoint in SpawnPoints)
        {
            SpawnPoint.Occupied = false;
        }
        foreach (PrefabSurgeSpawner PrefabSurgeSpawner in PrefabSurgeSpawners)
        {
            PrefabSurgeSpawner.OnPowerSurge();
        }
        EpicMoment();
        // The lambda reads PointsCapped when it runs, so the restored tint reflects captures made
        // during the wait.
        StartCoroutine(WaitAndCall(EpicTimer, () => ShutDownLights(false)));

    }
    /// <summary>
    /// Counts the given seconds down frame by frame, then calls the function once; callers start it
    /// with StartCoroutine.
    /// </summary>
    public static IEnumerator WaitAndCall(float time, Delegate_NoParam function) {

        while(time > 0) {
            time -= Time.deltaTime;
            yield return null;
        }

        function();
    }
}
