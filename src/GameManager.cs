/*
 * Creates a game session and exposes its parts through static properties, so other code reaches
 * the Game, Shop, UI, player, camera and managers as GameManager members. Awake runs Initialize,
 * which builds a new Game and AgentManager and loads the scenario. It then either restores the
 * shop from a save or builds it from the current setup, starts opening objectives and events for a
 * new game, and sets initdone one frame later. Update forwards each frame to Game, AgentManager
 * and Shop in that order, and OnDestroy clears the static references so the next load starts
 * empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Cinemachine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public bool generateShopLayout = true;
    public bool autoLoadShopFromSave = true;
    public bool useCoins = true;
    /// <summary>
    /// Recomputed from the active scene's name on every read, so it follows scene changes; the
    /// backing field only holds the last result.
    /// </summary>
    public static bool testScene
    {
        get
        {
            _testScene = SceneManager.GetActiveScene().name.Contains("Test");
            return _testScene;
        }
    }
    static private bool _testScene = false;
    public TextAsset versionFile;

    // Bools for debugging
    public static bool abort = false;

    /// <summary>
    /// The most recent instance to run Awake.
    /// </summary>
    public static GameManager self;
    /// <summary>
    /// Set one frame after Initialize and cleared in OnDestroy; Game.UnlockItem queues delayed
    /// unlocks only while it is true.
    /// </summary>
    public static bool initdone;

    //start AgentBuyStates
    [HideInInspector]
    public AgentBuyState buystate;
    public enum AgentBuyState
    {
        Random,
        Buy,
        Sell
    };
    //end AgentBuyStates

    //start Game
    static Game game;
    public static Game Game
    {
        set
        {
            game = value;
        }
        get
        {
            return game;
        }
    }
    /// <summary>
    /// The IsValid properties read the backing field directly, so they never trigger the lookups,
    /// instantiation or error logs of the matching getters.
    /// </summary>
    public static bool gameIsValid
    {
        get
        {
            return game != null;
        }
    }
    //end Game

    //start Shop
    static Shop shop;
    public static Shop Shop
    {
        set
        {
            shop = value;
        }
        get
        {
            // Logs an error when read before assignment but still returns null.
            if (shop == null)
            {
                Debug.LogError("Shop is being called before it's initialized by the Game class");
            }
            return shop;
        }
    }
    public static bool shopIsValid
    {
        get
        {
            return shop != null;
        }
    }
    //end Shop

    //start UI
    static GameUI gameUI;
    public static GameUI GameUI
    {
        get
        {
            // Uses a GameUI already in the scene if there is one, otherwise instantiates the
            // prefab from Resources, and caches the result.
            if (gameUI == null)
            {
                if (FindObjectOfType<GameUI>())
                {
                    gameUI = FindObjectOfType<GameUI>();
                }
                else
                {
                    gameUI = Instantiate<GameUI>(Resources.Load<GameUI>("Prefabs/GameUI"));
                }
            }
            return gameUI;
        }
    }
    public static bool gameUIIsValid
    {
        get
        {
            return gameUI != null;
        }
    }
    //end UI

    //start Player
    static Player player;
    public static Player Player
    {
        set
        {
            player = value;
        }
        get
        {
            // Same find-or-instantiate lookup as GameUI, using the Player prefab.
            if (player == null)
            {
                if (FindObjectOfType<Player>())
                {
                    player = FindObjectOfType<Player>();
                }
                else
                {
                    player = Instantiate<Player>(Resources.Load<Player>("Prefabs/Player"));
                }
            }
            return player;
        }
    }
    public static CinemachineBrain Camera
    {
        get
        {
            // Finds an existing CinemachineBrain or instantiates the camera prefab, then caches it
            // in cam.
            if (cam == null)
            {
                if (FindObjectOfType<CinemachineBrain>())
                {
                    cam = FindObjectOfType<CinemachineBrain>();
                }
                else
                {
                    cam = Instantiate<CinemachineBrain>(Resources.Load<CinemachineBrain>("Prefabs/Camera"));
                }
            }
            return cam;
        }
    }
    public static bool playerIsValid
    {
        get
        {
            return player != null;
        }
    }
    //end Player
    static CinemachineBrain cam;

    //start AgentManager
    static AgentManager agentmanager;
    public static AgentManager AgentManager
    {
        get
        {
            // Logs an error and returns null until Initialize assigns it.
            if (agentmanager == null)
            {
                Debug.LogError("Trying to call the AgentManager before it's initialized");
                return null;
            }
            return agentmanager;
        }
        set
        {
            agentmanager = value;
        }
    }
    //end AgentManager

    //start Coins
    static CoinManager coins;
    public static CoinManager Coins
    {
        get
        {
            // Only searches the scene and never instantiates; it returns null with a warning when
            // no CoinManager exists, and Initialize creates one only when useCoins is set.
            if (coins == null)
            {
                if (FindObjectOfType<CoinManager>())
                {
                    coins = FindObjectOfType<CoinManager>();
                }
                else
                {
                    Debug.LogWarning("CoinManager is called but can't be found. Check if 'Use Coins' is enabled on GameManager");
                }
            }
            return coins;
        }
    }
    public static bool coinManagerIsValid
    {
        get
        {
            return coins != null;
        }
    }
    //end coins

    //start Lighting
    static Lighting lighting;
    public static Lighting Lighting
    {
        get
        {
            // Lighting and SeasonManager only search the scene and return null when the object is
            // absent.
            if(lighting == null && FindObjectOfType<Lighting>())
            {
                lighting = FindObjectOfType<Lighting>();
            }
            return lighting;
        }
        set
        {
            lighting = value;
        }
    }
    public static bool lightingIsValid
    {
        get
        {
            return lighting != null;
        }
    }
    //end Lighting

    //start SeasonManager
    static SeasonManager season;
    public static SeasonManager SeasonManager
    {
        get
        {
            if(season == null && FindObjectOfType<SeasonManager>())
            {
                season = FindObjectOfType<SeasonManager>();
            }
            return season;
        }
    }
    //end SeasonManager

    //start AchievementManager
    static AchievementManager achievement;
    public static AchievementManager AchievementManager
    {
        get
        {
            // Assigned only in Initialize, so it is null before that runs.
            return achievement;
        }
    }
    //end AchievementManager

    //start SeasonManager
    public static bool seasonIsValid
    {
        get
        {
            return season != null;
        }
    }
    //end SeasonManager

    //start Scenario
    static string _scenario;
    public static string scenario
    {
        get
        {
            // Cached after the first read; when empty or null it is read from the stored options,
            // with "base" used if the stored value is empty.
            if(_scenario == string.Empty || _scenario == null)
            {
                string _s = App.Options.LoadString("scenario");
                if(_s == string.Empty)
                {
                    _s = "base";
                }
                _scenario = _s;
                return _s;
            } else
            {
                return _scenario;
            }
        }
        set
        {
            // Setting also saves the value to options, so the choice persists.
            _scenario = value;
            App.Options.SaveString("scenario", value);
        }
    }
    //end Scenario

    //start Awake
    public void Awake()
    {
        // self is assigned before Initialize, so code running inside Initialize can already reach
        // this instance.
        self = this;
        Initialize();
    }
    //end Awake

    //start Initialize
    public void Initialize()
    {
        // Cleared here; if anything sets it during loading, Initialize returns right after the
        // scenario's PostLoad and skips the rest.
        abort = false;
        bool skipStart = false;
        // Create a new Game
        Game = new Game();
        AgentManager = new AgentManager();
        // Create lighting
        lighting = Lighting;
        // create achievements
        achievement = new AchievementManager();
        // Prepare setups
        SetupManager sm = new SetupManager();
        // The scenario script may be null; PostLoad and Start are called only when it exists.
        Scenario scriptableScenario = sm.LoadScenarioScript();
        LoadManager lm = new LoadManager(scriptableScenario);

        // The coin manager prefab is loaded only when useCoins is set; otherwise the Coins getter
        // finds none and warns.
        if (useCoins)
        {
            coins = Instantiate(Resources.Load<CoinManager>("CoinManager"));
        }

        // A save is loaded only when autoload is on, a save is pending and Load succeeds; the &&
        // chain means Load is not attempted unless the first two hold. A restored game sets
        // skipStart so first-run objectives and events are not started again; otherwise the shop
        // is built from Game.currentsetup.
        if (autoLoadShopFromSave && App.SaveManager.ToLoad() != string.Empty && App.SaveManager.Load(App.SaveManager.GetSaveName()))
        {
            //start gameLoad
            App.SaveManager.saveholder.Load();
            skipStart = true;
            //end gameLoad
        }
        else
        {
            LoadFromSetup();
        }

        // PostLoad runs for both saved and fresh games.
        if (scriptableScenario != null)
        {
            scriptableScenario.PostLoad();
        }

        if (abort)
        {
            return;
        }

        bool startNPC = false;
        // Fresh game only: unlock the level's objectives, start the first event with id "spring",
        // run the scenario's Start and begin the "payment" objective.
        if (!skipStart)
        {
            startNPC = true;
            Shop.shoplevel.UnlockObjectives();

            foreach (GameEvent evt in Game.events)
            {
                if (evt.id == "spring") // main has spring as starting event
                {
                    evt.Start(false);
                    break;
                }
            }
            if (scriptableScenario != null)
            {
                scriptableScenario.Start();
            }
            ObjectiveManager.StartObjective("payment");
        }

        GameUI.ShowNotifications(true);
        GameUI.stock.UpdateStorageAppearances();
        GameUI.stock.InitGUIStock();
        // initdone is set one frame later, so unlocks made during initialization and that first
        // frame are not queued.
        DelayMethod(() =>
        {
            initdone = true;
        });
        // Only fresh games outside test scenes get here. checkEventSelect is a local false, so
        // editor runs skip the tutorial and add 10000 money, while builds load the PreGame scene
        // additively and start the tutorial.
        if (startNPC && !testScene)
        {
            bool checkEventSelect = false;
            if (Application.isEditor && !checkEventSelect)
            {
                //start tutorialSkip
                Game.SkipTutorial();
                Shop.ModMoney(10000);
                //end tutorialSkip
            }
            else if (Application.isEditor)
            {
                ObjectiveManager.StartTutorial();
            }
            else
            {
                SceneManager.LoadScene("PreGame", LoadSceneMode.Additive);
                ObjectiveManager.StartTutorial();
            }

        }

        Analytics.ShopLoaded();
        App.Audio.StartAmbience();
        App.Options.ApplySettings();
        // App.self may be null, so rich presence is updated only when it exists.
        if (App.self != null)
        {
            App.self.UpdateRichPresence("Decorating shop", string.Empty);
        }
    }
    //end Initialize



    //start Update
    public void Update()
    {
        // Order is game clock and input first, then agents, then shop.
        Game.Update();
        AgentManager.Update();
        Shop.Update();
    }
    //end Update

    //start LoadFromSetup
    private void LoadFromSetup()
    {
        // Reads Game.currentsetup, which the __setups setter assigns; with generateShopLayout the
        // default layout is placed.
        Shop = new Shop(Game.currentsetup);
        Shop.Grid = new Layout(Game.currentsetup);
        if (generateShopLayout)
        {
            Shop.Grid.InitialSetup(); // SET DEFAULT SHOP
        }
    }
    //end LoadFromSetup

    //start StartDelayAccept
    public void StartDelayAccept()
    {
        StartCoroutine(DelayAccept());
    }
    //end StartDelayAccept

    //start DelayAccept
    public IEnumerator DelayAccept()
    {
        // Waits one frame before accepting the grid layout.
        yield return 0;
        Shop.Grid.Accept();
    }
    //end DelayAccept

    //start Gizmos
    public void OnDrawGizmos()
    {
        // Checks the field so the getter's error log is not hit when nothing has been initialized.
        if (agentmanager != null)
        {
            AgentManager.OnDrawGizmos();
        }
    }
    //end Gizmos

    //start DelayMethod
    public void DelayMethod(Action func)
    {
        StartCoroutine(DelayMe(func));
    }
    //end DelayMethod

    //start DelayMe
    public IEnumerator DelayMe(Action func)
    {
        // yield return 0 resumes on the next frame, so func runs one frame after DelayMethod.
        yield return 0;
        func();
    }
    //end DelayMe

    // Wipe
    //start Destroy
    public void OnDestroy()
    {
        // Static fields outlive the scene, so they are cleared here; otherwise the next
        // GameManager would see objects from the destroyed session. initdone is reset so the next
        // Initialize defers it again.
        Shop = null;
        AgentManager = null;
        coins = null;
        Game = null;
        gameUI = null;
        Player = null;
        season = null;
        Counter.Wipe();
        Game.skiptutorial = false;
        _scenario = string.Empty;
        initdone = false;
    }
    //end Destroy

    public void InitializeInteractables()
    {
    }

}
