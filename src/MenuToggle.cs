/*
 * Toggle that raises onSelect and onDeselect and plays UI sounds, each after the base handling.
 * The delegates run whether or not the toggle is interactable, but the sounds play only when it
 * is. Select and submit sounds are limited to device input. Hover, press and release play their
 * sounds for pointer input.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class MenuToggle : Toggle, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler
{
    public TMP_Text label;

    public delegate void OnSelectDelegate();
    /// <summary>
    /// Called on every selection, even when the toggle is not interactable.
    /// </summary>
    public OnSelectDelegate onSelect;

    public delegate void OnDeselectDelegate();
    public OnDeselectDelegate onDeselect;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null)
        {
            onSelect();
        }
        if (interactable && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            App.Audio.Select();
        }
    }
    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null)
        {
            onDeselect();
        }
    }


    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        // Limited to device input; pointer clicks get their sounds from OnPointerDown and
        // OnPointerUp.
        if(interactable && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            App.Audio.SubmitUp();
        }
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if(interactable)
        {
            App.Audio.Select();
        }
    }
    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if(interactable)
        {
            App.Audio.SubmitDown();
        }
    }
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if(interactable)
        {
            App.Audio.SubmitUp();
        }
    }
}
