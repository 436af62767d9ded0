/*
 * Shows a floating stats panel for a weapon and compares it with the viewer's current weapon.
 * PopUp instantiates the panel prefab above this object and finds its labels and indicator images
 * by child name. It appends the weapon's truncated stats to the labels' existing text, colours
 * each indicator against mydata, and turns the panel toward TrueTarget or Target. Target must be
 * set before PopUp, because its distance sets the panel's scale. PopupCanvas holds the live panel
 * until OnPopDown destroys it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponPopup : MonoBehaviour
{

    [SerializeField] public GameObject PopupPrefab;
    public GameObject PopupCanvas;
    public GameObject Target;
    public GameObject TrueTarget;
    private Color NameTextColor;
    private Text NameText;
    private Text DamageText;
    private Text RateOfFireText;
    private Text AccuracyText;
    private Text MeleeDamageText;
    private GameObject DamageI;
    private GameObject RateOfFireI;
    private GameObject AccuracyI;
    private GameObject MeleeDamageI;

    public void PopUp(Weapon wepdata, Weapon mydata)
    {
        // Only one panel exists at a time; later calls do nothing until OnPopDown destroys the
        // current one.
        if (PopupCanvas != null)
        {
            return;
        }
        PopupCanvas = Instantiate(PopupPrefab);
        // Scale grows with viewer distance so the panel keeps a steady apparent size: 5 units away
        // gives 0.005 per axis. The negative x mirrors the panel horizontally.
        PopupCanvas.transform.localScale = new Vector3(-0.001f, 0.001f, 0.001f) *
            Vector3.Distance(Target.transform.position, gameObject.transform.position);
        PopupCanvas.transform.position = gameObject.transform.position + new Vector3(0, 1.2f);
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
        // Appends to each label's existing prefab text, which serves as the caption. The (int)
        // cast truncates, so 14.9 shows as 14.
        DamageText.text = DamageText.text + ((int)wepdata.damage).ToString();
        RateOfFireText.text = RateOfFireText.text + ((int)wepdata.fire_speed).ToString();
        AccuracyText.text = AccuracyText.text + ((int)wepdata.accuracy).ToString();
        MeleeDamageText.text = MeleeDamageText.text + ((int)wepdata.melee_damage).ToString();
        if (mydata != null)
        {
            // Each comparison is strict, so a tie shows red. A higher accuracy number also counts
            // as better here.
            if (wepdata.damage > mydata.damage)
            {
                DamageI.GetComponent<Image>().color = Color.green;
            }
            else
            {
                DamageI.GetComponent<Image>().color = Color.red;
            }
            if (wepdata.fire_speed > mydata.fire_speed)
            {
                RateOfFireI.GetComponent<Image>().color = Color.green;
            }
            else
            {
                RateOfFireI.GetComponent<Image>().color = Color.red;
            }
            if (wepdata.accuracy > mydata.accuracy)
            {
                AccuracyI.GetComponent<Image>().color = Color.green;
            }
            else
            {
                AccuracyI.GetComponent<Image>().color = Color.red;
            }
            if (wepdata.melee_damage > mydata.melee_damage)
            {
                MeleeDamageI.GetComponent<Image>().color = Color.green;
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
            // A set TrueTarget takes precedence over Target, and the panel's LookAt component is
            // given that same object.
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

    public void OnPopDown()
    {
        if (PopupCanvas != null)
        {
            Destroy(PopupCanvas);
        }
    }
}
