/*
 * Button subclass that adds UnityEvent hooks and UI sounds. Keyboard or controller selection and
 * pointer hover both fire onSelect and play the select sound. Deselection and pointer exit both
 * fire onDeselect. Presses play the submit-down and submit-up sounds, and only while the button is
 * interactable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;

public class GUIButton : Button, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public TMP_Text label;
    public Event onUpdate;
    public Event onSelect;
    public Event onDeselect;
    public Event onMouseDown;
    public bool selectOverride;

    [Serializable]
    public class Event : UnityEvent { }

    /// <summary>
    /// The event system calls this on every frame the button stays selected, so onUpdate runs
    /// repeatedly and not once.
    /// </summary>
    public void OnUpdateSelected(BaseEventData eventData)
    {
        if(onUpdate != null) onUpdate.Invoke();
    }
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if(onSelect != null) onSelect.Invoke();
        if(interactable) App.Audio.Select();
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null) onDeselect.Invoke();
    }
    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        if(interactable) App.Audio.SubmitUp();
    }
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if(onSelect != null) onSelect.Invoke();
        if(interactable) App.Audio.Select();
    }
    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onDeselect != null) onDeselect.Invoke();
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        // selectOverride lets a non-interactable button still fire onMouseDown and play the down
        // sound. The matching up sound in OnPointerUp still requires interactable.
        if (interactable || selectOverride)
        {
            if(onMouseDown != null) onMouseDown.Invoke();
            App.Audio.SubmitDown();
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);

        if (interactable) App.Audio.SubmitUp();
    }
}
