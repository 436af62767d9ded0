/*
 * A UI button that passes selection, pointer hover and explicit clicks to listeners through
 * ButtonGroup.SelectionEvent events, each given this GameObject. Overrides that only call the base
 * method leave the standard Button behaviour as it is.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NewButton : UnityEngine.UI.Button, 
UnityEngine.EventSystems.IPointerClickHandler,
UnityEngine.EventSystems.IEventSystemHandler,
IPointerEnterHandler, IPointerExitHandler, 
IDeselectHandler, ISelectHandler {


    public bool isSelected;

    /// <summary>
    /// Keyboard or controller selection and pointer entry both raise onSelect. Deselection and
    /// pointer exit both raise onDeselect.
    /// </summary>
    public event ButtonGroup.SelectionEvent onSelect;
    public event ButtonGroup.SelectionEvent onDeselect;
    public event ButtonGroup.SelectionEvent onClick;

    
    //Selection
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        if (onSelect != null)
        {
            onSelect(gameObject);
        }
        
        // isSelected follows only OnSelect and OnDeselect, not hover.
        isSelected = true;
    }

    //Deselect
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        // The Wwise move sound plays on every deselect, before listeners run.
        PlayMoveSound();
        if (onDeselect != null)
        {
            onDeselect(gameObject);
        }
        isSelected = false;
    }
    /// <summary>
    /// onClick is raised only when this method is called. OnPointerClick below doesn't call it.
    /// </summary>
    public void OnMouseClick()
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
    }

	public override void OnPointerEnter(PointerEventData eventData)
	{
		base.OnPointerEnter(eventData);
		// Hovering notifies listeners as a selection but leaves isSelected as it is.
		if (onSelect != null)
		{
			onSelect(gameObject); 
		}

	}

	public override void OnPointerExit(PointerEventData eventData)
	{
		base.OnPointerExit(eventData);

		if (onDeselect != null)
		{
			onDeselect(gameObject);
		}
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
	}

    void PlayMoveSound()
    {
        AkSoundEngine.PostEvent("manuMove", gameObject);
    }
}
