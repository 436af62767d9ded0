/*
 * Runs a configurable set of reactions when the object receives OnDeath, and undoes the physics
 * and colour changes when OnRespawn is called. Start caches the original colour, drag and mass and
 * may swap in a faction-specific explosion prefab. OnDeath applies the immediate effects (sound,
 * enemy count, colour fade, physics changes, launch, drops, component removal, child reaping,
 * messages, animation trigger) and then starts Delay. Delay waits EffectTime seconds before
 * DelayedEffects explodes, spawns particles or destroys the object. The Active flag turns every
 * later OnDeath into a no-op until OnRespawn sets it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AkGameObj))]
public class OnDeathEffects : MonoBehaviour {
    [SerializeField]
    private bool DecreaseEnemyCount = false;
    [SerializeField]
    public bool Active = true;
    [SerializeField]
    public bool Explodes = false;
    [SerializeField]
    public GameObject ExplosionPrefab;
    [SerializeField]
    public GameObject DeathParticalPrefab;
    [SerializeField]
    public string ExplosionSound;
    [SerializeField]
    public float Radius = 0.0f;
    [SerializeField]
    public float Damage = 0.0f;
    [SerializeField]
    public float ExplosionForce = 20.0f;
    [SerializeField]
    public string DeathSound;
    [SerializeField]
    public bool ChangesColor = false;
    [SerializeField]
    public AnimationCurve FadeCurve;
    [SerializeField]
    public Color DeathColor;
    [SerializeField]
    public bool SetsKinematic = false;
    [SerializeField]
    public bool SetsKinematicTo = false;
    [SerializeField]
    public bool Launches = false;
    [SerializeField]
    public float LaunchForce = 10.0f;
    [SerializeField]
    public float TorqueForce = 10.0f;
    [SerializeField]
    public bool DeMats = false;
    [SerializeField]
    public bool DropsItem = false;
    [SerializeField]
    public float DropChance = 0.5f;
    [SerializeField]
    public List<GameObject> DropItems = new List<GameObject>();
    [SerializeField]
    public bool DropsGuns = false;
    [SerializeField]
    public float DropGunChance = 0.5f;
    [SerializeField]
    public bool RemovesComponents = false;
    [SerializeField]
    public List<string> ComponentNames = new List<string>();
    [SerializeField]
    public bool ReapsChildren = false;
    [SerializeField]
    public bool Destroys = false;
    [SerializeField]
    public float EffectTime = 1.0f;
    [SerializeField]
    private bool SendsMessageToChildren = false;
    [SerializeField]
    private float MessageDelay = 0.0f;
    [SerializeField]
    private string Message = "";
    [SerializeField]
    private bool SendsAnimationTrigger = false;
    /// <summary>
    /// Looked up by name in Start; if it stays null, the enemy count is not decremented.
    /// </summary>
    private GameObject GameSessionManager = null;
    /// <summary>
    /// These four values are cached in Start from the MeshRenderer and Rigidbody and written back
    /// by OnRespawn.
    /// </summary>
    private Color OGColor = Color.white;
    private float OGDrag;
    private float OGAngDrag = 0.05f;
    private float OGMass = 1.0f;

    /// <summary>
    /// Caches the original colour, drag and mass here so that OnRespawn can restore them after a
    /// death has changed them.
    /// </summary>
    void Start() {
        GameSessionManager = GameObject.Find("GameManager");

        MeshRenderer mr = this.GetComponent<MeshRenderer>();
        if (mr != null) {
            OGColor = mr.material.color;
        }

        Rigidbody rb = this.GetComponent<Rigidbody>();
        if (rb != null)
        {
            OGDrag = rb.drag;
            OGAngDrag = rb.angularDrag;
            OGMass = rb.mass;
        }

        // This replaces any prefab assigned in the inspector with one matching the Faction side; a
        // side other than the three checked keeps the assigned prefab.
        if (Explodes && this.GetComponent<Faction>() != null)
        {
            Sides newSide = this.GetComponent<Faction>().Side;
            if (newSide == Sides.AI)
            {
                ExplosionPrefab = (GameObject)Resources.Load("Explosions/Explosion AI");
            }
            if (newSide == Sides.Good)
            {
                ExplosionPrefab = (GameObject)Resources.Load("Explosions/Explosion Govt");
            }
            if (newSide == Sides.Illuminati)
            {
                ExplosionPrefab = (GameObject)Resources.Load("Explosions/Explosion Illum");
            }
        }
    }

    /// <summary>
    /// Reached by message, including from a parent's ReapRecursive.
    /// </summary>
    void OnDeath() {
        if (!Active) {
            return;
        }

        // Cleared before any effect runs, so a second OnDeath does nothing until OnRespawn. For
        // example, this happens when a parent reaps its children after this object has already
        // died.
        Active = false;

        AkSoundEngine.PostEvent(DeathSound.ToString(), this.gameObject);

        if (DecreaseEnemyCount && GameSessionManager != null)
        {
            GameSessionManager.GetComponent<GameInfoManager>().DecrementEnemyCount();
        }

        if (ChangesColor) {
            StartCoroutine(FadeObject(this.gameObject));
        }

        if (SetsKinematic) {
            Rigidbody rb = this.GetComponent<Rigidbody>();
            rb.isKinematic = SetsKinematicTo;

            // Turning physics back on also re-enables gravity, zeroes drag, sets angular drag to
            // 0.05 and clears every constraint, since the default RigidbodyConstraints value is
            // None. This lets the body tumble freely.
            if (!SetsKinematicTo)
            {
                rb.useGravity = !SetsKinematicTo;
                rb.angularDrag = 0.05f;
                rb.drag = 0.0f;
                rb.constraints = new RigidbodyConstraints();
            }
        }

        if (Launches) {
            Rigidbody rb = this.gameObject.GetComponent<Rigidbody>();
            
            // Halving the mass doubles the velocity change from the impulse below; OnRespawn
            // restores the cached mass.
            rb.mass *= 0.5f;

            Health hp = this.GetComponent<Health>();
            GameObject killer = null;
            Vector3 launchDir = Vector3.up;
            if (hp != null) {
                killer = hp.GetKilledBy();
                
                // Example: a killer one unit due west gives (1,0,0)*0.5 + (0,1,0) = (0.5,1,0),
                // which with LaunchForce 10 is an impulse of (5,10,0). With no Health or no
                // killer, the impulse is straight up.
                if (killer != null)
                {
                    // get a direction from the killer and upwards
                    launchDir = (this.transform.position - killer.transform.position).normalized * 0.50f 
                            + Vector3.up;
                }
            }

            // launch in the launchDir
            rb.AddForce(launchDir * LaunchForce, ForceMode.Impulse);

            // launch in random directions
            rb.AddTorque(Random.onUnitSphere * TorqueForce, ForceMode.Impulse);
            // Three independent random spins are summed, so the total torque varies in size as
            // well as in axis.
            rb.AddTorque(Random.onUnitSphere * TorqueForce, ForceMode.Impulse);
            rb.AddTorque(Random.onUnitSphere * TorqueForce, ForceMode.Impulse);
        }

        // The float Random.Range includes 1, so DropChance 0.5 drops on about half of deaths. The
        // int overload on the next line excludes Count, so any list entry can be picked.
        if (DropsItem && Random.Range(0f, 1f) <= DropChance) {
            Instantiate(DropItems[Random.Range(0, DropItems.Count)],
                this.transform.position, Quaternion.identity);
        }

        if (DropsGuns && Random.Range(0f, 1f) <= DropGunChance) {
            // The generated weapon's tier is one below GameInfoManager.Difficulty.
            WeaponGenerator.Generate_Weapon(GameInfoManager.Difficulty - 1, this.transform.position);
        }

        if (RemovesComponents) {
            foreach(string name in ComponentNames) {
                // Each component is looked up by its type name, taken as a string from
                // ComponentNames.
                Destroy(this.gameObject.GetComponent(name));
            }
        }

        if (ReapsChildren) {
            ReapRecursive(this.transform);
        }

        if (SendsMessageToChildren) {
            // Delayed by MessageDelay seconds through Invoke, independently of the EffectTime
            // wait.
            this.Invoke("MessageChildren", MessageDelay);
        }

        if (SendsAnimationTrigger) {
            GetComponent<Animator>().SetTrigger("OnDeath");
        }

        // The delayed effects run only after EffectTime, so the fade and launch can play out
        // before the object explodes or is destroyed.
        StartCoroutine(Delay());
    }

    /// <summary>
    /// Only direct children receive Message; children without a handler are skipped silently.
    /// </summary>
    void MessageChildren() {
        foreach (Transform child in this.transform) {
            child.SendMessage(Message, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Runs once, from Delay, EffectTime seconds after OnDeath.
    /// </summary>
    void DelayedEffects() {
        if (Explodes) {
            // The blast is centred one unit above the object's pivot, and this object is passed as
            // its source.
            Explosion.At(this.transform.position + Vector3.up,
                Radius, Damage, ExplosionForce, ExplosionPrefab, ExplosionSound, this.gameObject);
        }

        if (DeMats) {
            GameObject effect =
                Instantiate(DeathParticalPrefab, this.gameObject.transform.position, Quaternion.identity);
            // The effect copies position, rotation and scale so that it lines up with the object
            // it replaces.
            effect.transform.position = this.gameObject.transform.position;
            effect.transform.rotation = this.gameObject.transform.rotation;
            effect.transform.localScale = this.gameObject.transform.localScale;
        }

        if (Destroys) {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Returns the Rigidbody to its pre-death state: kinematic, without gravity, and with only Y
    /// rotation free. It also restores the drag and mass cached in Start, which undoes the mass
    /// halved by Launches.
    /// </summary>
    public void OnRespawn()
    {
        Rigidbody rb = this.GetComponent<Rigidbody>();
        rb.isKinematic = true;
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
        // Reset so that a later SetsKinematic death turns physics back on.
        SetsKinematicTo = false;
        rb.angularDrag = OGAngDrag;
        rb.drag = OGDrag;
        rb.mass = OGMass;

        Active = true;

        if (ChangesColor)
        {
            Renderer rd = this.GetComponent<Renderer>();
            // Restores the colour that Start cached from the MeshRenderer.
            rd.material.color = OGColor;
        }
    }

    /// <summary>
    /// Depth-first: each child gets OnDeath before its own children are visited, so every
    /// descendant is reached, not only the direct children.
    /// </summary>
    void ReapRecursive(Transform trans) {
        foreach (Transform child in trans) {
            child.SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
            ReapRecursive(child);
        }
    }

    /// <summary>
    /// Pairs a renderer with its colour at death, so FadeObject can blend from each renderer's own
    /// starting colour.
    /// </summary>
    private struct RenderData {
        public Renderer _Renderer;
        public Color OGColor;

        public RenderData(Renderer renderer, Color ogColor) {
            _Renderer = renderer;
            OGColor = ogColor;
        }
    }

    /// <summary>
    /// Walks this transform and its descendants, recording each renderer found together with its
    /// current material colour.
    /// </summary>
    void GetRenderers(Transform t, ref List<RenderData> list)
    {
        Renderer rd = t.GetComponent<Renderer>();
        if (rd != null)
        {
            list.Add(new RenderData(rd, rd.material.color));
        }

        foreach (Transform child in t)
        {
            rd = child.GetComponent<Renderer>();
            if (rd != null) {
                list.Add(new RenderData(rd, rd.material.color));
            }

            GetRenderers(child, ref list);
        }
    }

    IEnumerator FadeObject(GameObject obj) {
        List<RenderData> renderers = new List<RenderData>();
        GetRenderers(this.transform, ref renderers);

        float timer = 0.0f;
        while(timer < EffectTime) {
            
            foreach(RenderData pair in renderers) {
                // Example: OGColor white (1,1,1), DeathColor red (1,0,0) and a curve value of 0.5
                // give (1,0.5,0.5). The value timer/EffectTime runs from 0 toward 1.
                pair._Renderer.material.color = pair.OGColor + 
                    FadeCurve.Evaluate((timer / EffectTime)) * (DeathColor - pair.OGColor);
            }

            timer += Time.deltaTime;
            yield return null;
        }
        // The loop exits before the curve is sampled at 1, so this final pass sets every renderer
        // exactly to DeathColor.
        foreach(RenderData pair in renderers) {
            pair._Renderer.material.color = DeathColor;
        }
    }

    /// <summary>
    /// Counts scaled frame time. With EffectTime 0, DelayedEffects runs in the same frame as
    /// OnDeath.
    /// </summary>
    IEnumerator Delay() {
        float timer = 0.0f;

        while (timer < EffectTime) {
            timer += Time.deltaTime;
            yield return null;
        }

        DelayedEffects();
    }
}
