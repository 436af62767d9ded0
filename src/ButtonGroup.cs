/*
 * Gathers every NewButton under this object into a list, orders it top to bottom by anchored y,
 * and keeps one of them selected. Selection moves by mouse-over through each button's onSelect
 * event or by left-stick flicks from the assigned controllers, wrapping at both ends, and pressing
 * A fires onClick. Start wires the group's own onSelect, onDeselect and onClick events to sounds,
 * scaling, colouring and invoking the current Button's onClick, so every later selection change
 * passes through Select and Deselect.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ButtonGroup : MonoBehaviour //This is the parent GameObject of a set of 2 or more buttons
{
    //Public fields
    public float SizeModifier = 1.5f;
    public bool ChangesSize = false;

    /// <summary>
    /// Channels are given as 0–255 values divided by 255, so alpha 167/255 is about 0.65.
    /// </summary>
    public Color UnselectedColor = new Color(252/255f, 1f, 193/255f, 167/255f);
    public Color SelectColor = new Color(236/255f, 231/255f, 87/255f, 167/255f);
    public bool ChangesColor = false;

    private AudioSource _AudioSource = null;
    public AudioClip SelectNoise = null;
    public AudioClip ClickNoise = null;

    //Public fields but they don't show up in the inspector
    [System.NonSerialized]
    public List<GameObject> Buttons = new List<GameObject>();
    [System.NonSerialized]
    public List<GamePadWrapper> MyControllers = new List<GamePadWrapper>();
    [System.NonSerialized]
    public int CurrIndex;
    public GameObject CurrButton { get { return Buttons[CurrIndex]; } }

    //Events, referred to as events because they are more than just functions, they are associable classes that allow the addition and removal of multiple functions
    public delegate void SelectionEvent(GameObject obj);
    public event SelectionEvent onSelect;
    public event SelectionEvent onDeselect;
    public event SelectionEvent onClick;


    //MonoBehaviour Methods
    void Awake()
    {
        // Buttons are collected in hierarchy order here; Start sorts them by height before the
        // first selection.
        RecursiveButtonSearch(gameObject);

        for (int x = 0; x < Buttons.Count; x++)
        {
            // Mouse-over on any button routes through ButtonMouseOverReaction, so it updates
            // CurrIndex the same way stick input does.
            Buttons[x].GetComponent<NewButton>().onSelect += ButtonMouseOverReaction;
        }
    }

    void Start()
    {
        _AudioSource = GetComponent<AudioSource>();

        // Registered first, so the button's own click runs before the click sound handler.
        onClick += delegate(GameObject obj)
        {
            Buttons[CurrIndex].GetComponent<Button>().onClick.Invoke();
        };

        if (ClickNoise != null)
        {
            onClick += delegate(GameObject obj)
            {
                _AudioSource.PlayOneShot(ClickNoise);
            };
        }
        if (SelectNoise != null)
        {
            onSelect += delegate(GameObject obj)
            {
                _AudioSource.PlayOneShot(SelectNoise);
            };
        }

        if (ChangesSize)
        {
            onSelect += delegate(GameObject obj)
            {
                // The grow and shrink use the same factor so that the scale returns to where it was.
                obj.transform.localScale *= SizeModifier;
            };
            onDeselect += delegate(GameObject obj)
            {
                obj.transform.localScale /= SizeModifier;
            };
        }

        if (ChangesColor)
        {
            onSelect += delegate(GameObject obj)
            {
                obj.GetComponent<Image>().color = SelectColor;
            };
            onDeselect += delegate(GameObject obj)
            {
                obj.GetComponent<Image>().color = UnselectedColor;
            };
        }

        // Sorting before Select(0) makes index 0 the topmost button.
        Buttons.Sort(new YSort());
        Select(0);
    }

    void Update()
    {
        foreach (GamePadWrapper controller in MyControllers)
        {
            if (controller == null)
                continue;

            if (controller.Sticks.LeftStickFlick == FlickState.FlickedDown)
            {
                Deselect(CurrIndex);
                // Flicking down moves to the next lower button and wraps: with 3 buttons, index 2
                // goes to 0.
                CurrIndex = (CurrIndex + 1) % Buttons.Count;
                Select(CurrIndex);
            }
            else if (controller.Sticks.LeftStickFlick == FlickState.FlickedUp)
            {
                Deselect(CurrIndex);
                // Flicking up steps back one; from 0 it wraps to the last index.
                CurrIndex = CurrIndex - 1;
                if (CurrIndex == -1)
                    CurrIndex = Buttons.Count - 1;
                Select(CurrIndex);
            }

            // Each controller pressing A in the same frame triggers its own click.
            if (controller.Buttons.A == ButtonStateWrapper.Pressed)
            {
                onClick(Buttons[CurrIndex]);
            }
        }
    }


    //Custom methods

    private void ButtonMouseOverReaction(GameObject obj)
    {
        // Finds the hovered button's position in the sorted list so stick and mouse selection
        // share one index.
        int index = Buttons.IndexOf(obj);

        Deselect(CurrIndex);
        CurrIndex = index;
        Select(CurrIndex);
    }

    private void Select(int index)
    {
        // An out-of-range index logs the group and its buttons instead of throwing, and nothing is
        // selected; an empty group reaches this from Select(0).
        if (Buttons.Count <= index)
        {
            Debug.Log("Would error on " + gameObject);
            foreach(GameObject obj in Buttons)
            {
                Debug.Log(obj);
            }
            return;
        }

        Buttons[index].GetComponent<NewButton>().Select();

        if (onSelect != null)
        {
            onSelect(Buttons[index]);
        }
    }

    /// <summary>
    /// Undoes the select effects through the onDeselect handlers (scale, colour); the NewButton
    /// itself is not called here.
    /// </summary>
    private void Deselect(int index)
    {
        if (onDeselect != null)
        {
            onDeselect(Buttons[index]);
        }
    }

    /// <summary>
    /// Depth-first walk, so a parent's button is added before its children's.
    /// </summary>
    private void RecursiveButtonSearch(GameObject obj)
    {
        NewButton button = obj.GetComponent<NewButton>();
        if (button != null)
        {
            Buttons.Add(button.gameObject);
        }

        foreach (Transform tr in obj.transform)
        {
            RecursiveButtonSearch(tr.gameObject);
        }
    }

    /// <summary>
    /// Appends this group's controllers to the caller's list without clearing what is already
    /// there.
    /// </summary>
    public void AddControllersTo(ref List<GamePadWrapper> list)
    {
        foreach (GamePadWrapper controller in MyControllers)
        {
            list.Add(controller);
        }
    }

    public class YSort : IComparer<GameObject>
    {
        /// <summary>
        /// Reads each entry's RectTransform, so every button in the list needs one.
        /// </summary>
        int IComparer<GameObject>.Compare(GameObject x, GameObject y)
        {
            // Higher anchored y sorts first; buttons at the same height compare equal.
            if (x.GetComponent<RectTransform>().anchoredPosition.y > y.GetComponent<RectTransform>().anchoredPosition.y)
                return -1;
            if (x.GetComponent<RectTransform>().anchoredPosition.y < y.GetComponent<RectTransform>().anchoredPosition.y)
                return 1;
            return 0;
        }
    }
}
