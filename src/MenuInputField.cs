using UnityEngine.EventSystems;
using TMPro;

// Text field of the menus (shop name), with the menus' selection sound
public class MenuInputField : TMP_InputField
{
    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (interactable && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource) App.Audio.Select();
    }
}
