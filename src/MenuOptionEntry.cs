/*
 * Extends the UI Button with optional labels and an icon, plus hooks for selection, deselection
 * and each frame while selected. Keyboard or controller selection and mouse hover both call
 * onSelect, and leaving either one calls onDeselect, so owners react the same way to both. Sounds
 * play only for interactable entries.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Shopkeeper;

// A row (or tile) of a menu list, also used as the buttons of the title and pause menus
public class MenuOptionEntry : Button, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public delegate void EntryDelegate();
    /// <summary>
    /// Each hook may be left null; every call site checks before invoking it.
    /// </summary>
    public EntryDelegate onSelect;
    public EntryDelegate onDeselect;
    public EntryDelegate onUpdate;

    // Selectable (and coloured when selected) although not interactable, e.g. locked entries
    public bool selectOverride;

    public TMP_Text label;
    public TMP_Text quantityLabel;
    public TMP_Text costLabel;
    public TMP_Text stockLabel;
    public TMP_Text basePriceLabel;
    public TMP_Text changeLabel;
    public TMP_Text newLabel;
    public Image icon;
    public RawImage iconRaw;
    public Image[] background;
    public Sprite squareBackground;
    public Image outline;
    public GUIButton addButton;
    public Button removeButton;

    /// <summary>
    /// Set-only property: besides interactable, it greys only the label and quantity texts, and the
    /// other labels keep their colour.
    /// </summary>
    public bool Interactable
    {
        set
        {
            interactable = value;
            label.color = value ? Color.white : Color.gray;
            quantityLabel.color = value ? Color.white : Color.gray;
        }
    }

    public void SetCost(int cost)
    {
        // Writes into quantityLabel, replacing any quantity: a cost of 25 shows "25" followed by
        // the coin graphic.
        quantityLabel.text = cost.ToString() + InlineGraphic.coin;
    }

    public void SetIcon(Sprite sprite)
    {
        icon.sprite = sprite;
        icon.enabled = true;
        // Enables the image and activates its object, so the icon shows even if either one was
        // switched off.
        icon.gameObject.SetActive(true);
    }

    public void SetLabel(string text)
    {
        label.text = Translator.Translate(text);
    }

    public void SetLabel(string text, int quantity)
    {
        SetLabel(text);
        quantityLabel.text = quantity.ToString();
    }

    public void OnUpdateSelected(BaseEventData eventData)
    {
        // The EventSystem sends this to the selected object on each frame, so onUpdate runs every
        // frame while the entry stays selected.
        if (onUpdate != null) onUpdate();
    }

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
        if (onSelect != null) onSelect();
        // The navigation select sound plays only while the current input is a device binding, that
        // is, a controller.
        if (interactable && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource) App.Audio.Select();
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
        if (onDeselect != null) onDeselect();
    }

    public override void OnSubmit(BaseEventData eventData)
    {
        base.OnSubmit(eventData);
        // A submit from keyboard or controller plays only the release sound; a mouse press plays
        // SubmitDown and its release plays SubmitUp.
        if (interactable) App.Audio.SubmitUp();
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        if (onSelect != null) onSelect();
        // Hover plays the select sound for any input type.
        if (interactable) App.Audio.Select();
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        if (onDeselect != null) onDeselect();
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (interactable) App.Audio.SubmitDown();
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (interactable) App.Audio.SubmitUp();
    }
}
