/*
 * Slider that plays UI sounds after the base event handling, and only while interactable. OnSelect
 * plays the select sound only for device input; pointer hover plays it through OnPointerEnter.
 * Pressing and releasing play the down and up submit sounds, and OnMove plays the up sound too.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class MenuSlider : Slider, ISelectHandler, IPointerEnterHandler, IPointerDownHandler, IPointerUpHandler, IMoveHandler
{
    public TMP_Text label;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if(interactable && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            App.Audio.Select();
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
    public override void OnMove(AxisEventData eventData)
    {
        base.OnMove(eventData);
        if(interactable)
        {
            App.Audio.SubmitUp();
        }
    }
}
