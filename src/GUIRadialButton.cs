/*
 * Extends the UI button so that keyboard/controller selection and mouse hover behave the same.
 * Both paths show `description` in the shared label, run the optional `onSelect`/`onDeselect`
 * callbacks, fire animator triggers and play audio, but only while the button is interactable. The
 * Add/Set methods return the same instance so a caller can chain them while configuring a freshly
 * created button.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

public class GUIRadialButton : Button, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler
    , IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
{
    public RectTransform rectTransform;
    public Image background;
    public Image graphic;
    public Image outline;
    public TMP_Text number;
    public Animator animator;
    public string description;
    public TMP_Text label;
    public delegate void OnSelectDelegate();
    public delegate void OnDeselectDelegate();
    public OnSelectDelegate onSelect;
    public OnDeselectDelegate onDeselect;
    public bool onEnter = false;
    public UnityEngine.Events.UnityAction action;
    public RadialMenu radialMenu;

    public bool Usable
    {
        get
        {
            return this.interactable;
        }
        set
        {
            this.interactable = value;
        }
    }

    /// <summary>
    /// Runs each frame while this button is the selected object, so controller interact presses get
    /// the same pressed animation and release sound as the mouse.
    /// </summary>
    public void OnUpdateSelected(BaseEventData data)
    {
        if (interactable)
        {
            if (App.Input.Interact_Down())
            {
                animator.SetTrigger("Pressed");
            }
            else if (App.Input.Interact_Up())
            {
                App.Audio.SubmitUp();
            }
        }
    }

    public override void OnSelect(BaseEventData eventData)
    {
        onEnter = true;
        // The label text changes even on a non-interactable button, so disabled entries still show
        // their description. Callbacks, animation and sound are skipped for them.
        if (label)
        {
            label.text = description;
        }
        if (interactable)
        {
            if (onSelect != null)
            {
                onSelect();
            }
            animator.SetTrigger("Highlighted");
            
            App.Audio.Select();
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        onEnter = false;
        if (label)
        {
            label.text = string.Empty;
        }
        if (interactable)
        {
            if (onDeselect != null)
            {
                onDeselect();
            }
            animator.SetTrigger("Normal");
        }
    }

    /// <summary>
    /// Invokes `onClick` directly instead of calling the base method, then returns to the
    /// highlighted state.
    /// </summary>
    public override void OnSubmit(BaseEventData eventData)
    {
        if (interactable)
        {
            onClick.Invoke();
            animator.SetTrigger("Highlighted");
            App.Audio.SubmitUp();
        }
    }

    /// <summary>
    /// The base call keeps the button's own hover tracking, and the lines after it repeat the
    /// `OnSelect` behaviour for the pointer.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        base.OnPointerEnter(eventData);
        onEnter = true;
        if (label)
        {
            label.text = description;
        }
        if (interactable)
        {
            if (onSelect != null)
            {
                onSelect();
            }
            animator.SetTrigger("Highlighted");
            App.Audio.Select();
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        onEnter = false;
        if (label)
        {
            label.text = string.Empty;
        }
        if (interactable)
        {
            if (onDeselect != null)
            {
                onDeselect();
            }
            animator.SetTrigger("Normal");
        }
    }

    /// <summary>
    /// The base is not called here, so press feedback comes only from the animator trigger and the
    /// audio call.
    /// </summary>
    public override void OnPointerDown(PointerEventData eventData)
    {
        if (interactable)
        {
            animator.SetTrigger("Pressed");
            App.Audio.SubmitDown();
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        if (interactable)
        {
            animator.SetTrigger("Highlighted");
            App.Audio.SubmitUp();
        }
    }

    public GUIRadialButton AddSprite(Sprite sprite)
    {
        if (sprite != null)
        {
            graphic.sprite = sprite;
        }

        return this;
    }

    public GUIRadialButton AddNumber(int number)
    {
        this.number.gameObject.SetActive(true);
        // Counts above two digits are capped, so 150 displays as "99".
        this.number.text = Mathf.Min(99, number).ToString();
        return this;
    }

    public GUIRadialButton AddQuality(Shopkeeper.Quality quality)
    {
        outline.enabled = true;
        // Clamps the quality index between 0 and the largest defined enum value before reading the
        // palette, so an out-of-range value uses the nearest end colour.
        outline.color = ColorPalette.Quality[(Shopkeeper.Quality)Mathf.Clamp((int)quality, 0, (int)System.Enum.GetValues(typeof(Shopkeeper.Quality)).Cast<Shopkeeper.Quality>().Max())];
        return this;
    }

    /// <summary>
    /// Drops every listener registered on `onClick` so far and keeps only the stored `action`. Any
    /// other behaviour added to the click is lost.
    /// </summary>
    public GUIRadialButton DontCloseOnClick()
    {
        onClick.RemoveAllListeners();
        onClick.AddListener(action);
        return this;
    }

    public GUIRadialButton SetInactive()
    {
        interactable = false;
        return this;
    }
}
