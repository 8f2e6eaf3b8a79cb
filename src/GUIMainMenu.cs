/*
 * Drives the main menu: it switches between a fixed set of panels, wires their prompt buttons and
 * routes mouse, keyboard and controller input to whatever panel or popup is open. SwitchPanel is
 * the hub: it tears down the panel recorded in the panel field, clears the shared accept and
 * cancel listeners, builds the requested panel, then records it. A new game flows from slot choice
 * through difficulty (and an overwrite confirmation when the slot holds a save) into StartNewShop,
 * which creates the save and loads the game scene. Exit and Discord prompts are separate popups
 * instantiated on demand, and Update hands controller presses to them first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using TMPro;
using System.Linq;
using Newtonsoft.Json;

/// <summary>
/// One component owns every menu panel, so all panels share a single prompts bar whose listeners
/// are rebuilt on each panel switch.
/// </summary>
public class GUIMainMenu : MonoBehaviour
{
    #region Fields
    // Application references
    [Header("Control")]
    public EventSystem eventSystem;
    /// <summary>
    /// Its state "MainMenuCam_Idle" marks the end of the intro camera move; Update checks it before
    /// any other input is handled.
    /// </summary>
    public Animator anim;
    public Transform mainMenuTransform;
    /// <summary>
    /// Only the width is changed, widened for the settings panel and restored on leaving it; the
    /// height is always kept.
    /// </summary>
    public RectTransform windowRect;

    [Header("Prefabs")]
    public GUIConfirmation confirmationPrefab;

    [Header("Logo")]
    public GameObject logo;

    // Component references
    [Header("Header/Footer")]
    public TMP_Text headerLabel;
    public TMP_Text footerLabel;

    // Panel reference
    private Panel panel;
    /// <summary>
    /// Remembers which panel opened the overwrite confirmation so its "no" button can return there.
    /// </summary>
    private Panel preConfirmationPanel;
    /// <summary>
    /// The first member, Main, is the default value of the panel field, which matches Awake showing
    /// only the main panel before any SwitchPanel call.
    /// </summary>
    public enum Panel
    {
        Main,
        NewShop,
        LoadShop,
        Settings,
        Credits,
        ShopName,
        Difficulty,
        Confirmation
    }

    [Header("Main Panel")]
    public GameObject mainPanel;
    public MenuOptionEntry mainContinueShop;
    public MenuOptionEntry mainNewShop;
    public MenuOptionEntry mainLoadShop;
    public MenuOptionEntry mainDiscord;
    public MenuOptionEntry mainSettings;
    public MenuOptionEntry mainCredits;
    public MenuOptionEntry mainExitGame;

    [Header("New Shop Panel")]
    public GameObject newShopPanel;
    public ToggleGroup newShopToggles;
    public List<MenuToggle> newShopSlots;

    [Header("Shop Name Panel")]
    public GameObject shopNamePanel;
    public MenuInputField shopNameInputField;
    public TMP_Text shopNamePlaceholder;

    [Header("Difficulty Panel")]
    public GameObject difficultyPanel;
    public MenuSlider difficultySlider;
    public TMP_Text difficultyDescription;
    /// <summary>
    /// The slider value is the index into this array, so the order here fixes the slider positions:
    /// 0 is "creative" and 4 is "hard". Each entry is also passed to Translator.Translate as the
    /// label key.
    /// </summary>
    string[] difficultyModes = new string[] { "creative", "relaxed", "easy", "normal", "hard" };

    [Header("Load Shop Panel")]
    public GameObject loadShopPanel;
    public ToggleGroup loadShopToggles;
    public List<MenuToggle> loadShopSlots;
    /// <summary>
    /// Snapshot of each load slot's onSelect delegate taken on entering the load panel; restoring
    /// it on exit drops the per-visit handlers so repeat visits do not stack them.
    /// </summary>
    MenuToggle.OnSelectDelegate[] loadShopSelect;

    [Header("Settings Panel")]
    public GUISettings settingsPanel;

    [Header("Credits")]
    public GameObject creditsPanel;
    public TMP_Text creditsContent;
    public TextAsset developerCredits;
    public TextAsset fontCredits;
    public TextAsset audioCredits;

    [Header("Prompts")]
    public MenuPrompts prompts;

    [Header("Confirmation")]
    public GameObject confirmation;
    public TMP_Text confirmationDescription;
    public MenuPrompts confirmationPrompts;
    /// <summary>
    /// Each stays non-null after it is created, and while it is non-null Update sends controller
    /// accept and cancel presses to it instead of the menu panels.
    /// </summary>
    GUIConfirmation exitConfirmation;
    GUIConfirmation discordConfirmation;

    [Header("Version")]
    public TextAsset versionFile;
    public TMP_Text versionLabel;

    [Header("Disclaimer")]
    public TextMeshProUGUI disclaimer;
    /// <summary>
    /// Set when the new-shop slot is accepted, then read by the difficulty check, the confirmation
    /// text and StartNewShop.
    /// </summary>
    private int shopSlotIndex;
    #endregion

    /// <summary>
    /// Forces the starting layout so that only the main panel shows, whatever state the panels were
    /// saved in within the scene.
    /// </summary>
    private void Awake()
    {
        mainPanel.SetActive(true);
        newShopPanel.SetActive(false);
        loadShopPanel.SetActive(false);
        settingsPanel.gameObject.SetActive(false);
        creditsPanel.SetActive(false);
        shopNamePanel.SetActive(false);
        difficultyPanel.SetActive(false);
        confirmation.SetActive(false);

        // SwitchBinding then runs whenever the player changes between keyboard or mouse and a
        // controller.
        App.Input.GetPlayerAction().OnLastInputTypeChanged += SwitchBinding;
        App.self.UpdateRichPresence("Looking at the Main Menu", string.Empty);
    }

    /// <summary>
    /// Prompts stay visible for a controller in every case, but for keyboard or mouse only when the
    /// panel enabled them. For example, the main panel enables prompts only for a controller, so a
    /// mouse user sees no prompt bar there.
    /// </summary>
    public void SwitchBinding(InControl.BindingSourceType binding)
    {
        prompts.gameObject.SetActive(prompts.Enabled || binding == InControl.BindingSourceType.DeviceBindingSource);
        confirmationPrompts.gameObject.SetActive(confirmationPrompts.Enabled || binding == InControl.BindingSourceType.DeviceBindingSource);
    }

    /// <summary>
    /// Sets labels, wires the main buttons and attaches handlers to the slot toggles once;
    /// SwitchPanel later adds and removes only the per-visit handlers.
    /// </summary>
    void Start()
    {
        prompts.acceptString = Translator.Translate("select");
        mainContinueShop.label.text = Translator.Translate("continueShop");
        mainNewShop.label.text = Translator.Translate("newShop");
        mainLoadShop.label.text = Translator.Translate("loadShop");
        mainSettings.label.text = Translator.Translate("gameSettings");
        mainCredits.label.text = Translator.Translate("credits");
        mainExitGame.label.text = Translator.Translate("exitGame");

        footerLabel.text = Translator.Translate("welcome") + "!";

        if (disclaimer != null)
        {
            disclaimer.SetText(Translator.Translate("inDevelopmentDisclaimer"));
        }

        mainContinueShop.onClick.AddListener(() => ContinueGame());

        mainNewShop.onClick.AddListener(() => SwitchPanel(Panel.NewShop));
        mainLoadShop.onClick.AddListener(() => SwitchPanel(Panel.LoadShop));

        mainDiscord.onClick.AddListener(() => Discord());
        mainSettings.onClick.AddListener(() => SwitchPanel(Panel.Settings));
        mainCredits.onClick.AddListener(() => SwitchPanel(Panel.Credits));
        mainExitGame.onClick.AddListener(() => ExitGame());

        // Continue is disabled when the stored save name is empty, or when the key exists but
        // names a save that SaveExists no longer finds.
        if (App.Options.LoadString("savefile") == string.Empty || (App.Options.HasKey("savefile") && !App.SaveManager.SaveExists(App.Options.LoadString("savefile"))))
        {
            mainContinueShop.interactable = false;
        }

        // Mirrors navigation focus into the toggle state, so moving the selection with a
        // controller also checks the slot that the accept handler later looks for.
        foreach (MenuToggle toggle in newShopSlots)
        {
            toggle.onSelect += () => toggle.isOn = true;
            toggle.onDeselect += () => toggle.isOn = false;
        }

        // An index loop is used here because the slot index is also the save file number passed to
        // IntToFileName.
        for (int i = 0; i < loadShopSlots.Count; i++)
        {
            // Copied into a local so each lambda captures its own toggle rather than the shared
            // loop variable.
            MenuToggle toggle = loadShopSlots[i];
            loadShopSlots[i].onSelect += () => toggle.isOn = true;
            loadShopSlots[i].onDeselect += () => toggle.isOn = false;

            // The timestamp is read once here, so a save written after Start still shows the old
            // time in this handler; it is attached before the LoadShop snapshot and so survives
            // every visit.
            if (App.SaveManager.SaveExists(App.SaveManager.IntToFileName(i)))
            {
                string time = App.SaveManager.GetTimestamp(i);
                loadShopSlots[i].onSelect += () => footerLabel.text = Translator.Translate("shopInformation") + ": " + time;
            }
            else
            {
                loadShopSlots[i].onSelect += () => footerLabel.text = Translator.Translate("shopInformation") + ": " + Translator.Translate("emptySave");
            }
        }

        // Accept is enabled only for names longer than two characters: "Ab" keeps it disabled, and
        // "Abc" enables it.
        shopNameInputField.onValueChanged.AddListener((string a) => prompts.accept.interactable = shopNameInputField.text.Length > 2);

        difficultySlider.wholeNumbers = true;
        // With whole numbers on, five modes give a slider range of 0 to 4, one step per mode.
        difficultySlider.maxValue = difficultyModes.Length - 1;
        // Both the label and the description follow the slider. A value of 3 shows the translation
        // of "normal" and the key "difficultyDescription3".
        difficultySlider.onValueChanged.AddListener((float val) => difficultySlider.label.text = Translator.Translate(difficultyModes[(int)val]));
        difficultySlider.onValueChanged.AddListener((float val) => difficultyDescription.text = Translator.Translate("difficultyDescription" + ((int)val).ToString()));

        versionLabel.text = versionFile.text;

        App.Audio.PlayMusic(App.Audio.music.shopOpen, false, 0f);
    }

    /// <summary>
    /// Continue is preferred if it is active in the hierarchy; otherwise focus falls back to New
    /// Shop.
    /// </summary>
    public void SelectFirstMenuEntry()
    {
        eventSystem.SetSelectedGameObject(mainContinueShop.gameObject.activeInHierarchy ? mainContinueShop.gameObject : mainNewShop.gameObject);
    }

    /// <summary>
    /// Runs each frame: any input first skips the intro, then keyboard or mouse users get Escape as
    /// cancel, and controller users get accept and cancel routed to popups or the current panel.
    /// </summary>
    void Update()
    {
        // Any mouse release, key press or controller button release counts as a request to skip
        // the intro.
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1) || InControl.InputManager.AnyKeyIsPressed || InControl.InputManager.ActiveDevice.AnyButtonWasReleased)
        {
            // While the camera is still animating, the input only skips to the idle state and
            // focuses the first entry; returning here stops the same press from also acting on the
            // menu.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("MainMenuCam_Idle"))
            {
                anim.SetTrigger("Skip");
                SelectFirstMenuEntry();
                return;
            }
        }

        // For keyboard and mouse, only Escape is handled here, because buttons are clicked
        // directly.
        if (App.Input.InputType() == InControl.BindingSourceType.KeyBindingSource || App.Input.InputType() == InControl.BindingSourceType.MouseBindingSource)
        {
            // Escape fires every cancel button at once, on the panel prompts, the confirmation
            // prompts and any popup that exists; the null-conditional invocations tolerate buttons
            // without a click event.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                prompts.cancel.onClick?.Invoke();
                confirmationPrompts.cancel.onClick?.Invoke();
                if (discordConfirmation != null)
                {
                    discordConfirmation.prompts.cancel.onClick?.Invoke();
                }
                if (exitConfirmation != null)
                {
                    exitConfirmation.prompts.cancel.onClick?.Invoke();
                }
            }
        }
        else if (App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            #region Accept
            // Popups take priority: the exit popup is checked first, then the Discord popup, and
            // the press goes to the popup's own Update rather than to the panel.
            if (App.Input.Interact_Up())
            {
                if (exitConfirmation != null)
                {
                    exitConfirmation.Update();
                    // Clearing the input state stops the same release from being read again on a
                    // later check or frame.
                    App.Input.GetPlayerAction().Interact.ClearInputState();
                    return;
                }
                if (discordConfirmation != null)
                {
                    discordConfirmation.Update();
                    App.Input.GetPlayerAction().Interact.ClearInputState();
                    return;
                }

                App.Input.GetPlayerAction().Interact.ClearInputState();
                // Credits has no case here, so a controller accept on the credits panel does
                // nothing.
                switch (panel)
                {
                    case Panel.Main:
                    case Panel.NewShop:
                    case Panel.LoadShop:
                    case Panel.Settings:
                    case Panel.ShopName:
                    case Panel.Difficulty:
                        prompts.accept.onClick.Invoke();
                        break;
                    case Panel.Confirmation:
                        confirmationPrompts.accept.onClick.Invoke();
                        break;
                }
            }
            #endregion

            #region Cancel
            if (App.Input.Cancel_Up())
            {
                if (exitConfirmation != null)
                {
                    exitConfirmation.Update();
                    App.Input.GetPlayerAction().Cancel.ClearInputState();
                    return;
                }
                if (discordConfirmation != null)
                {
                    discordConfirmation.Update();
                    App.Input.GetPlayerAction().Cancel.ClearInputState();
                    return;
                }
                App.Input.GetPlayerAction().Cancel.ClearInputState();
                // Every panel except Confirmation sends cancel to the shared prompts, whose
                // listener the current panel set, usually a return to the previous panel.
                switch (panel)
                {
                    case Panel.Main:
                    case Panel.NewShop:
                    case Panel.LoadShop:
                    case Panel.Settings:
                    case Panel.Credits:
                    case Panel.ShopName:
                    case Panel.Difficulty:
                        prompts.cancel.onClick.Invoke();
                        break;
                    case Panel.Confirmation:
                        confirmationPrompts.cancel.onClick.Invoke();
                        break;
                }
            }
            #endregion
        }
    }
    /// <summary>
    /// Needs this.panel to still hold the outgoing panel during both switches; it is overwritten
    /// only at the end, so the Confirmation setup can read where it came from.
    /// </summary>
    public void SwitchPanel(Panel panel)
    {
        #region Unload previous panel
        // Teardown hides the outgoing panel and undoes its panel-specific changes, such as width,
        // label alignment, toggle state and input text.
        switch (this.panel)
        {
            case Panel.Main:
                mainPanel.gameObject.SetActive(false);
                versionLabel.gameObject.SetActive(false);
                break;
            case Panel.NewShop:
                newShopPanel.gameObject.SetActive(false);
                foreach (MenuToggle t in newShopSlots)
                {
                    t.isOn = false;
                }
                headerLabel.gameObject.SetActive(false);
                break;
            case Panel.LoadShop:
                loadShopPanel.gameObject.SetActive(false);
                // Restores the right alignment that the load panel switched to left for its back
                // button.
                prompts.cancel.GetComponentInChildren<TextMeshProUGUI>().alignment = TextAlignmentOptions.MidlineRight;
                foreach (MenuToggle t in loadShopSlots)
                {
                    t.isOn = false;
                    // Puts back the onSelect delegate captured on entry, which removes the
                    // accept-visibility and footer handlers added for that visit.
                    t.onSelect = loadShopSelect[loadShopSlots.IndexOf(t)];
                }
                headerLabel.gameObject.SetActive(false);
                break;
            case Panel.Settings:
                settingsPanel.gameObject.SetActive(false);
                windowRect.sizeDelta = new Vector2(286, windowRect.sizeDelta.y);
                headerLabel.gameObject.SetActive(false);
                break;
            case Panel.Credits:
                creditsPanel.gameObject.SetActive(false);
                headerLabel.gameObject.SetActive(false);
                break;
            case Panel.ShopName:
                shopNamePanel.gameObject.SetActive(false);
                // The typed name is discarded, so returning to this panel starts empty, which also
                // keeps accept disabled until the length check passes.
                shopNameInputField.text = string.Empty;
                break;
            case Panel.Difficulty:
                difficultyPanel.gameObject.SetActive(false);
                headerLabel.gameObject.SetActive(false);
                break;
            case Panel.Confirmation:
                confirmation.gameObject.SetActive(false);
                // The description is also reset to a fixed English sentence until the next
                // Confirmation setup writes its own text.
                confirmationPrompts.cancel.onClick.RemoveAllListeners();
                confirmationDescription.text = "Are you sure you want to do this?";
                break;
        }
        #endregion

        // Clear confirmation buttons
        prompts.accept.onClick.RemoveAllListeners();
        prompts.cancel.onClick.RemoveAllListeners();

        #region Load new panel
        // The shared prompt listeners were cleared above, so after this point each button fires
        // only what the incoming panel adds.
        switch (panel)
        {
            case Panel.Main:
                logo.SetActive(true);

                mainContinueShop.label.text = Translator.Translate("continueShop");
                mainNewShop.label.text = Translator.Translate("newShop");
                mainLoadShop.label.text = Translator.Translate("loadShop");
                mainSettings.label.text = Translator.Translate("gameSettings");
                mainCredits.label.text = Translator.Translate("credits");
                mainExitGame.label.text = Translator.Translate("exitGame");

                if (disclaimer != null)
                {
                    disclaimer.SetText(Translator.Translate("inDevelopmentDisclaimer"));
                }

                mainPanel.gameObject.SetActive(true);
                versionLabel.gameObject.SetActive(true);
                headerLabel.text = "Winkeltje";
                footerLabel.text = Translator.Translate("welcome") + "!";
                // On the main panel, prompts are shown only for controller users; the other panels
                // set Enabled to true.
                prompts.Enabled = App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource;
                prompts.accept.interactable = true;
                prompts.acceptString = Translator.Translate("select");
                prompts.accept.interactable = true;
                prompts.accept.gameObject.SetActive(true);
                prompts.cancelString = string.Empty;
                prompts.cancel.gameObject.SetActive(false);
                // Focus goes to Continue when it is active and enabled, and otherwise to New Shop,
                // matching SelectFirstMenuEntry.
                eventSystem.firstSelectedGameObject = mainContinueShop.gameObject.activeSelf && mainContinueShop.isActiveAndEnabled ? mainContinueShop.gameObject : mainNewShop.gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                break;
            #region Gathering info about the slots
            case Panel.NewShop:
                logo.SetActive(true);

                // Slot labels are refreshed on every visit, so a slot shows its save name when a
                // file exists and the empty label when it does not.
                for (int i = 0; i < newShopSlots.Count; i++)
                {
                    if (App.SaveManager.SaveExists(App.SaveManager.IntToFileName(i)))
                    {
                        newShopSlots[i].label.text = App.SaveManager.IntToSlotName(i);
                    }
                    else
                    {
                        newShopSlots[i].label.text = Translator.Translate("emptySave");
                    }
                }
                #endregion

                headerLabel.gameObject.SetActive(true);
                newShopPanel.gameObject.SetActive(true);
                headerLabel.text = Translator.Translate("newShop");
                footerLabel.text = Translator.Translate("selectASlotToBegin");
                prompts.Enabled = true;
                prompts.acceptString = Translator.Translate("proceed");
                // Enumerable.First throws when no slot is on, so this relies on a slot being
                // checked; entry checks slot 0 below, and the toggle handlers keep the focused
                // slot checked.
                prompts.accept.onClick.AddListener(() => shopSlotIndex = newShopSlots.IndexOf(newShopSlots.First(t => t.isOn)));
                // Listeners run in the order added, so the slot index is stored before the
                // difficulty panel reads it.
                prompts.accept.onClick.AddListener(() => SwitchPanel(Panel.Difficulty));
                prompts.accept.interactable = true;
                prompts.accept.gameObject.SetActive(true);
                prompts.cancelString = Translator.Translate("back");
                prompts.cancel.onClick.AddListener(() => SwitchPanel(Panel.Main));
                prompts.cancel.gameObject.SetActive(true);
                eventSystem.firstSelectedGameObject = newShopSlots[0].gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                newShopSlots[0].isOn = true;

                break;
            case Panel.LoadShop:
                logo.SetActive(true);

                // Taken before any handler is appended below, so the teardown can restore exactly
                // the handlers from Start.
                loadShopSelect = loadShopSlots.Select(t => t.onSelect).ToArray();
                for (int i = 0; i < loadShopSlots.Count; i++)
                {
                    if (!App.SaveManager.SaveExists(App.SaveManager.IntToFileName(i)))
                    {
                        loadShopSlots[i].label.text = Translator.Translate("emptySave");
                        // Empty slots hide the accept prompt when focused, so a load cannot be
                        // started on a slot without a save.
                        loadShopSlots[i].onSelect += () => prompts.accept.gameObject.SetActive(false);
                    }
                    else
                    {
                        SaveHolder data;
                        try
                        {
                            // Each existing save is fully loaded only to build its footer; if
                            // loading throws for any reason, the catch below treats the slot as
                            // empty.
                            data = App.SaveManager.LoadFile(App.SaveManager.IntToFileName(i));
                            loadShopSlots[i].label.text = App.SaveManager.IntToSlotName(i);
                            loadShopSlots[i].onSelect += () => prompts.accept.gameObject.SetActive(true);
                            string footerstring = string.Empty;
                            // A save version that differs from the current build is wrapped by
                            // ColorPalette.ToRed. A matching version is shown as is, followed by a
                            // tab.
                            if (data.version != null)
                            {
                                if (versionFile.text == data.version)
                                {
                                    footerstring += data.version + "\t";
                                }
                                else
                                {
                                    footerstring += ColorPalette.ToRed(data.version) + "\t";
                                }
                            }
                            // The year is included only when present. With a matching version,
                            // year 2 and day 14, the footer reads the version, a tab, then "Year 2
                            // Day 14".
                            footerstring += data.year != null ? "Year " + data.year + " " : string.Empty;
                            footerstring += "Day " + data.day;

                            // The footer string is built now and captured, so focusing the slot
                            // later only assigns it.
                            loadShopSlots[i].onSelect += () => footerLabel.text = footerstring;
                        }
                        catch (System.Exception)
                        {
                            loadShopSlots[i].label.text = Translator.Translate("emptySave");
                            loadShopSlots[i].onSelect += () => prompts.accept.gameObject.SetActive(false);
                        }
                    }
                }

                headerLabel.gameObject.SetActive(true);
                loadShopPanel.gameObject.SetActive(true);
                headerLabel.text = Translator.Translate("loadShop");
                footerLabel.text = Translator.Translate("selectAShop");
                prompts.Enabled = true;
                prompts.acceptString = Translator.Translate("loadShop");
                // Loads the checked slot; the index of the first toggle that is on becomes the
                // file number, so slot 2 loads the file named by IntToFileName(2).
                prompts.accept.onClick.AddListener(() => App.SaveManager.StartLoad(App.SaveManager.IntToFileName(loadShopSlots.IndexOf(loadShopSlots.First(t => t.isOn)))));
                prompts.accept.interactable = true;
                prompts.accept.gameObject.SetActive(true);
                prompts.cancelString = Translator.Translate("back");
                // The includeInactive argument finds the label even while the cancel button is
                // still hidden.
                prompts.cancel.GetComponentInChildren<TextMeshProUGUI>(true).alignment = TextAlignmentOptions.MidlineLeft;
                prompts.cancel.onClick.AddListener(() => SwitchPanel(Panel.Main));
                prompts.cancel.gameObject.SetActive(true);
                eventSystem.firstSelectedGameObject = loadShopSlots[0].gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                break;
            case Panel.Settings:
                logo.SetActive(false);

                headerLabel.gameObject.SetActive(true);
                settingsPanel.gameObject.SetActive(true);
                // The settings panel gets 386 units of width instead of 286; the teardown restores
                // 286.
                windowRect.sizeDelta = new Vector2(386, windowRect.sizeDelta.y);
                headerLabel.text = Translator.Translate("gameSettings");
                footerLabel.text = Translator.Translate("selectASetting");
                prompts.Enabled = true;
                prompts.accept.gameObject.SetActive(false);
                prompts.acceptString = Translator.Translate(string.Empty);
                prompts.cancelString = Translator.Translate("back");
                // Back goes through the settings panel with the return to main as a callback, so
                // the settings panel decides when the switch happens.
                prompts.cancel.onClick.AddListener(() => settingsPanel.Back(() =>SwitchPanel(Panel.Main)));
                prompts.cancel.gameObject.SetActive(true);
                eventSystem.firstSelectedGameObject = settingsPanel.language.gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                break;
            case Panel.Credits:
                logo.SetActive(false);

                creditsPanel.gameObject.SetActive(true);
                headerLabel.gameObject.SetActive(true);
                headerLabel.text = Translator.Translate("credits");
                creditsContent.text = GetCredits();
                footerLabel.text = string.Empty;
                prompts.Enabled = true;
                prompts.accept.gameObject.SetActive(false);
                prompts.acceptString = string.Empty;
                prompts.cancelString = Translator.Translate("back");
                prompts.cancel.onClick.AddListener(() => SwitchPanel(Panel.Main));
                prompts.cancel.gameObject.SetActive(true);
                // Focus is put on the text content itself, with no first selection, since the
                // credits panel has no buttons to navigate.
                eventSystem.firstSelectedGameObject = null;
                eventSystem.SetSelectedGameObject(creditsContent.gameObject);
                break;
            case Panel.ShopName:
                logo.SetActive(true);

                // Random.Range with integers excludes the upper bound, so one of the five keys
                // "shopNamePlaceholder0" to "shopNamePlaceholder4" is picked.
                string placeholder = "shopNamePlaceholder" + Random.Range(0, 5).ToString();
                shopNamePlaceholder.text = Translator.Translate(placeholder);
                shopNamePanel.gameObject.SetActive(true);
                headerLabel.text = Translator.Translate("shopName");
                footerLabel.text = Translator.Translate("enterAShopName");
                prompts.Enabled = true;
                prompts.acceptString = Translator.Translate("startGame");
                prompts.accept.onClick.AddListener(() => StartNewShop());
                // Starts disabled because the field was cleared; the value-changed listener from
                // Start enables it once the name is long enough.
                prompts.accept.interactable = false;
                prompts.accept.gameObject.SetActive(true);
                prompts.cancelString = Translator.Translate("back");
                prompts.cancel.onClick.AddListener(() => SwitchPanel(Panel.NewShop));
                prompts.cancel.gameObject.SetActive(true);
                eventSystem.firstSelectedGameObject = shopNameInputField.gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                break;
            case Panel.Difficulty:
                logo.SetActive(true);

                // Each visit resets the slider to "normal", index 3, including a return from the
                // confirmation popup. The label and description are then set by hand, since the
                // change listeners may not fire when the value is unchanged.
                difficultySlider.value = difficultyModes.ToList<string>().IndexOf("normal");
                difficultySlider.label.text = Translator.Translate(difficultyModes[(int)difficultySlider.value]);
                difficultyDescription.text = Translator.Translate("difficultyDescription" + ((int)difficultySlider.value).ToString());
                headerLabel.gameObject.SetActive(true);
                difficultyPanel.gameObject.SetActive(true);
                headerLabel.text = Translator.Translate("difficulty");
                footerLabel.text = Translator.Translate("pickDifficulty");
                prompts.Enabled = true;
                prompts.acceptString = Translator.Translate("startGame");
                prompts.accept.onClick.AddListener(delegate
                {
                    // An occupied slot needs an overwrite confirmation first, while an empty slot
                    // starts the game straight away.
                    if (App.SaveManager.SaveExists(App.SaveManager.IntToFileName(shopSlotIndex)))
                    {
                        SwitchPanel(Panel.Confirmation);
                    }
                    else
                    {
                        StartNewShop();
                    };
                });

                prompts.accept.interactable = true;
                prompts.accept.gameObject.SetActive(true);
                prompts.cancelString = Translator.Translate("back");
                prompts.cancel.onClick.AddListener(() => SwitchPanel(Panel.NewShop));
                prompts.cancel.gameObject.SetActive(true);
                eventSystem.firstSelectedGameObject = difficultySlider.gameObject;
                eventSystem.SetSelectedGameObject(eventSystem.firstSelectedGameObject);
                break;
            case Panel.Confirmation:
                logo.SetActive(false);

                // Read before this.panel is updated at the end of the method, so it holds the
                // panel that opened the confirmation, normally Difficulty.
                preConfirmationPanel = this.panel;
                confirmationPrompts.accept.onClick.RemoveAllListeners();
                confirmationPrompts.cancel.onClick.RemoveAllListeners();
                confirmation.gameObject.SetActive(true);
                confirmationPrompts.Enabled = true;
                // The text names the chosen slot through IntToSlotName and then adds the
                // translated warning that a save exists.
                confirmationDescription.text = Translator.Translate("startShopSlot") + " " + App.SaveManager.IntToSlotName(shopSlotIndex) + "?" + "\n" + Translator.Translate("saveExists");
                confirmationPrompts.acceptString = Translator.Translate("yes");
                confirmationPrompts.accept.onClick.AddListener(() => StartNewShop());
                confirmationPrompts.cancelString = Translator.Translate("no");
                // "No" returns to the stored panel, which rebuilds it from scratch, including
                // resetting the difficulty slider.
                confirmationPrompts.cancel.onClick.AddListener(() => SwitchPanel(preConfirmationPanel));
                break;
        }
        #endregion

        // Recorded last so that the next call tears down this panel.
        this.panel = panel;
    }

    /// <summary>
    /// Loads whatever save name the save manager reports as current; the Continue button is
    /// disabled in Start when that save is missing.
    /// </summary>
    private void ContinueGame()
    {
        App.SaveManager.StartLoad(App.SaveManager.GetSaveName());
    }
    /// <summary>
    /// Only sets the slot index; the accept handler in the NewShop setup stores the index itself
    /// without calling this.
    /// </summary>
    private void NewShop(int slot)
    {
        shopSlotIndex = slot;
    }

    /// <summary>
    /// The save is created before the scenario option is written, and both happen before the scene
    /// change, which the game scene then reads.
    /// </summary>
    private void StartNewShop()
    {
        App.SaveManager.CreateNewSave(shopSlotIndex);
        // The slider index maps to a scenario name. Index 3 is labelled "normal" in the menu but
        // stored as "base"; the other indexes store their label names.
        switch ((int)difficultySlider.value)
        {
            case 0:
                App.Options.SaveString("scenario", "creative");
                break;
            case 1:
                App.Options.SaveString("scenario", "relaxed");
                break;
            case 2:
                App.Options.SaveString("scenario", "easy");
                break;
            case 3:
                App.Options.SaveString("scenario", "base");
                break;
            case 4:
                App.Options.SaveString("scenario", "hard");
                break;
        }

        SceneManager.LoadScene("Game");
    }

    /// <summary>
    /// Opens a popup over the menu that asks whether to open the community invite link in the
    /// system browser.
    /// </summary>
    public void Discord()
    {
        // With worldPositionStays false, the popup keeps its prefab layout under the menu
        // transform instead of its world position.
        discordConfirmation = Instantiate(confirmationPrefab, mainMenuTransform, worldPositionStays: false);
        discordConfirmation.description.text = Translator.Translate("goToDiscord");
        discordConfirmation.prompts.acceptString = Translator.Translate("okay");
        discordConfirmation.Accept(Translator.Translate("okay"), () => Application.OpenURL("https://community.example/invite"));
        discordConfirmation.prompts.cancelString = Translator.Translate("no");
        // Cancel closes the popup and puts focus back on the Discord entry so navigation continues
        // from the same place.
        discordConfirmation.prompts.cancel.onClick.AddListener(() =>
        {
            discordConfirmation.Close();
            eventSystem.SetSelectedGameObject(mainDiscord.gameObject);
        });
        discordConfirmation.prompts.cancel.gameObject.SetActive(true);
        // Shows or hides the popup's prompts to match the current input type, since the new
        // instance did not see earlier binding changes.
        discordConfirmation.prompts.SwitchBinding(App.Input.InputType());
        // Clearing the selection stops the menu entries behind the popup from reacting to
        // navigation while it is open.
        eventSystem.SetSelectedGameObject(null);

        App.Audio.ConfirmationWindow();
    }

    /// <summary>
    /// Builds an exit popup the same way as the Discord one, but its accept button quits the
    /// application.
    /// </summary>
    private void ExitGame()
    {
        exitConfirmation = Instantiate(confirmationPrefab, mainMenuTransform, worldPositionStays: false);
        exitConfirmation.description.text = Translator.Translate("thisIsASadDayForCommerce");
        exitConfirmation.prompts.accept.gameObject.SetActive(true);
        exitConfirmation.prompts.acceptString = Translator.Translate("quit");
        // Application.Quit ends the player build; it has no effect in the editor.
        exitConfirmation.prompts.accept.onClick.AddListener(() => Application.Quit());
        exitConfirmation.prompts.cancelString = Translator.Translate("back");
        exitConfirmation.prompts.cancel.onClick.AddListener(() =>
        {
            exitConfirmation.Close();
            eventSystem.SetSelectedGameObject(mainExitGame.gameObject);
        });
        exitConfirmation.prompts.cancel.gameObject.SetActive(true);
        exitConfirmation.prompts.SwitchBinding(App.Input.InputType());
        eventSystem.SetSelectedGameObject(null);
        App.Audio.ConfirmationWindow();
    }

    /// <summary>
    /// Builds one rich-text string from three JSON assets: developers, then interns, fonts, music,
    /// sound effects, and a fixed list of translators at the end. Each section has a size-14 bold
    /// header.
    /// </summary>
    private string GetCredits()
    {
        // Each asset is parsed as a JSON array into a list of entry objects; the developer list is
        // then walked twice.
        List<JSONCreditsDevs> db_devs = JsonConvert.DeserializeObject<List<JSONCreditsDevs>>(developerCredits.text);
        List<JSONCreditsFont> db_font = JsonConvert.DeserializeObject<List<JSONCreditsFont>>(fontCredits.text);
        List<JSONCreditsAudio> db_audio = JsonConvert.DeserializeObject<List<JSONCreditsAudio>>(audioCredits.text);

        string credits = "<size=14><b>" + Translator.Translate("developers") + "</b></size>";

        credits += "\n\n<b>Velvolix</b>";
        foreach (JSONCreditsDevs dev in db_devs)
        {
            if (dev.level != "Intern")
            {
                credits += "\n";
                // The level is shown before the role only when the two differ: level "Senior" with
                // role "Programmer" gives "Senior Programmer", while level "Lead" with role "Lead"
                // gives just "Lead".
                credits += dev.firstname + " " + dev.lastname + " - " + (dev.level != dev.role ? dev.level + " " + dev.role : dev.role);
            }
        }
        credits += "\n\n<b>" + Translator.Translate("interns") + "</b>";
        foreach (JSONCreditsDevs dev in db_devs)
        {
            // Interns show only their role, since their level is the same for all of them.
            if (dev.level == "Intern")
            {
                credits += "\n";
                credits += dev.firstname + " " + dev.lastname + " - " + dev.role;
            }
        }

        credits += "\n\n<size=14><b>" + Translator.Translate("font") + "</b></size>";

        // Each font entry becomes a bold title, then the author and the license on separate lines.
        foreach (JSONCreditsFont f in db_font)
        {
            credits += "\n\n";
            credits += "<b>" + f.title + "</b>\n";
            credits += f.author + "\n";
            credits += f.license;
        }

        credits += "\n\n<size=14><b>" + Translator.Translate("music") + "</b></size>";

        foreach (JSONCreditsAudio a in db_audio)
        {
            if (a.type == "music")
            {
                credits += "\n\n";
                credits += "<b>" + a.title + "</b>\n";
                credits += a.author + "\n";
                // Empty preference and license fields are skipped, so no blank lines are left.
                if (a.creditPreference != string.Empty)
                {
                    credits += a.creditPreference + "\n";
                }
                if (a.license != string.Empty)
                {
                    credits += a.license;
                }
            }
        }

        credits += "\n\n<size=14><b>" + Translator.Translate("soundEffects") + "</b></size>";

        foreach (JSONCreditsAudio a in db_audio)
        {
            // A sound effect is skipped when its title already appears anywhere in the text built
            // so far, for example as a music title, which avoids crediting one track twice.
            if (a.type == "sfx" && !credits.Contains(a.title))
            {
                credits += "\n\n";
                credits += "<b>" + a.title + "</b>\n";
                credits += a.author + "\n";
                if (a.creditPreference != string.Empty)
                {
                    credits += a.creditPreference + "\n";
                }
                if (a.license != string.Empty)
                {
                    credits += a.license;
                }
            }
        }

        // Translation credits are fixed in code; only the language names pass through the
        // translator.
        credits += "\n\n<size=14><b>" + Translator.Translate("translations") + "</b></size>";
        credits += "\n\n<b>" + Translator.Translate("dutch") + "</b>\n";
        credits += "Daan Visser, Sem Bakker";
        credits += "\n\n<b>" + Translator.Translate("russian") + "</b>\n";
        credits += "Irina Volkova";
        credits += "\n\n<b>" + Translator.Translate("french") + "</b>\n";
        credits += "Jean Dupont, Lune, Zephyr, Marc B, Eclair, Pierre";
        credits += "\n\n<b>" + Translator.Translate("polish") + "</b>\n";
        credits += "Jan Kowalski";
        credits += "\n\n<b>" + Translator.Translate("latamSpanish") + "</b>\n";
        credits += "Tacos42";
        credits += "\n\n<b>" + Translator.Translate("spanish") + "</b>\n";
        credits += "LunaRoja";
        credits += "\n\n<b>" + Translator.Translate("brazilPortugese") + "</b>\n";
        credits += "Sabiazinho";
        credits += "\n\n<b>" + Translator.Translate("german") + "</b>\n";
        credits += "Regenwurm, Fuchsbau";
        credits += "\n\n<b>" + Translator.Translate("turkish") + "</b>\n";
        credits += "Kedicik";
        credits += "\n\n<b>" + Translator.Translate("czech") + "</b>\n";
        credits += "Hvezdar";
        credits += "\n\n<b>" + Translator.Translate("finnish") + "</b>\n";
        credits += "Revontuli";
        credits += "\n\n<b>" + Translator.Translate("hungarian") + "</b>\n";
        credits += "Magyar Fordítók";
        credits += "\n\n<b>" + Translator.Translate("chinese") + "</b>\n";
        credits += "Xiaoyu";

        // The result goes straight into the credits text component, so the size and bold tags are
        // rendered by TextMesh Pro.
        return credits;
    }
}
