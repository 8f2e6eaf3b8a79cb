/*
 * Manages a menu's three prompt buttons: alternate, cancel and accept. Alternate, Cancel and
 * Accept each add a click listener, set the label, and show both the button and the bar. The text
 * setters prefix a gamepad glyph when input comes from a device binding. SwitchBinding reapplies
 * the labels when the last input type changes, and SwitchDevice re-evaluates visibility when the
 * active device changes. Handlers are subscribed in OnEnable and removed in OnDisable and
 * OnDestroy.
 */
using UnityEngine;
using UnityEngine.Events;
using Shopkeeper;
using InControl;

public class MenuPrompts : MonoBehaviour
{
    bool _enabled;
    /// <summary>
    /// Activating or deactivating the GameObject also runs OnEnable or OnDisable, so the input
    /// subscriptions follow this flag.
    /// </summary>
    public bool Enabled
    {
        get => _enabled;
        set
        {
            _enabled = value;
            gameObject.SetActive(value);
        }
    }
    public GUIButton alternate;
    /// <summary>
    /// Assigning this public field directly skips the label refresh done by the property; the same
    /// holds for the other two backing fields.
    /// </summary>
    public string _alternateText;
    public string alternateText
    {
        get => _alternateText;
        set
        {
            _alternateText = value;
            // With a gamepad active, "Sell" becomes the xbox_x glyph, a space, then "Sell".
            alternate.label.text = App.Input.InputType() == BindingSourceType.DeviceBindingSource ? InlineGraphic.xbox_x + " " + value : value;
        }
    }
    public GUIButton cancel;
    public string _cancelString;
    public string cancelString
    {
        get => _cancelString;
        set
        {
            _cancelString = value;
            cancel.label.text = App.Input.InputType() == BindingSourceType.DeviceBindingSource ? InlineGraphic.xbox_b + " " + value : value;
        }
    }
    public GUIButton accept;
    public string _acceptString;
    public string acceptString
    {
        get => _acceptString;
        set
        {
            _acceptString = value;
            accept.label.text = App.Input.InputType() == BindingSourceType.DeviceBindingSource ? InlineGraphic.xbox_a + " " + value : value;
        }
    }

    public GUIButton Alternate(string text, UnityAction action)
    {
        // Listeners accumulate: each call adds the action without removing earlier ones.
        alternate.onClick.AddListener(action);
        alternateText = text;
        alternate.gameObject.SetActive(true);
        
        gameObject.SetActive(true);

        return alternate;
    }

    public GUIButton Cancel(string text, UnityAction action)
    {
        cancel.onClick.AddListener(action);
        cancelString = text;
        cancel.gameObject.SetActive(true);
        
        gameObject.SetActive(true);

        return cancel;
    }

    public GUIButton Accept(string text, UnityAction action)
    {
        accept.onClick.AddListener(action);
        acceptString = text;
        accept.gameObject.SetActive(true);

        gameObject.SetActive(true);

        return accept;
    }
    
    void OnEnable()
    {
        InputManager.OnActiveDeviceChanged += SwitchDevice;
        // Fires SwitchBinding whenever the player's last input type changes.
        App.Input.GetPlayerAction().OnLastInputTypeChanged += SwitchBinding;   
    }
    void OnDisable()
    {
        InputManager.OnActiveDeviceChanged -= SwitchDevice;
        App.Input.GetPlayerAction().OnLastInputTypeChanged -= SwitchBinding;
    }
    void OnDestroy()
    {
        // Removing a handler that is not subscribed does nothing, so repeating the removals after
        // OnDisable has no effect.
        InputManager.OnActiveDeviceChanged -= SwitchDevice;
        App.Input.GetPlayerAction().OnLastInputTypeChanged -= SwitchBinding;
    }

    public void SwitchDevice(InputDevice device)
    {
        if (alternate != null)
        {
            // Empty text hides the button. A null text is not equal to string.Empty, so it leaves
            // the button shown.
            alternate.gameObject.SetActive(alternateText != string.Empty);
        }
        if (cancel != null)
        {
            cancel.gameObject.SetActive(cancelString != string.Empty);
        }
        if (accept != null)
        {
            accept.gameObject.SetActive(acceptString != string.Empty);
        }

        // Cycling the object off and on runs OnDisable and OnEnable, which resubscribes the
        // handlers. The bar ends up active whatever its previous state.
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    public void SwitchBinding(BindingSourceType binding)
    {
        switch (binding)
        {
            // Keyboard, mouse and no binding show plain text and leave button visibility
            // unchanged.
            case BindingSourceType.None:
            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
                if (alternate != null)
                {
                    alternate.label.text = alternateText;
                }
                if (cancel != null)
                {
                    cancel.label.text = cancelString;
                }
                if (accept != null)
                {
                    accept.label.text = acceptString;
                }
                break;
            // Device input also hides buttons with empty text and prefixes the matching glyph.
            case BindingSourceType.DeviceBindingSource:
                if (alternate != null)
                {
                    alternate.gameObject.SetActive(alternateText != string.Empty);
                    alternate.label.text = InlineGraphic.xbox_x + " " + alternateText;
                }
                if (cancel != null)
                {
                    cancel.gameObject.SetActive(cancelString != string.Empty);
                    cancel.label.text = InlineGraphic.xbox_b + " " + cancelString;
                }
                if (accept != null)
                {
                    accept.gameObject.SetActive(acceptString != string.Empty);
                    accept.label.text = InlineGraphic.xbox_a + " " + acceptString;
                }
                break;
        }

        // This issue happens when the game attempts to run if the game is quit before scene change
        if (this == null || this.gameObject == null)
        {
            Debug.LogWarning("MenuPrompts or GameObject is null");
            return;
        }

        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
