/*
 * Modal confirmation dialog built on GUIBase. Start records the currently selected UI object.
 * Accept or Choice then wire the prompt buttons with handlers that run the caller's callback,
 * restore that selection and close the dialog. With a controller (device binding), Update turns
 * interact and cancel releases into clicks on the prompt buttons. On destroy the dialog calls
 * SwitchViewMode(false) on the player and clears GameUI.confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using InControl;
using TMPro;

public class GUIConfirmation : GUIBase
{
    public TMP_Text description;
    public MenuPrompts prompts;
    /// <summary>
    /// Starts false. Update takes its else branch on any call that doesn't accept, which sets it
    /// true. So the first Update, the one Start makes, can never click accept, even if interact is
    /// released that frame.
    /// </summary>
    bool interactUp;
    /// <summary>
    /// Selection restored by every button handler. It comes from the game UI's event system when
    /// that is valid, otherwise from the main menu's.
    /// </summary>
    GameObject previouslySelected;
    public bool ignoreInput;

    void Start()
    {
        if (GameManager.gameUIIsValid)
        {
            previouslySelected = GameManager.GameUI.eventSystem.currentSelectedGameObject;
            // Selection is cleared only in the game UI. On the main-menu path the current
            // selection stays in place.
            GameManager.GameUI.eventSystem.SetSelectedGameObject(null);
        }
        else
        {
            previouslySelected = App.MainMenu.eventSystem.currentSelectedGameObject;
        }
        // If Accept or Choice has not already activated the accept button by Start, a translated
        // "okay" accept with no callback is added, so the dialog has an accept button either way.
        if (!prompts.accept.gameObject.activeSelf) Accept(Translator.Translate("okay"));
        
        // Runs the input check once in the same frame. With interactUp still false, this call only
        // arms it.
        Update();
    }
    void OnDestroy()
    {
        if (GameManager.playerIsValid) GameManager.Player.SwitchViewMode(false);
        if (GameManager.gameUIIsValid) GameManager.GameUI.confirmation = null;
    }
    public void Update()
    {
        // ignoreInput turns off only these controller shortcuts. The prompt buttons' own onClick
        // listeners are left in place.
        if (ignoreInput) return;

        if (App.Input.InputType() == BindingSourceType.DeviceBindingSource)
        {
            if (App.Input.Interact_Up() && interactUp)
            {
                // The checks on prompts.accept and prompts.cancel use Unity object truthiness, so
                // unassigned or destroyed buttons are skipped.
                if (prompts.accept) prompts.accept.onClick.Invoke();
            }
            else interactUp = true;

            if (App.Input.Cancel_Up() && prompts.cancel) prompts.cancel.onClick.Invoke();
        }
    }
    public void Accept(string buttonText, UnityEngine.Events.UnityAction acceptCallback = null)
    {
        // Unlike the Choice handlers, this one also clears the Interact action's input state and
        // closes with immediate set to true.
        UnityAction onClick = delegate
        {
            if(acceptCallback != null) acceptCallback();
            if (GameManager.gameUIIsValid)
            {
                GameManager.GameUI.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            else
            {
                App.MainMenu.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            App.Input.GetPlayerAction().Interact.ClearInputState();
            Close(true);
        };
        prompts.acceptString = buttonText;
        // AddListener appends, so calling Accept twice leaves two handlers, and both run on one
        // click.
        prompts.accept.onClick.AddListener(onClick);
        prompts.accept.gameObject.SetActive(true);
        if (GameManager.gameUIIsValid && GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
    }
    /// <summary>
    /// Defaults are translated only when they equal "okay" and "no"; any other text is shown as
    /// given. In this overload, cancel just restores the selection and closes, with no callback.
    /// </summary>
    public void Choice(UnityAction acceptCallback, string acceptText = "okay", string cancelText = "no")
    {
        if (acceptText == "okay") acceptText = Translator.Translate(acceptText);
        if (cancelText == "no") cancelText = Translator.Translate(cancelText);

        UnityAction onClickAccept = delegate
        {
            if (acceptCallback != null) acceptCallback();
            if (GameManager.gameUIIsValid)
            {
                GameManager.GameUI.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            else
            {
                App.MainMenu.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            Close();
        };
        UnityAction onClickCancel = delegate
        {
            if (GameManager.gameUIIsValid)
            {
                GameManager.GameUI.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            else
            {
                App.MainMenu.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            Close();
        };
        prompts.cancelString = cancelText;
        prompts.cancel.onClick.AddListener(onClickCancel);
        prompts.cancel.gameObject.SetActive(true);

        prompts.acceptString = acceptText;
        prompts.accept.onClick.AddListener(onClickAccept);
        prompts.accept.gameObject.SetActive(true);
        if (GameManager.gameUIIsValid && GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
    }
    /// <summary>
    /// Same as the other overload, except cancel first runs cancelCallback. A null callback on
    /// either side is skipped.
    /// </summary>
    public void Choice(UnityAction acceptCallback, UnityAction cancelCallback, string acceptText = "okay", string cancelText = "no")
    {
        if (acceptText == "okay") acceptText = Translator.Translate(acceptText);
        if (cancelText == "no") cancelText = Translator.Translate(cancelText);

        UnityAction onClickAccept = delegate
        {
            if (acceptCallback != null) acceptCallback();
            if (GameManager.gameUIIsValid)
            {
                GameManager.GameUI.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            else
            {
                App.MainMenu.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            Close();
        };
        UnityAction onClickCancel = delegate
        {
            if (cancelCallback != null) cancelCallback();
            if (GameManager.gameUIIsValid)
            {
                GameManager.GameUI.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            else
            {
                App.MainMenu.eventSystem.SetSelectedGameObject(previouslySelected);
            }
            Close();
        };
        prompts.cancelString = cancelText;
        prompts.cancel.onClick.AddListener(onClickCancel);
        prompts.cancel.gameObject.SetActive(true);

        prompts.acceptString = acceptText;
        prompts.accept.onClick.AddListener(onClickAccept);
        prompts.accept.gameObject.SetActive(true);
        if (GameManager.gameUIIsValid && GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
    }
}
