/*
 * Runs the in-game pause menu. It translates and focuses its buttons, and lets a gamepad cancel
 * back out of the settings panel or close the menu. It also runs save, load, scene-exit and
 * external-link actions, most of them behind a confirmation dialog. Closing the menu, or leaving
 * to the main scene, sets Time.timeScale back to 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class GUIGameMenu : GUIBase
{
    /// <summary>
    /// Translate indexes these by position, so there must be at least six, in the order continue,
    /// skip tutorial, save, settings, community, main menu.
    /// </summary>
    public MenuOptionEntry[] buttons;
    public TMP_Text pauseLabel;

    /// <summary>
    /// The button to focus again when returning from settings or regaining focus on a gamepad; set
    /// through SetSelected.
    /// </summary>
    GameObject selected;

    public GUISettings settings;
    public MenuPrompts prompts;

    [Header("Version")]
    public TextAsset versionFile;
    public TMP_Text versionLabel;

    private void Awake()
    {
        onClose += () => 
        {
            // Every close restores normal game speed, whichever path closed the menu.
            Time.timeScale = 1f;
        };
    }

    // Start is called before the first frame update
    void Start()
    {
        Translate();
        versionLabel.text = versionFile.text;

        GameManager.GameUI.eventSystem.SetSelectedGameObject(buttons[0].gameObject);
        // Enable `Skip Tutorial` menu option if tutorial objectives are active
        foreach (Objective obj in GameManager.Game.activeobjectives)
        {
            if (obj.id.Contains("tutorial"))
            {
                // The skip-tutorial button is shown only if an active objective id contains
                // "tutorial".
                buttons[1].gameObject.SetActive(true);
                break;
            }
        }
    }

    public void Translate()
    {
        buttons[0].label.text = Translator.Translate("continue");
        buttons[1].label.text = Translator.Translate("skipTutorialGameMenu");
        buttons[2].label.text = Translator.Translate("saveShop");
        buttons[3].label.text = Translator.Translate("gameSettings");
        buttons[4].label.text = Translator.Translate("communityDiscord");
        buttons[5].label.text = Translator.Translate("mainMenu");

        pauseLabel.text = Translator.Translate("gamePaused");
    }

    // Update is called once per frame
    void Update()
    {
        if (App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource && App.Input.Cancel_Up())
        {
            if (GameManager.GameUI.confirmation != null)
            {
                return; // Resolve Input Conflicts: CUSTOMER SATISFIED LEAVE MENU CAUSES P5 to QUIT TO PAUSE
            }

            // With settings open, cancel runs the back handler that Settings bound to
            // prompts.cancel and refocuses the stored button, instead of closing the whole menu.
            if (settings.gameObject.activeSelf)
            {

                prompts.cancel.onClick.Invoke();
                GameManager.GameUI.eventSystem.SetSelectedGameObject(selected);
            }
            else
            {
                Close();
            }
        }
    }

    public void SetSelected(GameObject gameObject)
    {
        selected = gameObject;
    }

    public void Continue()
    {
        Close();
    }

    public void SkipTutorial()
    {
        GameManager.Game.SkipTutorial();
        buttons[1].gameObject.SetActive(false);
    }

    public void SaveShop()
    {
        // In Edit view mode, saving first asks the player to confirm, because the switch out of
        // edit mode is done by SaveInShopbuilder.
        if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Edit)
        {
            GameManager.GameUI.Confirmation(Translator.Translate("pendingChangesLost")).Choice(() => { StartCoroutine(SaveInShopbuilder()); }, Translator.Translate("okay"), Translator.Translate("cancel"));
            return;
        }

        Close();
        App.SaveManager.AutoSave();
    }

    public void LoadShop()
    {
        GameManager.GameUI.Confirmation(Translator.Translate("latestSave")).Choice(() =>
        {
            Close();
            App.SaveManager.Load("debug");
            App.SaveManager.StartLoad("debug");
        }, Translator.Translate("yesSure"), Translator.Translate("noMistake"));

    }

    public void Settings()
    {
        // Hides the container holding the menu buttons while settings are shown.
        buttons[0].transform.parent.gameObject.SetActive(false);
        settings.gameObject.SetActive(true);
        prompts.gameObject.SetActive(true);

        // Rebind cancel to close settings to get back to main game pause menu
        prompts.cancel.onClick.RemoveAllListeners();
        prompts.cancelString = Translator.Translate("back");
        prompts.cancel.onClick.AddListener(() => 
        {
            buttons[0].transform.parent.gameObject.SetActive(true);
            settings.gameObject.SetActive(false);
            prompts.gameObject.SetActive(false);
        });

        // Hide Accept prompt
        prompts.accept.gameObject.SetActive(false);
        prompts.acceptString = string.Empty;

        GameManager.GameUI.eventSystem.SetSelectedGameObject(settings.language.gameObject);
    }

    public void JoinDiscord()
    {
        GameManager.GameUI.Confirmation(Translator.Translate("goToDiscord")).Choice(() =>
        {
            Application.OpenURL("https://community.example/discord");
        }, Translator.Translate("okay"), Translator.Translate("no"));
    }

    public void MainMenu()
    {
        GameManager.GameUI.Confirmation(Translator.Translate("exitToMainMenu")).Choice(() =>
        {
            // Time.timeScale is static and survives scene loads, so it is reset before leaving.
            Time.timeScale = 1f;
            SceneManager.LoadScene("Main");

        }, Translator.Translate("yesBreak"), Translator.Translate("noBreak"));
    }

    public override void FocusUI()
    {
        base.FocusUI();

        foreach (var button in buttons)
        {
            button.interactable = true;
        }

        // Focus is only restored for gamepad input, where a selected object is needed to navigate.
        if (App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            GameManager.GameUI.eventSystem.SetSelectedGameObject(selected);
        }
    }

    public override void UnFocusUI()
    {
        base.UnFocusUI();

        foreach (var button in buttons)
        {
            button.interactable = false;
        }
    }

    IEnumerator SaveInShopbuilder()
    {
        // With timeScale at 0 no fixed update runs, so the wait below would never finish without
        // this reset.
        Time.timeScale = 1f;
        yield return new WaitForFixedUpdate();
        GameManager.Player.SwitchViewMode().Invoke();
        App.SaveManager.AutoSave();
        Close();
    }
}
