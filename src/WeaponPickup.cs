using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class PickupPackage
{
    public GameObject Pickup;
    public string MessageText;

    public PickupPackage()
    {
        Pickup = null;
        MessageText = null;
    }

    public PickupPackage(GameObject pickup, string text)
    {
        Pickup = pickup;
        MessageText = text;
    }
}

/// <summary>
/// Holds the floating stat popup and the state of held and dropped weapons. The object needs a
/// WeaponAttuner carrying wepdata.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class WeaponPickup : MonoBehaviour
{

    [SerializeField] public bool Concealable;
    [SerializeField] public GameObject Pickup;
    // Allows the object to be picked up by bumping into it.
    //  This can result in two handed enemies.
    // Set to false, so the player HAS to look at it to pick it up
    [SerializeField] public bool PickupOnTouch;
    [SerializeField] public PickupType PickupType;
    [SerializeField] public int Value = 0;
    [SerializeField] public GameObject Owner;
    public GameObject Target;
    public GameObject TrueTarget;
    [SerializeField] public Sprite Picture;
    public GameObject Source;
    [SerializeField] public GameObject PopupPrefab;
    [SerializeField] public string MessageText = "Pickup";
    public GameObject PopupCanvas;
    public GameObject SoulLight;
    public Color NameTextColor;
    [SerializeField] public bool Held = false;
    private Text NameText;
    private Text DamageText;
    private Text RateOfFireText;
    private Text AccuracyText;
    private Text MeleeDamageText;
    private GameObject DamageI;
    private GameObject RateOfFireI;
    private GameObject AccuracyI;
    private GameObject MeleeDamageI;

    public void PopUp(Weapon wepdata, Weapon mydata = null)
    {
        if (PopupCanvas != null)
        {
            // Only one popup exists at a time. PopDown must run before the popup can show new
            // data.
            return;
        }
        PopupCanvas = Instantiate(PopupPrefab);
        // Scales with distance so the text keeps a steady size on screen. The negative x mirrors
        // the canvas, since LookAt points its front away from the viewer.
        PopupCanvas.transform.localScale = new Vector3(-0.001f, 0.001f, 0.001f) *
            Vector3.Distance(Target.transform.position, gameObject.transform.position);
        PopupCanvas.transform.position = gameObject.transform.position + new Vector3(0, 0.6f);
        NameText = PopupCanvas.transform.FindChild("Text").GetComponent<Text>();
        DamageText = PopupCanvas.transform.FindChild("Damage").GetComponent<Text>();
        RateOfFireText = PopupCanvas.transform.FindChild("RateOfFire").GetComponent<Text>();
        AccuracyText = PopupCanvas.transform.FindChild("Accuracy").GetComponent<Text>();
        MeleeDamageText = PopupCanvas.transform.FindChild("MeleeDam").GetComponent<Text>();
        // Note indicatos represent whether the weapon represent it's properties
        //  better or worse than your current weapon.
        DamageI = PopupCanvas.transform.FindChild("DamageI").gameObject;
        RateOfFireI = PopupCanvas.transform.FindChild("RateOfFireI").gameObject;
        AccuracyI = PopupCanvas.transform.FindChild("AccuracyI").gameObject;
        MeleeDamageI = PopupCanvas.transform.FindChild("MeleeDamageI").gameObject;
        NameText.text = wepdata.name;
        NameText.color = NameTextColor;
        // Doesn't display calculated damage over time.
        DamageText.text = DamageText.text + ((int)wepdata.damage).ToString() + " (x" + wepdata.shots.ToString() + ")";
        RateOfFireText.text = RateOfFireText.text + wepdata.fire_speed;
        // The cast binds before the multiply, so accuracy 2.5 shows 99 - 2*3 = 93.
        AccuracyText.text = AccuracyText.text + (99-(int)wepdata.accuracy*3);
        MeleeDamageText.text = MeleeDamageText.text + ((int)wepdata.melee_damage).ToString();
        if (mydata != null)
        {
            // Compares total damage per trigger pull, which is damage times shots.
            if (wepdata.damage*wepdata.shots > mydata.damage*mydata.shots)
            {
                DamageI.GetComponent<Image>().color = Color.green;
            }
            else if (wepdata.damage * wepdata.shots == mydata.damage * mydata.shots)
            {
                DamageI.GetComponent<Image>().color = Color.yellow;
            }
            else
            {
                DamageI.GetComponent<Image>().color = Color.red;
            }
            if (wepdata.fire_speed > mydata.fire_speed)
            {
                RateOfFireI.GetComponent<Image>().color = Color.green;
            }
            else if (wepdata.fire_speed == mydata.fire_speed)
            {
                RateOfFireI.GetComponent<Image>().color = Color.yellow;
            }
            else
            {
                RateOfFireI.GetComponent<Image>().color = Color.red;
            }
            // Reversed from the other stats, because a smaller accuracy value means tighter
            // spread.
            if (wepdata.accuracy < mydata.accuracy)
            {
                AccuracyI.GetComponent<Image>().color = Color.green;
            }
            else if (wepdata.accuracy == mydata.accuracy)
            {
                AccuracyI.GetComponent<Image>().color = Color.yellow;
            }
            else
            {
                AccuracyI.GetComponent<Image>().color = Color.red;
            }
            if (wepdata.melee_damage > mydata.melee_damage)
            {
                MeleeDamageI.GetComponent<Image>().color = Color.green;
            }
            else if (wepdata.melee_damage == mydata.melee_damage)
            {
                MeleeDamageI.GetComponent<Image>().color = Color.yellow;
            }
            else
            {
                MeleeDamageI.GetComponent<Image>().color = Color.red;
            }
        }
        // Trying to fake out looking at the player target .
        // Basically, moves it to centered on the player instead of on the lower left of the screen.
        if (TrueTarget != null)
        {
            PopupCanvas.transform.LookAt(TrueTarget.transform);
            PopupCanvas.GetComponent<LookAt>().Target = TrueTarget;
        }
        else
        {
            PopupCanvas.transform.LookAt(Target.transform);
            PopupCanvas.GetComponent<LookAt>().Target = Target;
        }
        PopupCanvas.SetActive(true);
    }

    // The colored light on the pickup.
    void Start()
    {
        SoulLight = transform.FindChild("SoulLight").gameObject;
        // The light color is taken from NameTextColor, so the name and light match.
        GetComponent<WeaponPickup>().SoulLight.GetComponent<MeshRenderer>().material.color = GetComponent<WeaponPickup>().NameTextColor;
        if (Pickup == null)
        {
            // When no separate pickup is set, the object itself is what gets picked up.
            Pickup = this.gameObject;
        }
    }

    void OnLookedAtProxy(GameObject col)
    {
        if (Held)
        {

        }
        else
        {
            PickupPackage pickupMessage = new PickupPackage(gameObject, gameObject.name);
            //  Send Enter message as a package of valuables including itself.
            col.SendMessage("OnPickupEnter", pickupMessage, SendMessageOptions.DontRequireReceiver);

            // Only display the popup to players
            if (col.GetComponent<PlayerController>() != null)
            {
                // With touch pickup, looking at the weapon takes it at once and skips the popup.
                if (PickupOnTouch)
                {
                    col.GetComponent<PicksUp>().PickUp(pickupMessage);
                }
                else
                {
                    Target = col;
                    // The player must have PlayerController, Inventory and, for touch pickup,
                    // PicksUp components.
                    TrueTarget = col.GetComponent<PlayerController>().MyHudCamera;
                    // If this object is a weapon.
                    if (col.GetComponent<Inventory>().Primary != null)
                    {
                        PopUp(GetComponent<WeaponAttuner>().wepdata, col.GetComponent<Inventory>().Primary.GetComponent<WeaponAttuner>().wepdata);
                    }
                    else
                    {
                        PopUp(GetComponent<WeaponAttuner>().wepdata);
                    }
                }
            }
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (Held)
        {

        }
        else
        {
            PickupPackage pickupMessage = new PickupPackage(gameObject, gameObject.name);
            //  Send Enter message as a package of valuables including itself.
            col.gameObject.SendMessage("OnPickupEnter", pickupMessage, SendMessageOptions.DontRequireReceiver);

            // If the object that touched this is a player with a weapon, and this pickup is allowed to bump characters.
            if (col.gameObject.GetComponent<PlayerController>() != null && col.GetComponent<Inventory>().Primary != null && PickupOnTouch)
            {
                // Allow so the other object to pick it up.
                col.gameObject.GetComponent<PicksUp>().PickUp(pickupMessage);
                // This object is destroyed right after PickUp, so PickUp must not keep the
                // instance.
                Destroy(gameObject);
            }
        }
    }

    // Called when an object is not being actively looked at.
    void OnGazeAvertedProxy(GameObject col)
    {
        if (Held)
        {

        }
        else
        {
            col.SendMessage("OnPickupExit", SendMessageOptions.DontRequireReceiver);

            // Only display the popup to players.
            if (col.GetComponent<PlayerController>() != null)
            {
                PopDown();
            }
        }
    }

    // When someone is starting to pick it up. 
    void OnPickingUp()
    {
        if (Source != null)
        {
            // Notify the container that you picked it up, if it was a container.
            Source.SendMessage("OnChildTouched", SendMessageOptions.DontRequireReceiver);
            Source = null;
        }
        if (SoulLight)
        {
            SoulLight.GetComponent<MeshRenderer>().enabled = false;
        }
        // Turn off the scanner and picker-upper colliders for other guns.
        transform.FindChild("GunScanner").GetComponent<Collider>().isTrigger = true;
        // turns off gravity and collision for other guns.
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        rb.useGravity = false;
        // Kinematic, so the holder's transform moves it instead of physics.
        rb.isKinematic = true;
        Held = true;
        ColliderDeactivate(true);
        PopDown();
    }

    // When an object has been dropped.
    void OnDropped()
    {
        // SoulLight is found in Start, so this runs only after Start.
        SoulLight.GetComponent<MeshRenderer>().enabled = true;
        // Turn off the scanner and picker-upper colliders for other guns.
        transform.FindChild("GunScanner").GetComponent<Collider>().isTrigger = false;
        // turns off gravity and collision for other guns.
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        rb.useGravity = true;
        rb.isKinematic = false;
        Held = false;
        ColliderDeactivate(false);
    }
    
    public void PopDown()
    {
        if (PopupCanvas != null)
        {
            Destroy(PopupCanvas);
        }
    }

    private void ColliderDeactivate(bool deactivate)
    {
        foreach (Transform child in transform)
        {
            var childCollider = child.GetComponent<Collider>();
            if (childCollider == null)
            {
            }
            else if (child.GetComponent<MuzzleLogic>() == null)
            {
                childCollider.enabled = !deactivate;
            }
        }
        gameObject.GetComponent<Collider>().enabled = !deactivate;
    }
}
