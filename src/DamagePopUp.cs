/*
 * Spawns a floating damage number when an OnDamagePopup message arrives. The number is coloured by
 * crit or damage type, turned to face a target, and thrown sideways and upward by a random
 * impulse.
 */
using System;
using UnityEngine;

public class DamagePopUp : MonoBehaviour
{
    [SerializeField]
    public GameObject PopupPrefab;

    public GameObject PopupCanvas;

    private UnityEngine.UI.Text PopupText;
    private Color PopupTextColor;

    public GameObject Target;

    public GameObject TrueTarget;

    private void OnDamagePopup(DamageInfo info)
    {
        // The damager is stored so the popup faces it unless TrueTarget is set.
        Target = info.Damager;
        PopupCanvas = GameObject.Instantiate(PopupPrefab);
        // The negative X scale mirrors the canvas horizontally, and all three axes are shrunk to
        // 1%.
        PopupCanvas.transform.localScale = new Vector3(-0.01f, 0.01f, 0.01f);
        PopupCanvas.transform.position = transform.position + new Vector3(0f, 1.2f);
        PopupText = PopupCanvas.transform.FindChild("Text").GetComponent<UnityEngine.UI.Text>();
        // The cast truncates the value, so 12.9 damage shows 12.
        PopupText.text = ((int)info.Damage).ToString();

        // Crits override the type colour with yellow and enlarge the text by half.
        if(info.Crit)
        {
            PopupText.color = new Color(1f, 1f, 0f);
            PopupText.transform.localScale *= 1.5f;
        }
        else
        {
            // Fire and Linger share one colour and Lightning and Arc another, while Physical uses
            // the same magenta as any unlisted type.
            switch (info.Type)
            {
                case damage_type.Fire:
                    PopupText.color = new Color(1f, .8f, .5f);
                    break;
                case damage_type.Linger:
                    PopupText.color = new Color(1f, .8f, .5f);
                    break;
                case damage_type.Lightning:
                    PopupText.color = new Color(1f, 1f, 0.75f);
                    break;
                case damage_type.Arc:
                    PopupText.color = new Color(1f, 1f, 0.75f);
                    break;
                case damage_type.Ice:
                    PopupText.color = new Color(0f, 1f, 1f);
                    break;
                case damage_type.Physical:
                    PopupText.color = new Color(1f, 0.5f, 1f);
                    break;
                default:
                    PopupText.color = new Color(1f, 0.5f, 1f);
                    break;
            }
        }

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
        // The vertical roll is offset by 5 and the sideways roll by 3, and the sideways sign flips
        // when DieRoll(2) returns 1, which scatters popups to both sides.
        int RollY = WeaponGenerator.DieRoll(5) + 5;
        int RollX = WeaponGenerator.DieRoll(3) + 3;
        if (WeaponGenerator.DieRoll(2) == 1)
        {
            RollX *= -1;
        }
        // The impulse needs a Rigidbody on the popup prefab.
        PopupCanvas.GetComponent<Rigidbody>().AddForce(RollX, RollY, 0f, ForceMode.Impulse);
    }
}
