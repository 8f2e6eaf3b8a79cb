/*
 * Keeps a stack of open GUIBase windows in uiList, with the newest and focused one at index 0, and
 * builds the game's menus, radial menus, confirmations and HUD indicators on top of it. Each Open
 * method instantiates a prefab, fills it with tabs, buttons and prompts, and pushes it through
 * InsertUI. InsertUI unfocuses the previous top window, focuses the new one and hides the world
 * hint and selection labels. Windows leave through Close, CloseNow, CloseAll or CloseAllNow, all
 * of which end in RemoveUI or a cleared list. When the stack becomes empty, player movement,
 * camera orbit and the hint are restored and Time.timeScale, which most menus set to 0, goes back
 * to 1.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using InControl;
using TMPro;

/// <summary>
/// <b>Singleton object.</b> Implements the game's GUI and handles all the various ui windows .
/// To add a new main focus window type, simply add it to <see cref="GUIBase"/> base class, and implementent via a new class. Benefits include auto close
/// on gameevent on all ui windows e.g. at new day cycle, and also same ui focus logic apply. All other setting are recomened have the type as base class GUI.
/// @see GUI Base class provides auto focus logic.
/// </summary>
public class GameUI : MonoBehaviour
{
    public EventSystem eventSystem;
    public CanvasScaler canvasScaler;
    [SerializeField] private Prompts promptsPrefab;
    private Prompts _prompts = null;
    public Prompts Prompts
    {
        get
        {
            // Resolved lazily and cached. An existing global Prompts instance is preferred, and
            // the prefab is only instantiated under this transform when none exists. Because
            // Prompts is a UnityEngine.Object, a destroyed cached instance compares equal to null,
            // so the lookup runs again.
            if (_prompts == null) 
            {
                // Inside this class the bare name Prompts means this property, so global:: is
                // needed to reach the type's static member.
                if (global::Prompts._ == null)
                {
                    _prompts = Instantiate(promptsPrefab, transform);
                }
                else
                {
                    _prompts = global::Prompts._;
                }
            }
            return _prompts;
        }
    }
    [Header("Prompts")]
    public bool usePrompts = false;

    [Header("UI Elements")]
    public List<GUIBase> uiList = new List<GUIBase>(); // list of GUI windows

    /// <summary>
    /// Must be unique to the base window type class, and not in conflict with GUIBase derived class properties. Just add the ui object here, and enable
    /// it via the singleton instance with convinient access property within the class.
    /// </summary>
    #region UIBase related properties 
    [Header("References")]
    public Menu menu;
    /// <summary>
    /// Each of these fields holds the latest window of its kind. The Open methods for Menu,
    /// AnvilGame and CraftingProgress close the existing instance before replacing it. Confirmation
    /// only overwrites the reference, so several confirmations can be stacked while only the last
    /// one is referenced here.
    /// </summary>
    public AnvilGame anvilGame;
    public CraftingProgress craftingProgress;
    public GUIConfirmation confirmation;
    public GUIGameMenu gameMenu;
    public GUIGameSaving saving;
    #endregion

    [Header("References (pre-assigned)")]
    public Button closeAllButton;
    public CostIndicator costIndicator;
    public GUIWorldLabel selectionInfo, hint;
    public GUIDate date;
    public GUIMoney money;
    public GUIStock stock;
    public GUIDayTimer dayTimer;
    public GUINotifications notification;
    public GUISwatch swatch;
    public ObjectivesHUD objectivesHUD;
    public EventsHUD eventsHUD;
    public GUIFurnitureSlots displaySlots;
    public CustomerHUDManager customerUI;
    public PlayerHUD playerHUD;

    public GUIFurniture _furniture = null;
    /// <summary>
    /// Read-only view of _furniture. OpenGameMenu, OpenOptionsRadial and OpenActiveEvents read it
    /// to stop an active furniture window before opening their own.
    /// </summary>
    [HideInInspector] public GUIFurniture furnitureGUI
    {
        get
        {
            return _furniture;
        }
    }
    public bool IsActive
    {
        get
        {
            return uiList.Count > 0;
        }
    }
    public bool IsActiveUI(GUIBase b)
    {
        // The && is evaluated before ?:, so this reads as (IsActive && b == uiList[0]).
        // Short-circuiting means uiList[0] is only indexed when the list is non-empty.
        return IsActive && b == uiList[0] ? true : false;
    }

    [Header("Level References (pre-assigned)")]
    public GUILevelHUD shopLevel;
    public GUILevelHUD appealLevel;
    public GUIUpgradeShopReminder upgradeShopReminder;

    /// <summary>
    /// Hashed once here so the calls in ToggleUI and TutorialUI avoid a string lookup on every
    /// call.
    /// </summary>
    int showID = Animator.StringToHash("Show");
    int tutorialID = Animator.StringToHash("Tutorial");
    /// <summary>
    /// Ids of locked unlockable walls the player has already seen in the unlock menu.
    /// OpenOptionsRadial only raises the unlock button's notification layer for walls that are not
    /// in this list. The list lives only in memory.
    /// </summary>
    List<string> seenUnlocks = new List<string>();

    [Header("Prefabs")]
    [SerializeField] private Menu menuPrefab;
    [SerializeField] private RadialMenu radialMenuPrefab;
    [SerializeField] private AnvilGame anvilGamePrefab;
    [SerializeField] private CraftingProgress craftingProgressPrefab;
    [SerializeField] private GUIConfirmation confirmationPrefab;
    [SerializeField] private GUIGameMenu gameMenuPrefab;
    [SerializeField] private GUIGameSaving savingPrefab;
    [SerializeField] private GUIFurniture furniturePrefab;

    public Animator anim;

    void Start()
    {
        // Init money label:
        if (GameManager.shopIsValid)
        {
            // Runs only when GameManager reports a valid shop, so the money and date labels start
            // out showing the current shop state.
            money.label.text = GameManager.Shop.money.ToString();
            GameManager.GameUI.date.UpdateLabel();
        }
    }
    public Menu OpenInventory()
    {
        // The sum adds the item counts of every inventory category. For example, {a: [], b: []}
        // sums to 0. With no items and no non-null "furniture" entry, a time-stopping confirmation
        // is shown and null is returned, so callers must handle a null menu.
        if (GameManager.Shop.inventory == null || GameManager.Shop.inventory.Sum(cat => cat.Value.Count) == 0)
        {
            if (!GameManager.Shop.furniture.ContainsKey("furniture") || GameManager.Shop.furniture["furniture"] == null)
            {
                Confirmation(Translator.Translate("nothingInInventory"), true);
                return null;
            }
            // else continue ahead as player has furnitures left to sell
        }

        // Open inventory:
        Menu menu = OpenMenu(Translator.Translate("inventory"), true);

        // Add tabs:
        if (GameManager.Shop.inventory != null && GameManager.Shop.inventory.Count > 0)
        {
            // This tests the number of categories, not items. An inventory whose categories are
            // all empty still gets an items tab when the method continues only because furniture
            // exists.
            MenuTab invTab = menu.AddTab(Translator.Translate("items"));
            invTab.AddOptions(false).ShowInventoryItems();
            invTab.AddPreview();
        }

        // Cancel:
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                // The Cancel prompt delegates to the window's own Close.
                menu.Close();
            }
        );

        // When inventory is closed:
        menu.onClose += () =>
        {
            // Reopens the options radial when the inventory is closed. This handler does not touch
            // Time.timeScale; time resumes only when a close routine finds uiList empty.
            OpenOptionsRadial();
            App.Audio.InventoryClose();
        };

        // Pauses the game while the window is open. Menus opened this way rely on their onClose
        // handler or on the stack emptying to resume.
        Time.timeScale = 0;

        return menu;
    }

    public Menu OpenOverview(bool optionsAfterClose)
    {
        // Open inventory:
        Menu menu = OpenMenu(Translator.Translate("overview"), true);

        // Add tabs:
        if (GameManager.Shop.inventory != null && ProjectUtility.NonZeroDict(GameManager.Shop.inventory).Sum(cat => cat.Value.Count) > 0)
        {
            // The items tab is added only when the summed count over
            // ProjectUtility.NonZeroDict(inventory) is positive. Because of that, the index of the
            // later tabs shifts by one depending on this check.
            MenuTab invTab = menu.AddTab(Translator.Translate("items"));
            invTab.AddOptions(false).ShowInventoryItems();
            invTab.AddPreview();
        }

        // The objectives and events tabs are always added. The events tab is therefore at index 1
        // without items and at index 2 with items, which is why OpenActiveEvents looks it up by
        // label.
        MenuTab objTab = menu.AddTab(Translator.Translate("objectives"));
        objTab.AddOptions(false).ShowObjectives();

        MenuTab evTab = menu.AddTab(Translator.Translate("events"));
        evTab.AddOptions(false).ShowActiveEvents();

        // Cancel:
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                menu.Close();
            }
        );

        // When inventory is closed:
        menu.onClose += () =>
        {
            // The radial menu passes true here so the options radial returns after closing, while
            // OpenActiveEvents passes false.
            if (optionsAfterClose) OpenOptionsRadial();
            App.Audio.InventoryClose();
            Time.timeScale = 1;
        };

        Time.timeScale = 0;

        return menu;
    }


    public void OpenGameMenu()
    {
        // An in-progress furniture placement (a running setShopObjectRoutine) is stopped before
        // the game menu takes focus.
        if (furnitureGUI.isActive && furnitureGUI.setShopObjectRoutine != null)
        {
            furnitureGUI.Disable();
        }
        // Works as a toggle. With no game menu, one is created, the game is paused and the menu is
        // pushed. If the menu is on top, it is closed. If it exists but another window is on top,
        // nothing happens. After Close destroys it, Unity's null comparison makes it count as null
        // again, so the next call reopens it.
        if (gameMenu == null)
        {
            gameMenu = Instantiate(gameMenuPrefab, transform, false);
            Time.timeScale = 0;
            InsertUI(gameMenu);
        }
        else if (gameMenu != null && uiList[0] == gameMenu)
        {
            // Closing it through Close removes it one frame later. If the stack empties,
            // CloseNextFrame sets timeScale back to 1.
            Close(gameMenu);
        }
    }

    public Menu OpenMenu(string title, bool showInfo = false)
    {
        // Only one Menu is referenced at a time. The old one is closed with the deferred Close, so
        // it stays in uiList for one more frame while the new menu is inserted at index 0. When
        // the old one's RemoveUI runs, the new menu is still on top and gets refocused.
        if (menu)
        {
            Close(menu);
        }
        menu = Instantiate(menuPrefab, transform, false);
        menu.title.text = title;
        menu.infoGroup.SetActive(showInfo);
        // overrideSorting must be on for the nested canvas's sortingOrder of 10 to take effect,
        // which draws menus above other UI canvases.
        menu.canvas.overrideSorting = true;
        menu.canvas.sortingOrder = 10;
        InsertUI(menu);
        return menu;
    }


    public Menu OpenAssetMenu()
    {
        Menu menu = OpenMenu("Assets", true);

        // Shop tab:
        MenuTab shopTab = menu.AddTab(Translator.Translate("items"));
        MenuOptions opts = shopTab.AddOptions(false);
        // The button adds ten independent deep copies of every item definition to the shop
        // inventory.
        opts.CreateButton
        (
            () =>
            {
                foreach (Item iteminfo in GameManager.Game.items)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        GameManager.Shop.AddItem(iteminfo.DeepCopy());
                    }
                };
            }
        ).SetLabel("All Items", 10);
        // The title "Assets" and the wall and floor tab labels are literal strings, not
        // translation keys. This menu is opened from the debug button list.
        opts.ShowAllItems();
        shopTab.AddPreview();

        // Furniture tab:
        MenuTab furTab = menu.AddTab(Translator.Translate("furniture"));
        furTab.AddOptions(false).ShowAllFurniture();
        furTab.AddPreview();

        // Wall tab:
        MenuTab wallTab = menu.AddTab("Walls");
        wallTab.AddOptions(false).ShowAllWalls();
        wallTab.AddPreview();

        // Floors:
        MenuTab floorTab = menu.AddTab("Floors");
        floorTab.AddOptions(false).ShowAllFloors();
        floorTab.AddPreview();

        Time.timeScale = 0;

        return menu;
    }

    public Menu OpenBuyMenu(bool optionsAfterClose = false)
    {
        Menu menu = OpenMenu(Translator.Translate("buy"), true);
        // The menu is widened to 600 for the furniture tabs below.
        menu.Width(600);

        if (GameManager.Game.FurnitureByCategory["furniture"] != null)
        {
            // Counter Furniture:
            if (GameManager.Game.FurnitureByCategory["furniture"].Any(f => f.unlocked && f.unique && !GameManager.Shop.uniques.Contains(f.type)))
            {
                // Counter furniture is offered only if at least one entry is unlocked, marked
                // unique and not already in the shop's uniques. The other categories below only
                // need any unlocked entry.
                MenuTab counterTab = menu.AddTab(Translator.Translate("counter"));
                counterTab.AddOptions(false).ShowAvailableFurniture("furniture");
                counterTab.AddPreview();
            }
        }
        // Display Furniture:
        if (GameManager.Game.FurnitureByCategory["display"] != null)
        {
            // Each category tab is built the same way: one options list filtered by the category
            // key and one preview.
            if (GameManager.Game.FurnitureByCategory["display"].Any(f => f.unlocked))
            {
                MenuTab counterTab = menu.AddTab(Translator.Translate("display"));
                counterTab.AddOptions(false).ShowAvailableFurniture("display");
                counterTab.AddPreview();
            }
        }
        // Work Furniture:
        if (GameManager.Game.FurnitureByCategory["craftingStation"] != null)
        {
            if (GameManager.Game.FurnitureByCategory["craftingStation"].Any(f => f.unlocked))
            {
                MenuTab workTab = menu.AddTab(Translator.Translate("craftingTab"));
                workTab.AddOptions(false).ShowAvailableFurniture("craftingStation");
                workTab.AddPreview();
            }
        }
        // Storage Furniture:
        if (GameManager.Game.FurnitureByCategory["storage"] != null)
        {
            if (GameManager.Game.FurnitureByCategory["storage"].Any(f => f.unlocked))
            {
                MenuTab storageTab = menu.AddTab(Translator.Translate("storage"));
                storageTab.AddOptions(false).ShowAvailableFurniture("storage");
                storageTab.AddPreview();
            }
        }
        // Decoration Furniture:
        if (GameManager.Game.FurnitureByCategory["decoration"] != null)
        {
            if (GameManager.Game.FurnitureByCategory["decoration"].Any(f => f.unlocked))
            {
                MenuTab decorTab = menu.AddTab(Translator.Translate("decoration"));
                decorTab.AddOptions(false).ShowAvailableFurniture("decoration");
                decorTab.AddPreview();
            }
        }
        // Other Furniture:
        if (GameManager.Game.FurnitureByCategory["other"] != null)
        {
            if (GameManager.Game.FurnitureByCategory["other"].Any(f => f.unlocked))
            {
                MenuTab otherTab = menu.AddTab(Translator.Translate("other"));
                otherTab.AddOptions(false).ShowAvailableFurniture("other");
                otherTab.AddPreview();
            }
        }

        // check to display no-tab-to-buy label
        if (menu.tabs.Count == 0)
        {
            // This branch only runs with zero tabs, so the argument here is always false and the
            // info group is hidden. The "nothingToBuy" label is shown in its place.
            menu.infoGroup.SetActive(menu.tabs.Count > 0);
            menu.noTabsLabel.text = Translator.Translate("nothingToBuy");
            menu.noTabsLabel.gameObject.SetActive(true);
        }

        // Cancel:
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                menu.Close();
            }
        );

        menu.onClose += () =>
        {
            // The options radial only returns if the caller asked for it and the player is not now
            // placing an object, for example one just bought from this menu.
            if (!GameManager.Player.isPlacingAnObject && optionsAfterClose)
            {
                OpenOptionsRadial();
            }
            App.Audio.InventoryClose();
            // Closing the buy menu resumes time directly, without waiting for the stack to empty.
            Time.timeScale = 1;
        };

        Time.timeScale = 0;
        return menu;
    }

    public Menu OpenUnlockMenu(bool optionsAfterClose)
    {
        Menu menu = OpenMenu(Translator.Translate("unlock"), true);
        menu.Width(600);

        // Shop tab:
        MenuTab shopTab = menu.AddTab(Translator.Translate("shop"));
        // Each tab lists the unlock options for its category and then its locked entries. The
        // "shop" tab uses the "wall" category.
        MenuOptions shopOpt = shopTab.AddOptions(false);
        shopOpt.ShowUnlockOptions("wall");
        shopOpt.ShowLocked("wall");
        shopTab.AddPreview();

        // Furniture tab:
        MenuTab furTab = menu.AddTab(Translator.Translate("furniture"));
        MenuOptions furOpt = furTab.AddOptions(false);
        furOpt.ShowUnlockOptions("furniture");
        furOpt.ShowLocked("furniture");
        furTab.AddPreview();

        // Decoration tab:
        MenuTab decorTab = menu.AddTab(Translator.Translate("decoration"));
        MenuOptions decorOpt = decorTab.AddOptions(false);
        decorOpt.ShowUnlockOptions("decoration");
        decorOpt.ShowLocked("decoration");
        decorTab.AddPreview();

        // Floor tab:
        MenuTab floorTab = menu.AddTab(Translator.Translate("floor"));
        MenuOptions floorOpt = floorTab.AddOptions(false);
        floorOpt.ShowUnlockOptions("floor");
        floorOpt.ShowLocked("floor");
        floorTab.AddPreview();

        // Cancel:
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                menu.Close();
            }
        );

        menu.onClose += () =>
        {
            // Same close pattern as the buy menu: optionally return to the radial, play the close
            // sound and resume time.
            if (optionsAfterClose) OpenOptionsRadial();
            App.Audio.InventoryClose();
            Time.timeScale = 1;
        };

        Time.timeScale = 0;
        return menu;
    }

    public Menu OpenBuyItemsMenu(List<Wishlist> itemsForSale, bool instant, UnityEngine.Events.UnityAction acceptCallback = null, bool isorder = false)
    {
        // The same window serves instant purchases and deliveries. The instant flag chooses the
        // title here and the purchase branch inside buyAction.
        Menu menu = OpenMenu(instant ? Translator.Translate("buyItems") : Translator.Translate("itemDelivery"));
        // The tab label "allItems" is passed as is, without translation.
        MenuTab tab = menu.AddTab("allItems");
        MenuOptions opts = tab.AddOptions(false);
        menu.Width(540);

        // Sorts the caller's list in place, ascending by each item definition's orderprice.
        itemsForSale.Sort((a, b) => GameManager.Game.Items[a.id].orderprice.CompareTo(GameManager.Game.Items[b.id].orderprice));

        // buyAction captures this variable, not its value, so it sees the list returned by
        // opts.BuyItems once it is reassigned after the action is built.
        List<Wishlist> shoppingList = new List<Wishlist>();
        UnityEngine.Events.UnityAction buyAction = () =>
        {
            // Buy selected items:
            int cost = 0;
            List<Item> items = new List<Item>();
            foreach (var item in shoppingList)
            {
                // Each wishlist entry expands into amount deep copies, and cost is charged from
                // the entry's price. For example, amount 3 at price 20 adds three items and 60 to
                // the cost. Entries with amount 0 add nothing.
                for (int i = item.amount; i > 0; i--)
                {
                    items.Add(GameManager.Game.Items[item.id].DeepCopy());
                    cost += item.price;
                }
            }
            // Abort if not enough money:
            if (cost > GameManager.Shop.money)
            {
                Confirmation(Translator.Translate("notEnoughMoney"));
                return;
            }

            // Buy/Order items:
            if (instant)
            {
                // Instant purchases go straight into the inventory and fire the "delivered"
                // objective trigger once per purchase, not per item.
                foreach (Item item in items)
                {
                    GameManager.Shop.AddItem(item);
                }
                ObjectiveManager.HandleTrigger("delivered", 1);
            }
            else
            {
                // Create traders based on the amount of traveling items:
                Counter.AddNewTrader(items);

                // Counter.AddNewTrader runs before this check, so it also receives an empty list.
                // Only a non-empty order either shows the delivery notice (shop closed or closing)
                // or spawns a delivery right away (shop open).
                if (items.Count > 0)
                {
                    // Spawn delivery or show info about delivery timeframe/start day:
                    if (GameManager.Shop.state == Shop.State.Close || GameManager.Shop.state == Shop.State.Closing)
                    {
                        GameManager.GameUI.Confirmation(Translator.Translate("deliveryAccept"));
                    }
                    else if (GameManager.Shop.state == Shop.State.Open)
                    {
                        Counter.SpawnDelivery();
                    }
                    ObjectiveManager.HandleTrigger("orderplaced", 1);
                }
                else if (items.Count == 0)
                {
                    // An empty order gets a notice, and the menu stays open because of the item
                    // check below.
                    GameManager.GameUI.Confirmation(Translator.Translate("noItemsSelected"));
                }
            }
            Analytics.TrackStat("bought", items.Count);
            // Money is only changed for a non-zero cost, so item entries priced at 0 leave the
            // balance untouched.
            if (cost != 0) GameManager.Shop.ModMoney(-cost);

            // The menu is closed only after a non-empty purchase, so an empty selection keeps the
            // menu open for another try.
            if (items.Count > 0 && GameManager.GameUI.menu != null)
            { // make sure player has actually bought something, before closing.
                GameManager.GameUI.menu.Close();
            }
            if (GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
            // The callback runs after any purchase that passed the money check, including one with
            // zero items.
            if (acceptCallback != null) acceptCallback();
        };

        shoppingList = opts.BuyItems(itemsForSale, buyAction);
        menu.summary.gameObject.SetActive(true);
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                menu.Close();
            }
        );
        // Only the Accept label differs between an order and a buy. Both use the same buyAction as
        // the in-menu button.
        menu.prompts.Accept((isorder)? Translator.Translate("order"):Translator.Translate("buy"), buyAction);
        menu.prompts.gameObject.SetActive(true);

        menu.onClose += () =>
        {
            App.Audio.InventoryClose();
        };

        Time.timeScale = 0;

        return menu;
    }

    public void OpenActiveEvents()
    {
        if (furnitureGUI.isActive)
        {
            furnitureGUI.Disable();
        }
        // false keeps the options radial from reopening when this overview closes.
        Menu overview = OpenOverview(false);
        foreach(MenuTab tab in overview.tabs)
        {
            // The events tab's index depends on whether an items tab was added, so it is found by
            // comparing translated labels. If several tabs matched, the last one would be
            // selected.
            if(tab.label.text == Translator.Translate("events"))
            {
                overview.Tab = overview.tabs.IndexOf(tab);
            }
        }
    }

    /// <summary>
    /// Pauses time like the other menus but registers no Cancel prompt or onClose handler. It
    /// relies on the generic close paths to restore time.
    /// </summary>
    public Menu OpenObjectivesLog()
    {
        Menu menu = OpenMenu(Translator.Translate("objectives"), true);
        MenuTab objTab = menu.AddTab("objectives");
        objTab.AddOptions(false).ShowObjectives();

        Time.timeScale = 0;
        return menu;
    }
    public Menu OpenShopBuilderMenu()
    {
        // Tab order is fixed: floor 0, wall 1, entrance 2. ShopbuilderFloors and ShopbuilderWalls
        // select tabs by these indices. This menu does not change Time.timeScale.
        Menu menu = OpenMenu(Translator.Translate("shopbuilder"), true);

        // Floor tab:
        MenuTab floorTab = menu.AddTab(Translator.Translate("floor"));
        floorTab.AddOptions(true).ShowUnlockedFloors();
        floorTab.AddPreview();

        // Wall tab:
        MenuTab wallTab = menu.AddTab(Translator.Translate("wall"));
        wallTab.AddOptions(true).ShowUnlockedWalls();
        wallTab.AddPreview();

        // Entrance tab:
        MenuTab doorTab = menu.AddTab(Translator.Translate("entrance"));
        doorTab.AddOptions(true).ShowUnlockedEntrances();
        doorTab.AddPreview();

        // Cancel:
        menu.prompts.Cancel
        (
            Translator.Translate("close"),
            () =>
            {
                menu.Close();
            }
        );

        menu.onClose += () =>
        {
            App.Audio.InventoryClose();
        };

        return menu;
    }

    public RadialMenu CreateRadial(Transform followObject = null)
    {
        // The optional transform makes the radial follow a world object, for example the player.
        // The radial is pushed as a closable window.
        RadialMenu radial = Instantiate(radialMenuPrefab, transform, false);
        if (followObject)
        {
            radial.followObject.transformToFollow = followObject;
        }
        InsertUI(radial);
        return radial;
    }
    public void OpenOptionsRadial()
    {
        // Any running furniture placement is stopped before the radial opens.
        if (furnitureGUI.isActive && furnitureGUI.setShopObjectRoutine != null)
        {
            furnitureGUI.Disable();
        }
        RadialMenu radial = CreateRadial(GameManager.Player.transform);
        // SwitchViewMode() is invoked here while the radial is being built, and its return value
        // is passed as the button's action.
        var shopbuilder = radial.CreateSimpleButton(Translator.Translate("shopbuilder"), GameManager.Player.SwitchViewMode());
        shopbuilder.AddSprite(Shopkeeper.Icon.layout);
        // The layout editor is usable only while the shop is closed, and then only if the player
        // is allowed to edit the layout.
        shopbuilder.Usable = GameManager.Shop.IsOpen ? false : GameManager.Player.canEditShopLayout;
        // --
        var overview = radial.CreateSimpleButton(Translator.Translate("overview"), () =>
        {
            OpenOverview(true);
            Analytics.ScreenVisit("overview");
        });
        overview.AddSprite(Shopkeeper.Icon.objectives);
        overview.Usable = GameManager.Player.canOpenOverview;
        // --
        var buy = radial.CreateSimpleButton(Translator.Translate("buy"), () =>
        {
            OpenBuyMenu(true);
        });
        buy.AddSprite(Shopkeeper.Icon.buyItems);
        // Buying is only usable while the shop is closed.
        buy.Usable = GameManager.Shop.IsOpen ? false : true;

        if (!GameManager.Shop.IsOpen)
        {
            // show becomes true if any furniture entry in any category is still locked. The break
            // only leaves the inner loop, so the remaining categories are still scanned, but show
            // cannot go back to false.
            bool show = false;
            foreach (string cat in GameManager.Game.Furniture.Keys)
            {
                foreach (string key in GameManager.Game.Furniture[cat].Keys)
                {
                    if(!GameManager.Game.Furniture[cat][key].unlocked)
                    {
                        show = true;
                        break;
                    }
                }
            }
            var unlock = radial.CreateButton(Translator.Translate("unlock"), () => {
                OpenUnlockMenu(true);
                // Opening the unlock menu marks every locked unlockable wall as seen, so the
                // notification layer below is not raised for those walls next time.
                if(GameManager.Game.unlockablefurniture.ContainsKey("wall") && GameManager.Game.unlockablefurniture["wall"].Count > 0)
                {
                    foreach (string wall in GameManager.Game.unlockablefurniture["wall"])
                    {
                        if(!GameManager.Game.Furniture["wall"][wall].unlocked && !seenUnlocks.Contains(wall))
                        {
                            seenUnlocks.Add(wall);
                        }
                    }
                }
                Analytics.ScreenVisit("unlock");
            }, Shopkeeper.Icon.unlock);
            // The unlock button is usable only if something is still locked and the player is
            // allowed to open the unlock menu.
            unlock.Usable = show? GameManager.Player.canOpenUnlockMenu : false;
            //set notif on unlock icon if wall unlocks detected
            if (GameManager.Game.unlockablefurniture.ContainsKey("wall") && GameManager.Game.unlockablefurniture["wall"].Count > 0)
            {
                foreach (string wall in GameManager.Game.unlockablefurniture["wall"])
                {
                    if (!GameManager.Game.Furniture["wall"][wall].unlocked && !seenUnlocks.Contains(wall))
                    {
                        unlock.animator.SetLayerWeight(1, 1f);
                        break;
                    }
                }
            }
        }


        // The nested debug options are built only in development builds. In those builds the
        // radial also plays the inventory open and close sounds.
        if (Debug.isDebugBuild)
        {
            var debugNested = radial.NestedRadialButton("[DEBUG]\nOptions", DebugButtons);
            debugNested.graphic.color = Color.cyan;
            App.Audio.InventoryOpen();

            radial.onClose += () =>
            {
                App.Audio.InventoryClose();
            };
        }
    }

    public RadialMenu OpenShopBuilderRadial()
    {
        // Moves the grid selector far outside the scene so it is not visible while the radial is
        // open.
        GameManager.Shop.Grid.Selector.transform.position = new Vector3(-999, -999, -999);
        RadialMenu radial = GameManager.GameUI.CreateRadial();
        var apply = radial.CreateSimpleButton(Translator.Translate("applyChanges"), () =>
        {
            // AcceptChanges(true) applies the pending layout edits and AcceptChanges(false)
            // reverts them.
            GameManager.Shop.Grid.AcceptChanges(true);
        });
        apply.AddSprite(Shopkeeper.Icon.accept);

        var cancel = radial.CreateSimpleButton(Translator.Translate("cancelChanges"), () =>
        {
            GameManager.Shop.Grid.AcceptChanges(false);
        });
        cancel.AddSprite(Shopkeeper.Icon.cancel);

        var back = new GUIButtonConstructor(Translator.Translate("back"), () =>
        {
            GameManager.GameUI.uiList[0].Close();
        }, Shopkeeper.Icon.cancel);
        back.closeOnClick = false;

        var options = radial.CreateSimpleButton(Translator.Translate("options"), () =>
        {
            OpenShopBuilderMenu();
        });
        options.AddSprite(Shopkeeper.Icon.objectives);

        if (Debug.isDebugBuild)
        {
            var debugNested = radial.NestedRadialButton("[DEBUG]\nOptions", DebugButtons);
            debugNested.graphic.color = Color.cyan;
            App.Audio.InventoryOpen();

            radial.onClose += () =>
            {
                App.Audio.InventoryClose();
            };
        }
        Analytics.ScreenVisit("shop_builder");

        return radial;
    }


    private List<GUIButtonConstructor> DebugButtons
    {
        get
        {
            // A new list is built on every read, so the save and load entries always reflect the
            // save files present at that moment.
            List<GUIButtonConstructor> debugButtons = new List<GUIButtonConstructor>();

            // ASSETS: ---------------------------------
            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nAssets", () =>
            {
                OpenAssetMenu();
            }, Shopkeeper.Icon.inventory, false));
            // MONEY: ---------------------------------
            List<GUIButtonConstructor> moneyButtons = new List<GUIButtonConstructor>()
            {
                new GUIButtonConstructor("+100s", () =>
                {
                    GameManager.Shop.ModMoney(100, "Cheater");
                }, Shopkeeper.Icon.buyItems, false),
                new GUIButtonConstructor("+500s", () =>
                {
                    GameManager.Shop.ModMoney(500, "Cheater");
                }, Shopkeeper.Icon.buyItems, false),
                new GUIButtonConstructor("+10000s", () =>
                {
                    GameManager.Shop.ModMoney(10000, "Cheater");
                }, Shopkeeper.Icon.buyItems, false),
                new GUIButtonConstructor("-100s", () =>
                {
                    GameManager.Shop.ModMoney(-100, "Cheater");
                }, Shopkeeper.Icon.buyItems, false),
                new GUIButtonConstructor("-500s", () =>
                {
                    GameManager.Shop.ModMoney(-500, "Cheater");
                }, Shopkeeper.Icon.buyItems, false),
                new GUIButtonConstructor("-10000s", () =>
                {
                    GameManager.Shop.ModMoney(-10000, "Cheater");
                }, Shopkeeper.Icon.buyItems, false)
            };
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\n$$$", moneyButtons, Shopkeeper.Icon.buyItems));

            // ADD ITEMS: ---------------------------------
            List<GUIButtonConstructor> addItems = new List<GUIButtonConstructor>();

            // Quality buttons for an item appear only if the shop inventory already has a category
            // keyed by that item id. Each Quality enum value gets one button. Each foreach
            // iteration has its own quality variable, so each button adds a copy of its own
            // quality.
            if(GameManager.Shop.inventory.ContainsKey("hammer"))
            {
                foreach (Shopkeeper.Quality quality in System.Enum.GetValues(typeof(Shopkeeper.Quality)))
                {
                    addItems.Add(new GUIButtonConstructor("Add Hammer", () =>
                    {
                        GameManager.Shop.AddItem(GameManager.Game.Items["hammer"].DeepCopy(quality));
                    }, GameManager.Game.Items["hammer"].icon, 0, quality, false));
                }
            }
            if(GameManager.Shop.inventory.ContainsKey("axe"))
            {
                foreach (Shopkeeper.Quality quality in System.Enum.GetValues(typeof(Shopkeeper.Quality)))
                {
                    addItems.Add(new GUIButtonConstructor("Add Axe", () =>
                    {
                        GameManager.Shop.AddItem(GameManager.Game.Items["axe"].DeepCopy(quality));
                    }, GameManager.Game.Items["axe"].icon, 0, quality, false));
                }
            }

            // The group is always added, even when it is empty, and it takes its icon from the
            // "axe" item definition.
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nAdd Rare Items", addItems, GameManager.Game.Items["axe"].icon));
            //END OF ADD ITEMS------------------------------

            // Nested Buttons: ---------------------------------
            List<GUIButtonConstructor> nested1 = new List<GUIButtonConstructor>();
            // Builds a test tree: six buttons, each opening one button, which opens six leaf
            // buttons.
            for (int i = 0; i < 6; i++)
            {
                // i is copied into index because a for-loop variable is shared by all closures.
                // Without the copy, every leaf would log 6.
                int index = i;
                nested1.Add(new GUIButtonConstructor("Button " + i, () =>
                {
                    Debug.Log("Button " + index);
                }));
            }
            List<GUIButtonConstructor> nested0 = new List<GUIButtonConstructor>();
            for (int i = 0; i < 1; i++)
            {
                nested0.Add(new GUIButtonConstructor(true, "Button " + i, nested1));
            }
            List<GUIButtonConstructor> nested = new List<GUIButtonConstructor>();
            for (int i = 0; i < 6; i++)
            {
                nested.Add(new GUIButtonConstructor(true, "Button " + i, nested0));
            }
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nNested Buttons", nested, Shopkeeper.Icon.spade));

            // SAVE: ---------------------------------
            List<GUIButtonConstructor> saveButtons = new List<GUIButtonConstructor>();
            // last ends up as the highest numerically named save, and non-numeric names are
            // ignored. For example, files "1", "3" and "auto" give last = 3, so "New save" writes
            // "4".
            int last = 0;
            foreach (string savefile in App.SaveManager.GetAllSaveFiles())
            {
                saveButtons.Add(new GUIButtonConstructor("Save " + savefile, () =>
                {
                    App.SaveManager.Save(savefile);
                }, null, false));

                int id;
                if (int.TryParse(savefile, out id) && id > last)
                {
                    last = id;
                }
            }
            saveButtons.Add(new GUIButtonConstructor("New save", () =>
            {
                App.SaveManager.Save((last + 1).ToString());
            }, null, false));

            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nSave Shop", saveButtons, Shopkeeper.Icon.summer));

            // LOAD: ---------------------------------
            List<GUIButtonConstructor> loadButtons = new List<GUIButtonConstructor>();
            foreach (string filename in App.SaveManager.GetAllSaveFiles())
            {
                loadButtons.Add(new GUIButtonConstructor("Load " + filename, () =>
                {
                    App.SaveManager.StartLoad(filename);
                }, null, false));
            }
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nLoad Shop", loadButtons, Shopkeeper.Icon.winter));

            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nNew Shop", () =>
            {
                // Creates save slot 99, clears the init flag and reloads the "Game" scene so the
                // new shop is initialised from scratch.
                App.SaveManager.CreateNewSave(99);
                GameManager.initdone = false;
                SceneManager.LoadScene("Game");
            }, Shopkeeper.Icon.spring, false));

            // UNLOCK: ---------------------------------
            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nFill Unlock Menu", () =>
            {
                // Runs every shop level's unlock step, which fills the unlock menu without
                // changing the level.
                foreach (ShopLevel shoplevel in GameManager.Game.ShopLevels.Values)
                {
                    shoplevel.DoUnlock();
                }
            }, Shopkeeper.Icon.cancel, false));

            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nUnlock All", () =>
            {
                foreach (string item in GameManager.Game.Items.Keys)
                {
                    GameManager.Game.UnlockItem(item);
                }
                foreach (string cat in GameManager.Game.Furniture.Keys)
                {
                    foreach (string id in GameManager.Game.Furniture[cat].Keys)
                    {
                        GameManager.Game.UnlockFurniture(cat, id);
                    }
                }
                // Besides unlocking every item and furniture entry, this raises the shop's
                // maxlevel to 5.
                GameManager.Shop.maxlevel = 5;
            }, Shopkeeper.Icon.accept, false));
            // SHOP LEVEL: ---------------------------------
            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nAdd Shop Level", () =>
            {
                // Only if a next level is defined, customers are added one at a time until
                // customershelped reaches that level's requirement. Each step goes through
                // AddCustomerHelped, so any per-customer effects it has run for every added
                // customer.
                if (GameManager.Game.ShopLevels.ContainsKey(GameManager.Shop.shoplevel.level + 1))
                {
                    int customerhelped = GameManager.Game.ShopLevels[GameManager.Shop.shoplevel.level + 1].requiredcustomers;
                    while (GameManager.Shop.customershelped < customerhelped)
                    {
                        GameManager.Shop.AddCustomerHelped();
                    }
                }
            }, Shopkeeper.Icon.shoes, 0, Shopkeeper.Quality.Normal, false, false));
            // APPEAL LEVEL: ---------------------------------
            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nAdd Appeal Level", () =>
            {
                if (GameManager.Game.AppealLevels.ContainsKey(GameManager.Shop.appeallevel.level + 1))
                {
                    // Adds exactly the difference to the next level's threshold. For example,
                    // appeal 40 with a threshold of 100 adds 60. Nothing changes when no next
                    // level exists.
                    GameManager.Shop.ModAppeal(GameManager.Game.AppealLevels[GameManager.Shop.appeallevel.level + 1].appeal - GameManager.Shop.appeal);
                }
            }, Shopkeeper.Icon.tunic, 0, Shopkeeper.Quality.Normal, false, false));
            // BUY ITEMS: ---------------------------------
            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nBuy Items Menu", () =>
            {
                List<Wishlist> itemsForSale = new List<Wishlist>();
                foreach (string key in GameManager.Game.Items.Keys)
                {
                    // Lists every item definition with a Wishlist amount of 0 and opens the buy
                    // menu in instant mode.
                    itemsForSale.Add(new Wishlist(key, 0));
                }
                GameManager.GameUI.OpenBuyItemsMenu(itemsForSale, true);
            }, Shopkeeper.Icon.buyItems, false));

            // TRIGGER EVENT: ---------------------------------
            List<GUIButtonConstructor> eventSlots = new List<GUIButtonConstructor>();
            GameManager.Game.events.ForEach(gameEvent =>
            {
                // Each event button calls the event's ShouldStart.
                eventSlots.Add(new GUIButtonConstructor(Translator.Translate(gameEvent.id), () =>
                    gameEvent.ShouldStart(), ProjectUtility.ToIcon(gameEvent.id), false));
            });
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nTrigger Event", eventSlots, Shopkeeper.Icon.events));

            debugButtons.Add(new GUIButtonConstructor("[DEBUG]\nShopbuilder", () => {
                OpenShopBuilderMenu();
            }, Shopkeeper.Icon.layout, false));

            // TRIGGER OBJECTIVE: ---------------------------------
            List<GUIButtonConstructor> objectiveSlots = new List<GUIButtonConstructor>();
            foreach (var pair in GameManager.Game.objectives)
            {
                // Each objective value is cast to Objective, and its button calls Start(true).
                var objective = (Objective)pair.Value;
                objectiveSlots.Add(new GUIButtonConstructor(Translator.Translate(objective.id), () =>
                    objective.Start(true), ProjectUtility.ToIcon(objective.id), false));
            }
            debugButtons.Add(new GUIButtonConstructor(true, "[DEBUG]\nStart Objective", objectiveSlots, Shopkeeper.Icon.objectives));

            return debugButtons;
        }
    }


    /// <summary>
    /// To keep the refernce clean, avoid using a return object.
    /// </summary>
    public AnvilGame OpenAnvilGameGUI()
    {
        // Only one anvil game window is referenced at a time. An existing one is closed with a
        // delay before the new one is pushed.
        if (anvilGame)
        {
            Close(anvilGame);
        }
        anvilGame = Instantiate(anvilGamePrefab, transform, false);
        InsertUI(anvilGame);
        return anvilGame;
    }

    public CraftingProgress CraftingProgress(Transform followObject = null)
    {
        if (craftingProgress)
        {
            Close(craftingProgress);
        }
        craftingProgress = Instantiate(craftingProgressPrefab, transform, false);
        // Pushed with canClose false, so the close-all button stays hidden while crafting progress
        // is on top. The follow target is set after insertion.
        InsertUI(craftingProgress, false);
        if (followObject)
        {
            craftingProgress.followObject.transformToFollow = followObject;
        }
        return craftingProgress;
    }

    public GUIConfirmation Confirmation(string description, bool stopTime = false)
    {
        // Pushed with canClose false. Time is paused only when stopTime is requested, and the
        // stack resumes it once it empties.
        confirmation = Instantiate(confirmationPrefab, transform, false);
        confirmation.description.text = description;
        InsertUI(confirmation, false);
        App.Audio.ConfirmationWindow();
        if (stopTime) Time.timeScale = 0;
        return confirmation;
    }

    public void CostIndicator(Transform furnitureTransform, int cost)
    {
        // The following mode: the indicator tracks the given transform and its label is written
        // directly.
        costIndicator.gUIOnObject.enabled = true;
        costIndicator.gameObject.SetActive(true);
        costIndicator.gUIOnObject.transformToFollow = furnitureTransform;
        costIndicator.label.text = cost.ToString();
    }

    public void CostIndicator(Vector3 position, int cost)
    {
        // The fixed-position mode turns off the follow component so it does not override
        // SetPosition, then shows the cost and fades out.
        costIndicator.gUIOnObject.enabled = false;
        costIndicator.gameObject.SetActive(true);
        costIndicator.SetPosition(position);
        costIndicator.SetCost(cost);
        costIndicator.FadeOut();
    }

    public void CostIndicator(bool enable)
    {
        // Turns the indicator on or off and resets its label to "0" in white.
        costIndicator.gUIOnObject.enabled = enable;
        costIndicator.gameObject.SetActive(enable);
        costIndicator.label.text = 0.ToString();
        costIndicator.label.color = Color.white;
    }

    public void Saving()
    {
        if (saving == null)
        {
            // Created once and then only shown again. The saving indicator is never pushed onto
            // uiList, so it does not affect focus or time.
            saving = Instantiate(savingPrefab, transform, false);

        }
        saving.gameObject.SetActive(true);
    }

    IEnumerator RefreshPrompts()
    {
        // Resumes after the frame has rendered, by which point the Destroy issued in RemoveUI has
        // taken effect, so the prompts are rebuilt against the remaining windows.
        yield return new WaitForEndOfFrame();
        if (GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
    }

    public void ShowNotifications(bool dir)
    {
        notification.shownotifications = dir;
    }

    public void ShopbuilderFloors()
    {
        // Opens the shop builder only when no window is open, then selects tab 0 (floor) or tab 1
        // (wall) in the method below.
        if (!IsActive)
        {
            Menu shopbuilder = OpenShopBuilderMenu();
            shopbuilder.Tab = 0;
        }
    }
    public void ShopbuilderWalls()
    {
        if (!IsActive)
        {
            Menu shopbuilder = OpenShopBuilderMenu();
            shopbuilder.Tab = 1;
        }
    }

    /// <summary>
    /// Translate all Language-dependent GUI-Elements.
    /// </summary>
    public void Translate()
    {
        // The game menu exists only while it is open, so it is checked first. The HUD elements are
        // pre-assigned references and are always present.
        if (gameMenu != null)
        {
            gameMenu.Translate();
        }
        stock.Translate();
        shopLevel.Translate();
        appealLevel.Translate();
        date.UpdateLabel();
        objectivesHUD.Translate();
        hint.Translate();
        upgradeShopReminder.Translate();
    }

    /// <summary>
    /// Call on a ui object to close it from the UI list
    /// </summary>
    /// <param name="ui"></param>
    public void Close(GUIBase ui)
    {
        // The window loses focus at once, but it is removed one frame later through
        // CloseNextFrame.
        ui.UnFocusUI();
        StartCoroutine(CloseNextFrame(ui));
    }

    IEnumerator CloseNextFrame(GUIBase ui)
    {
        // Wait until next frame, so OnUIClose calls don't affect the input
        yield return null;

        // Close:
        RemoveUI(ui);
        // The player is restored only when the last window has closed. The selection label is
        // shown again only in Play view mode, with a nearby target, no placement in progress, and
        // input coming from a device binding such as a gamepad.
        if (uiList.Count == 0 && GameManager.playerIsValid)
        {
            GameManager.Player.EnableMovement();
            GameManager.Player.input.BlockCameraOrbit(false);
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play && GameManager.Player.awareness.closest != null && !GameManager.Player.isPlacingAnObject && App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                GameManager.Player.awareness.closest.ShowSelectionGUI();
            }
        }
        // This check is separate from the player one, so time resumes even when no valid player
        // exists.
        if (uiList.Count() == 0)
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// A synchronous version of Close and CloseNextFrame that also hides the selection label
    /// straight away.
    /// </summary>
    public void CloseNow(GUIBase ui)
    {
        ui.UnFocusUI();
        selectionInfo.Disable();
        // Close:
        RemoveUI(ui);
        if (uiList.Count == 0 && GameManager.playerIsValid)
        {
            GameManager.Player.EnableMovement();
            GameManager.Player.input.BlockCameraOrbit(false);
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play && GameManager.Player.awareness.closest != null && !GameManager.Player.isPlacingAnObject && App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                GameManager.Player.awareness.closest.ShowSelectionGUI();
            }
        }
        if(uiList.Count() == 0)
        {
            Time.timeScale = 1;
        }
    }

    public void CloseAll()
    {
        StartCoroutine(CloseAllNextFrame());
    }

    public void CloseAllNow()
    {
        closeAllButton.gameObject.SetActive(false);

        // Iterates over a copy so that uiList can change while the windows close.
        List<GUIBase> closeList = new List<GUIBase>();
        uiList.ForEach(delegate (GUIBase guibase)
        {
            closeList.Add(guibase);
        });

        closeList.ForEach(delegate (GUIBase guibase)
        {
            guibase.Close(false);
        });

        // Action/behavior after everything is closed:
        if (GameManager.playerIsValid && uiList.Count == 0)
        {
            GameManager.Player.EnableMovement();
            GameManager.Player.input.BlockCameraOrbit(false);
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play && GameManager.Player.awareness.closest != null && !GameManager.Player.isPlacingAnObject &&
                App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                GameManager.Player.awareness.closest.ShowSelectionGUI();
            }
            Time.timeScale = 1;
        }
    }

    IEnumerator CloseAllNextFrame()
    {
        // Wait until next frame, so OnUIClose calls don't affect the input:
        yield return null;

        // Close all windows:
        List<GUIBase> closeList = new List<GUIBase>();
        uiList.ForEach(delegate (GUIBase guibase)
        {
            closeList.Add(guibase);
        });

        closeList.ForEach(delegate (GUIBase guibase)
        {
            guibase.Close(false);
        });
        // Unlike CloseAllNow, the list is cleared explicitly here, and time is restored without
        // checking what the windows did.
        uiList.Clear();
        closeAllButton.gameObject.SetActive(false);
        hint.Enable();

        // Action/behavior after everything is closed:
        if (GameManager.playerIsValid)
        {
            GameManager.Player.EnableMovement();
            GameManager.Player.input.BlockCameraOrbit(false);
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play && GameManager.Player.awareness.closest != null && !GameManager.Player.isPlacingAnObject &&
                App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                GameManager.Player.awareness.closest.ShowSelectionGUI();
            }
        }
        Time.timeScale = 1;
    }

    void InsertUI(GUIBase ui, bool canClose = true)
    {
        // Unfocuses the last added UI:
        if (uiList.Count > 0)
        {
            // Only one window holds focus at a time, so the current top is unfocused before the
            // new one is inserted above it.
            uiList[0].UnFocusUI();
        }
        // The close-all button reflects the newest window. Pushing a non-closable window, such as
        // a confirmation, hides it even if closable windows sit below.
        closeAllButton.gameObject.SetActive(canClose);
        uiList.Insert(0, ui);
        ui.FocusUI();
        selectionInfo.Disable();
        hint.Disable();
    }

    void RemoveUI(GUIBase ui)
    {
        // Removes the given ui data-entry and its gameobject:
        uiList.Remove(ui);
        // The object can already be gone here, for example while the game is exiting, so Destroy
        // is only called on a live object.
        if (ui != null && ui.gameObject != null) // happens when exiting the game
        {
            Destroy(ui.gameObject);
        }

        // Stay focused on last:
        if (uiList.Count > 0)
        {
            // The next window takes focus. When none is left, the close-all button is hidden and
            // the hint is shown again, but only in Play view mode.
            uiList[0].FocusUI();
        }
        else
        {
            closeAllButton.gameObject.SetActive(false);
            if (GameManager.playerIsValid && GameManager.Player.viewMode == Shopkeeper.ViewMode.Play)
            {
                hint.Enable();
            }
        }
        // The prompt refresh is delayed to the end of the frame.
        StartCoroutine(RefreshPrompts());
    }

    public void ToggleUI()
    {
        // Flips the animator's Show flag, toggling the whole UI in or out.
        anim.SetBool(showID, !anim.GetBool(showID));
    }

    public void TutorialUI(int value)
    {
        // Passes the tutorial stage straight to the animator's Tutorial integer.
        anim.SetInteger(tutorialID, value);
    }
}
