/*
 * Acts as a hub that hands out shared services through static, lazily created properties. On Awake
 * it sets the frame rate and translations, and while enabled it wires scene-load, log and Discord
 * presence hooks. Each property creates or looks up its object on first read and keeps it in a
 * static field. Scene loads clear some of those fields, so the next read finds or builds fresh
 * objects. Awake defers applying options by one frame through the coroutine helper.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class App : MonoBehaviour {
    public PlatformInputGraphics platformInputGraphics;
    public InputGraphics inputGraphics;

    public static App self;
    static IPlayerInput input;

    /// <summary>
    /// Loads the resource on first read and caches an instantiated copy, so every later read
    /// returns that same texture.
    /// </summary>
    public static Texture2D CursorHighlight {
        get {
            if (_highlight == null) {
                _highlight = Instantiate(Resources.Load<Texture2D>("Cursor/cursor_highlight"));
            }
            return _highlight;
        }
    }
    public static Vector2 CursorHotspot {
        get {
            return new Vector2(12, 10);
        }
    }
    static Texture2D _highlight = null;

    static GUIMainMenu mainMenu;
    static AudioManager audioManager;
    static SaveManager saveManager;
    static Options options;

    public static IPlayerInput Input {
        get {
            if (input == null) {
                input = new PlayerInput();
            }
            return input;
        }
        set {
            input = value;
        }
    }
    public static GUIMainMenu MainMenu {
        get {
            if (mainMenu == null) {
                mainMenu = FindObjectOfType<GUIMainMenu>();
            }
            return mainMenu;
        }
    }
    /// <summary>
    /// Prefers an AudioManager already in the scene and only instantiates the Resources prefab when
    /// none is found. The result is cached until a scene load clears it.
    /// </summary>
    public static AudioManager Audio {
        get {
            if (audioManager == null) {
                audioManager = FindObjectOfType<AudioManager>();
                if (audioManager == null) {
                    audioManager = Instantiate(Resources.Load<AudioManager>("AudioManager"));
                }
            }
            return audioManager;
        }
    }
    public static SaveManager SaveManager {
        get {
            if (saveManager == null) {
                saveManager = new SaveManager();
            }
            return saveManager;
        }
    }
    public static Options Options {
        get {
            if (options == null) {
                options = new Options();
            }
            return options;
        }
        set {
            options = value;
        }
    }

    DiscordRpc.EventHandlers handlers;

    /// <summary>
    /// Clears the cached save manager and main menu so this instance does not reuse references left
    /// by an earlier one. It then publishes itself through self before translations initialize.
    /// </summary>
    private void Awake() {
        saveManager = null;
        mainMenu = null;
        Application.targetFrameRate = 60;

        self = this;
        Translator.Init();

        //delay because some info is initialized at Awake by other scripts.
        DelayMethod(() => {
            Options.ApplySettings();
        });
    }

    private void InitDiscord() {
        handlers = default(DiscordRpc.EventHandlers);
        DiscordRpc.Initialize("YOUR_DISCORD_APP_ID", ref handlers, true, "");
    }

    /// <summary>
    /// Each handler added here is removed in OnDisable, and Discord is initialized here and shut
    /// down there, keeping both pairs balanced across enable cycles.
    /// </summary>
    private void OnEnable() {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
        Application.logMessageReceived += CustomLog.HandleLog;
        InitDiscord();
    }

    private void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        Application.logMessageReceived -= CustomLog.HandleLog;
        DiscordRpc.Shutdown();
    }

    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        //reset this because the objects used by this class are destroyed when entering a new scene.
        input = null;
        audioManager = null;
        saveManager = null;
    }

    static Action pendingAction;
    static Application.LogCallback logCallback;
    static Application.LogCallback extraLogCallback;

    public void DelayMethod(Action func) {
        StartCoroutine(DelayMe(func));
    }

    /// <summary>
    /// Yielding 0 makes Unity resume the coroutine on the next frame, so func runs after this
    /// frame's Awake calls have finished.
    /// </summary>
    IEnumerator DelayMe(Action func) {
        yield return 0;
        func();
    }

    public DiscordRpc.RichPresence presence = new DiscordRpc.RichPresence();
    /// <summary>
    /// Overwrites state and details on the shared presence object on each call, with state
    /// defaulting to an empty string. The large image key is reassigned every time before sending.
    /// </summary>
    public void UpdateRichPresence(string details, string state = "") {
        presence.state = state;
        presence.details = details;

        presence.largeImageKey = "icon";

        DiscordRpc.UpdatePresence(presence);
    }
}
