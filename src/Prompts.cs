/*
 * Shows on-screen button prompts and lights up whichever one the player is pressing. Awake creates
 * one PromptEntry per PromptType, in enum order, so each enum value doubles as a list index.
 * Refresh hides all entries, then shows and labels the ones that fit the current game state.
 * Update polls the input for each visible entry and starts a coroutine that tints it with
 * highlightColor until a matching release test passes. SwitchBinding and SwitchDevice choose the
 * keyboard/mouse or controller glyphs and set the binding and console fields that Update, Refresh
 * and GetSprite branch on. Within this class, Refresh is called only from SwitchBinding, when the
 * binding moves between the controller and keyboard/mouse families.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using InControl;
using TMPro;

public class Prompts : MonoBehaviour
{
    /// <summary>
    /// Member order matters: it matches the order Awake creates entries in, so (int)type is the
    /// entry's list index. For example, DPad is 8, RightStick is 19, Select is 25 and Start is 26,
    /// and Display's grouped cases rely on this.
    /// </summary>
    public enum PromptType { Interact, Cancel, Alternate, Options, LeftBumper, RightBumper, LeftTrigger, RightTrigger, DPad, DPadUp, DPadDown, DPadLeft, DPadRight, LeftStick, LeftStickButton, LeftStickUp, LeftStickDown, LeftStickLeft, LeftStickRight, RightStick, RightStickButton, RightStickUp, RightStickDown, RightStickLeft, RightStickRight, Select, Start };

    /// <summary>
    /// Controller family whose sprite list GetSprite reads. It is assigned only by SwitchDevice.
    /// </summary>
    private enum Console { Xbox360, Xbox, PS4 };

    /// <summary>
    /// Cached by the _ accessor and not assigned in Awake, so it stays null until _ is first read.
    /// </summary>
    static Prompts instance;

    /// <summary>
    /// Instantiated once per PromptType in Awake, as a child of this object.
    /// </summary>
    public PromptEntry promptEntryPrefab;

    /// <summary>
    /// Resting tint of every prompt graphic. highlightColor replaces it while the matching input is
    /// held, and each trigger coroutine puts normalColor back on release.
    /// </summary>
    public Color normalColor;
    public Color highlightColor;

    /// <summary>
    /// Indexed by (int)PromptType throughout. Awake appends to this list, so those indices hold
    /// only if the serialized list starts out empty.
    /// </summary>
    [SerializeField] List<PromptEntry> prompts;

    /// <summary>
    /// Holds the enum's default, Xbox360, until SwitchDevice sees a supported device style.
    /// </summary>
    Console console;
    /// <summary>
    /// The last binding family passed to SwitchBinding. Update and Refresh branch on it to choose
    /// keyboard or controller behaviour and labels.
    /// </summary>
    BindingSourceType binding;

    /// <summary>
    /// TextMeshPro sprite asset whose sheet texture is swapped between the four textures below, so
    /// inline glyphs in prompt labels follow the active input family.
    /// </summary>
    [Header("Inline Graphics")]
    public TMP_SpriteAsset spriteAsset;
    public Texture pcSpriteSheet;
    public Texture xbox360SpriteSheet;
    public Texture xboxOneSpriteSheet;
    public Texture ps4SpriteSheet;
    /// <summary>
    /// SwapSprites reads index i of these lists for entry i, so each list needs at least one sprite
    /// per entry (27), in PromptType order. GetSprite also reads indices 8 to 12 from the three
    /// controller lists.
    /// </summary>
    [SerializeField] List<Sprite> pcSprites = new List<Sprite>();
    [SerializeField] public List<Sprite> xbox360Sprites = new List<Sprite>();
    [SerializeField] public List<Sprite> xboxOneSprites = new List<Sprite>();
    [SerializeField] public List<Sprite> ps4Sprites = new List<Sprite>();
    

    /// <summary>
    /// Lazy scene lookup: the first read searches the scene for a Prompts component and caches it.
    /// If none exists, it returns null and searches again on the next read.
    /// </summary>
    public static Prompts _ {
        get 
        {
            if (instance == null)
            {
                instance = (Prompts)FindObjectOfType(typeof(Prompts));
            }
            return instance;
        }
    }

    void Awake()
    {
        // These 27 calls follow PromptType order exactly. Adding, removing or reordering one
        // shifts every index used by Update, Display, GetPrompt and SwapSprites.
        AddPromptEntry("Entry (Action1)");
        AddPromptEntry("Entry (Action2)");
        AddPromptEntry("Entry (Action3)");
        AddPromptEntry("Entry (Action4)");
        AddPromptEntry("Entry (Left Bumper)");
        AddPromptEntry("Entry (Right Bumper)");
        AddPromptEntry("Entry (Left Trigger)");
        AddPromptEntry("Entry (Right Trigger)");
        AddPromptEntry("Entry (DPAD)");
        AddPromptEntry("Entry (DPAD Up)");
        AddPromptEntry("Entry (DPAD Down)");
        AddPromptEntry("Entry (DPAD Left)");
        AddPromptEntry("Entry (DPAD Right)");
        AddPromptEntry("Entry (Left Stick)");
        AddPromptEntry("Entry (Left Stick Pressed)");
        AddPromptEntry("Entry (Left Stick Up)");
        AddPromptEntry("Entry (Left Stick Down)");
        AddPromptEntry("Entry (Left Stick Left)");
        AddPromptEntry("Entry (Left Stick Right)");
        AddPromptEntry("Entry (Right Stick)");
        AddPromptEntry("Entry (Right Stick Pressed)");
        AddPromptEntry("Entry (Right Stick Up)");
        AddPromptEntry("Entry (Right Stick Down)");
        AddPromptEntry("Entry (Right Stick Left)");
        AddPromptEntry("Entry (Right Stick Right)");
        AddPromptEntry("Entry (Select)");
        AddPromptEntry("Entry (Start)");

        // A device change picks the controller glyph set. A change of last input type goes through
        // SwitchBinding, which may also rebuild the prompts.
        InputManager.OnActiveDeviceChanged += SwitchDevice;
        App.Input.GetPlayerAction().OnLastInputTypeChanged += SwitchBinding;

        // Every entry starts tinted normal and hidden, until Refresh or Display turns some on.
        SetGraphicColors(normalColor);
        Clear();
    }

    private void Start()
    {
        // Sets the initial binding by platform: keyboard/mouse off consoles, controller on them.
        // This loads the matching sprites before any prompt is shown.
        if (!Application.isConsolePlatform)
        {
            SwitchBinding(BindingSourceType.KeyBindingSource);
        }
        else
        {
            SwitchBinding(BindingSourceType.DeviceBindingSource);
        }
    }

    /// <summary>
    /// The label only names the GameObject; nothing in this class looks entries up by name.
    /// </summary>
    void AddPromptEntry(string label)
    {
        // Passing false for worldPositionStays keeps the prefab's local layout under this
        // transform.
        PromptEntry entry = Instantiate(promptEntryPrefab, transform, false);
        entry.name = label;
        prompts.Add(entry);
    }

    void Update()
    {
        // Each visible entry polls its own input once per frame. Hidden entries ignore input, so a
        // prompt can light up only while Refresh or Display has it shown.
        if (prompts[0].gameObject.activeSelf)
        {
            if (App.Input.Interact_Down())
            {
                Trigger(PromptType.Interact);
            }
        }

        if (prompts[1].gameObject.activeSelf)
        {
            if (App.Input.Cancel_Down())
            {
                Trigger(PromptType.Cancel);
            }
        }

        if (prompts[2].gameObject.activeSelf)
        {
            if (App.Input.Alternate_Down())
            {
                Trigger(PromptType.Alternate);
            }
        }

        if (prompts[3].gameObject.activeSelf)
        {
            if (App.Input.Options_Down())
            {
                Trigger(PromptType.Options);
            }
        }

        if (prompts[4].gameObject.activeSelf)
        {
            if (App.Input.LeftBumper_Down())
            {
                // On keyboard/mouse, the bumper goes through the KeyCode overload, which waits for
                // a Q key-up instead of a bumper release. Binding values not listed do nothing.
                switch (binding)
                {
                    case BindingSourceType.DeviceBindingSource:
                        Trigger(PromptType.LeftBumper);
                        break;
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Trigger(KeyCode.Q);
                        break;
                }
            }
        }

        if (prompts[5].gameObject.activeSelf)
        {
            if (App.Input.RightBumper_Down())
            {
                // Same routing as the left bumper, with E as the keyboard key.
                switch (binding)
                {
                    case BindingSourceType.DeviceBindingSource:
                        Trigger(PromptType.RightBumper);
                        break;
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Trigger(KeyCode.E);
                        break;
                }
            }
        }

        if (prompts[6].gameObject.activeSelf)
        {
            if (App.Input.LeftTrigger_Down())
            {
                Trigger(PromptType.LeftTrigger);
            }
        }

        if (prompts[7].gameObject.activeSelf)
        {
            if (App.Input.RightTrigger_Down())
            {
                Trigger(PromptType.RightTrigger);
            }
        }

        // The combined D-pad entry reacts to all four directions. TriggerDpad swaps this one
        // entry's sprite to the pressed direction instead of using entries 9 to 12.
        if (prompts[8].gameObject.activeSelf)
        {
            if (App.Input.DPadUp_Down()) TriggerDpad(PromptType.DPadUp);
            if (App.Input.DPadDown_Down()) TriggerDpad(PromptType.DPadDown);
            if (App.Input.DPadLeft_Down()) TriggerDpad(PromptType.DPadLeft);
            if (App.Input.DPadRight_Down()) TriggerDpad(PromptType.DPadRight);
        }

        // Each direction entry below lights only itself, and only when it is shown separately from
        // the combined entry.
        if (prompts[9].gameObject.activeSelf)
        {
            if (App.Input.DPadUp_Down()) Trigger(PromptType.DPadUp);
        }

        if (prompts[10].gameObject.activeSelf)
        {
            if (App.Input.DPadDown_Down()) Trigger(PromptType.DPadDown);
        }

        if (prompts[11].gameObject.activeSelf)
        {
            if (App.Input.DPadLeft_Down()) Trigger(PromptType.DPadLeft);
        }

        if (prompts[12].gameObject.activeSelf)
        {
            if (App.Input.DPadRight_Down()) Trigger(PromptType.DPadRight);
        }

        if (prompts[13].gameObject.activeSelf)
        {
            // Fires on any non-zero stick value, so while the stick is held a new highlight
            // coroutine starts every frame. All of them end once the stick reports release.
            if (App.Input.LeftStick_Value() != Vector2.zero)
            {
                Trigger(PromptType.LeftStick);
            }
        }

        if (prompts[14].gameObject.activeSelf)
        {
            if (App.Input.LSButton_Down())
            {
                // Reads the last input type straight from the player action rather than from the
                // binding field. Ctrl stands in for the stick button on keyboard/mouse.
                switch (App.Input.GetPlayerAction().LastInputType)
                {
                    case BindingSourceType.DeviceBindingSource:
                        Trigger(PromptType.LeftStickButton);
                        break;
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Trigger(KeyCode.LeftControl);
                        break;
                }
            }
        }

        if (prompts[15].gameObject.activeSelf)
        {
            // These direction checks start their coroutine through GetPrompt, which maps all four
            // left-stick directions to entry 13. The tint therefore lands on the whole-stick
            // entry, not on entries 15 to 18.
            if (App.Input.LeftStickY() > 0) Trigger(PromptType.LeftStickUp);
        }

        if (prompts[16].gameObject.activeSelf)
        {
            if (App.Input.LeftStickY() < 0) Trigger(PromptType.LeftStickDown);
        }

        if (prompts[17].gameObject.activeSelf)
        {
            if (App.Input.LeftStickX() < 0) Trigger(PromptType.LeftStickLeft);
        }

        if (prompts[18].gameObject.activeSelf)
        {
            if (App.Input.LeftStickX() > 0) Trigger(PromptType.LeftStickRight);
        }

        if (prompts[19].gameObject.activeSelf)
        {
            // Right-stick motion or a scroll press both count. With a controller, entry 19 lights
            // and clears on right-stick release. With keyboard/mouse, the same entry lights and
            // clears on scroll release.
            if (App.Input.RightStickX() > 0 || App.Input.RightStickY() < 0 || App.Input.MouseScroll().WasPressed)
            {
                switch (App.Input.GetPlayerAction().LastInputType)
                {
                    case BindingSourceType.DeviceBindingSource:
                        Trigger(PromptType.RightStickRight, PromptType.RightStickLeft);
                        break;
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Trigger(Mouse.PositiveScrollWheel);
                        break;
                }
            }
        }

        if (prompts[20].gameObject.activeSelf)
        {
            // Shift stands in for the right stick button on keyboard/mouse, lighting entry 20.
            if (App.Input.RSButton_Down())
            {
                switch (App.Input.GetPlayerAction().LastInputType)
                {
                    case BindingSourceType.DeviceBindingSource:
                        Trigger(PromptType.RightStickButton);
                        break;
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Trigger(KeyCode.LeftShift);
                        break;
                }
            }
        }

        if (prompts[21].gameObject.activeSelf)
        {
            if (App.Input.RightStickY() > 0) Trigger(PromptType.RightStickUp);
        }

        if (prompts[22].gameObject.activeSelf)
        {
            if (App.Input.RightStickY() < 0) Trigger(PromptType.RightStickDown);
        }

        if (prompts[23].gameObject.activeSelf)
        {
            if (App.Input.RightStickX() < 0) Trigger(PromptType.RightStickLeft);
        }

        if (prompts[24].gameObject.activeSelf)
        {
            if (App.Input.RightStickX() > 0) Trigger(PromptType.RightStickRight);
        }

        if (prompts[25].gameObject.activeSelf)
        {
            // Select and Start read the active InControl device directly. Their release tests are
            // true at once, so the highlight clears as soon as the wait is next checked.
            if (InputManager.ActiveDevice.GetControl(InputControlType.Select).WasPressed)
            {
                Trigger(PromptType.Select);
            }
        }

        if (prompts[26].gameObject.activeSelf)
        {
            if (InputManager.ActiveDevice.GetControl(InputControlType.Start).WasPressed)
            {
                Trigger(PromptType.Start);
            }
        }
    }

    /// <summary>
    /// Hides every entry without touching labels or colours. Refresh always starts here.
    /// </summary>
    public void Clear()
    {
        foreach (PromptEntry prompt in prompts)
        {
            prompt.gameObject.SetActive(false);
        }
    }

    public void Refresh()
    {
        // The branches below only switch entries on, so this clear is what removes prompts left
        // from the previous state.
        Clear();

        // Inside a popup?
        if (GameManager.GameUI.confirmation != null)
        {
            // Default button labels for Ok/Cancel options
            switch (binding)
            {
                // All three bindings are handled alike, and both entries are passed show false.
                // Inside a popup they stay hidden, with only their labels updated.
                case BindingSourceType.DeviceBindingSource:
                case BindingSourceType.KeyBindingSource:
                case BindingSourceType.MouseBindingSource:
                    Display(PromptType.Interact, false, Translator.Translate("interact"));
                    Display(PromptType.Cancel, false, Translator.Translate("cancel"));
                    break;
            }
            // Returning keeps the game-state prompts below from appearing over the popup.
            return;
        }

        // Inside Paused Game Menu?
        if (GameManager.GameUI.gameMenu != null)
        {
            // Only the controller binding gets labels here. On keyboard/mouse, the menu leaves
            // every entry hidden.
            switch (binding)
            {
                case BindingSourceType.DeviceBindingSource:
                    Display(PromptType.Interact, Translator.Translate("select"));
                    Display(PromptType.Cancel, Translator.Translate("closeMenu"));
                    break;
            }
            return;
        }

        if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play)
        {
            // Placing an Item
            if (GameManager.Player.isPlacingAnObject)
            {
                // The paidFor flag picks the prompt set. False shows place, cancel and rotate on
                // the right stick. True shows place, return and a sell label built from the
                // buyprice plus the coin graphic; a buyprice of 40 gives the translated sell word,
                // a space, then 40 and the coin glyph.
                if (!GameManager.Player.objectToPlace.paidFor)
                {
                    Display(PromptType.Interact, Translator.Translate("place"));
                    Display(PromptType.Cancel, Translator.Translate("cancel"));
                    Display(PromptType.RightStick, Translator.Translate("rotate"));
                    return;
                }
                else
                {
                    Display(PromptType.Interact, Translator.Translate("place"));
                    Display(PromptType.Cancel, Translator.Translate("return"));
                    Display(PromptType.Alternate, Translator.Translate("sell") + " " + GameManager.Player.objectToPlace.furniture.buyprice + Shopkeeper.InlineGraphic.coin);
                    return;
                }
            }
        }

        // This branch does not return, so the checks after it can still show more prompts or
        // overwrite these labels. With a target in view, for example, Interact and DPad are set
        // again below.
        if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Edit)
        {
            if (!GameManager.GameUI.IsActive)
            {
                switch (binding)
                {
                    case BindingSourceType.KeyBindingSource:
                    case BindingSourceType.MouseBindingSource:
                        Display(PromptType.Interact, Translator.Translate("edit"));
                        Display(PromptType.Alternate, Translator.Translate("move"));
                        break;
                    case BindingSourceType.DeviceBindingSource:
                        Display(PromptType.Interact, Translator.Translate("editFloor"));
                        Display(PromptType.DPad, Translator.Translate("select"));
                        Display(PromptType.Alternate, Translator.Translate("editWall"));
                        Display(PromptType.LeftStick, Translator.Translate("move"));
                        break;
                }
            }
        }

        // An open UI panel replaces every target prompt with a single close-menu prompt on Cancel.
        if (GameManager.GameUI.IsActive)
        {
            Display(PromptType.Cancel, Translator.Translate("closeMenu"));
        }
        else if (GameManager.Player.awareness.cursor != null || GameManager.Player.awareness.preferred != null)
        {
            // The cursor target wins over the preferred one when both exist.
            Interactable target = GameManager.Player.awareness.cursor != null ? GameManager.Player.awareness.cursor : GameManager.Player.awareness.preferred;

            // Something to interact with?
            if (target.onInteract.GetPersistentEventCount() > 0)
            {
                ShopObject obj = target.GetComponent<ShopObject>();
                if (obj != null)
                {
                    // Tags are checked in this order, so an object tagged both display and counter
                    // gets the display prompt.
                    if (obj.furniture.tags.Contains("display"))
                    {
                        Display(PromptType.Interact, Translator.Translate("interact"));
                    }
                    else if (obj.furniture.tags.Contains("counter"))
                    {
                        Counter counter = (Counter)obj;
                        if (counter != null)
                        {
                            // The prompt is shown only while no delivery is running and the player
                            // can order items. Otherwise it stays hidden, with the label still
                            // set.
                            GameManager.GameUI.Prompts.Display(PromptType.Interact, !Counter.deliveryInProgress && GameManager.Player.canOrderItems, Translator.Translate("itemDelivery"));
                        }
                    }
                    else if (obj.furniture.tags.Contains("craftingStation"))
                    {
                        // The furniture type, not its tags, separates crafting benches from
                        // planters. A crafting station matching neither shows no Interact prompt.
                        if (obj.furniture.type.Contains("crafting"))
                        {
                            Display(PromptType.Interact, Translator.Translate("craft"));
                        }
                        else if (obj.furniture.type.Contains("planter"))
                        {
                            FarmingStation station = (FarmingStation)obj;
                            // Only the first farming slot decides the label. An empty slot always
                            // offers planting, while each growth state is shown only when CanWater
                            // returns true.
                            if (station.farmingslots[0].farming == null)
                            {
                                Display(PromptType.Interact, Translator.Translate("plantSeed"));
                            }
                            else
                            {
                                // A state not listed here leaves Interact hidden.
                                switch (station.farmingslots[0].farming.state)
                                {
                                    case Farming.State.Seed:
                                    case Farming.State.Mid:
                                        Display(PromptType.Interact, station.CanWater(), Translator.Translate("waterPlant"));
                                        break;
                                    case Farming.State.Final:
                                        Display(PromptType.Interact, station.CanWater(), Translator.Translate("harvestPlant"));
                                        break;
                                    case Farming.State.Withered:
                                        Display(PromptType.Interact, station.CanWater(), Translator.Translate("removePlant"));
                                        break;
                                }
                            }
                        }
                    }
                    else if (obj.furniture.id.Contains("trash"))
                    {
                        Display(PromptType.Interact, Translator.Translate("use"));
                    }
                    else
                        Display(PromptType.Interact, Translator.Translate("interact"));
                }
                else
                {
                    // A target without a ShopObject shows a prompt only if it is an Entrance, and
                    // only while canOpenShop is true.
                    Entrance entrance = target.GetComponent<Entrance>();
                    if (entrance != null)
                    {
                        Display(PromptType.Interact, GameManager.Player.canOpenShop, Translator.Translate("openShop"));
                    }
                }
            }

            // Able to pick-up item?
            if (GameManager.Player.viewMode == Shopkeeper.ViewMode.Play && target.onAlternate.GetPersistentEventCount() > 0 && !GameManager.Shop.IsOpen)
                Display(PromptType.Alternate, Translator.Translate("pickUp"));

            // Selection tab, makes no sense on PC
            Display(PromptType.DPad, App.Input.InputType() == BindingSourceType.DeviceBindingSource && GameManager.Player.awareness.inRange.Count > 1, Translator.Translate("select"));
        }
    }

    /// <summary>
    /// Tints every entry at once. Awake uses it to reset all entries to normalColor.
    /// </summary>
    public void SetGraphicColors(Color col)
    {
        foreach (PromptEntry prompt in prompts)
        {
            prompt.graphic.color = col;
        }
    }

    /// <summary>
    /// Shows the entry with an empty label.
    /// </summary>
    public void Display(PromptType prompt)
    {
        Display(prompt, true, string.Empty);
    }

    /// <summary>
    /// Shows the entry with the given text.
    /// </summary>
    public void Display(PromptType prompt, string text = "")
    {
        Display(prompt, true, text);
    }

    /// <summary>
    /// Sets visibility and label together, so hiding an entry also replaces its text. The grouped
    /// cases index by (int)prompt, which works only while enum values match list positions.
    /// </summary>
    public void Display(PromptType prompt, bool show, string text = "")
    {
        switch (prompt)
        {
            case PromptType.Interact:
                prompts[0].gameObject.SetActive(show);
                prompts[0].label.text = text;
                break;
            case PromptType.Cancel:
                prompts[1].gameObject.SetActive(show);
                prompts[1].label.text = text;
                break;
            case PromptType.Alternate:
                prompts[2].gameObject.SetActive(show);
                prompts[2].label.text = text;
                break;
            case PromptType.Options:
                prompts[3].gameObject.SetActive(show);
                prompts[3].label.text = text;
                break;
            case PromptType.LeftBumper:
                prompts[4].gameObject.SetActive(show);
                prompts[4].label.text = text;
                break;
            case PromptType.RightBumper:
                prompts[5].gameObject.SetActive(show);
                prompts[5].label.text = text;
                break;
            case PromptType.LeftTrigger:
                prompts[6].gameObject.SetActive(show);
                prompts[6].label.text = text;
                break;
            case PromptType.RightTrigger:
                prompts[7].gameObject.SetActive(show);
                prompts[7].label.text = text;
                break;
            case PromptType.DPad:
                prompts[8].gameObject.SetActive(show);
                prompts[8].label.text = text;
                break;
            case PromptType.DPadUp:
                prompts[9].gameObject.SetActive(show);
                prompts[9].label.text = text;
                break;
            case PromptType.DPadDown:
                prompts[10].gameObject.SetActive(show);
                prompts[10].label.text = text;
                break;
            case PromptType.DPadLeft:
                prompts[11].gameObject.SetActive(show);
                prompts[11].label.text = text;
                break;
            case PromptType.DPadRight:
                prompts[12].gameObject.SetActive(show);
                prompts[12].label.text = text;
                break;
            case PromptType.LeftStick:
                prompts[13].gameObject.SetActive(show);
                prompts[13].label.text = text;
                break;
            case PromptType.LeftStickButton:
                prompts[14].gameObject.SetActive(show);
                prompts[14].label.text = text;
                break;
            case PromptType.LeftStickUp:
            case PromptType.LeftStickDown:
            case PromptType.LeftStickLeft:
            case PromptType.LeftStickRight:
            case PromptType.RightStick:
                // For these cases, (int)prompt gives 15 to 19.
                prompts[(int)prompt].gameObject.SetActive(show);
                prompts[(int)prompt].label.text = text;
                break;
            case PromptType.RightStickButton:
                prompts[20].gameObject.SetActive(show);
                prompts[20].label.text = text;
                break;
            case PromptType.RightStickUp:
            case PromptType.RightStickDown:
            case PromptType.RightStickLeft:
            case PromptType.RightStickRight:
            case PromptType.Select:
                // For these cases, (int)prompt gives 21 to 25.
                prompts[(int)prompt].gameObject.SetActive(show);
                prompts[(int)prompt].label.text = text;
                break;
            case PromptType.Start:
                prompts[26].gameObject.SetActive(show);
                prompts[26].label.text = text;
                break;
        }
    }

    public void Display(string id, string text = "")
    {
        Display(id, true, text);
    }

    /// <summary>
    /// Only the id "dpad" is recognised, mapping to the combined D-pad entry 8. Any other id does
    /// nothing.
    /// </summary>
    public void Display(string id, bool show, string text = "")
    {
        if (id == "dpad")
        {
            prompts[8].gameObject.SetActive(show);
            prompts[8].label.text = text;
        }
    }

    public void Trigger(PromptType type)
    {
        StartCoroutine(StartTrigger(type));
    }

    /// <summary>
    /// The part before the yield runs inside StartCoroutine, so the tint changes in the same frame
    /// as the press. It stays until ReleaseCondition passes for this type.
    /// </summary>
    IEnumerator StartTrigger(PromptType type)
    {
        GetPrompt(type).graphic.color = highlightColor;

        yield return new WaitUntil(() => ReleaseCondition(type));

        GetPrompt(type).graphic.color = normalColor;
    }

    public void Trigger(PromptType type1, PromptType type2)
    {
        StartCoroutine(StartTrigger(type1, type2));
    }

    /// <summary>
    /// Only the first type's entry is tinted. The second type only widens the release test, so the
    /// highlight ends on whichever of the two releases first.
    /// </summary>
    IEnumerator StartTrigger(PromptType type1, PromptType type2)
    {
        GetPrompt(type1).graphic.color = highlightColor;

        yield return new WaitUntil(() => ReleaseCondition(type1) || ReleaseCondition(type2));

        GetPrompt(type1).graphic.color = normalColor;
    }

    public void TriggerDpad(PromptType type)
    {
        StartCoroutine(StartTriggerDpad(type));
    }

    /// <summary>
    /// Entry 8 has no separate direction graphics. The pressed direction is shown by borrowing
    /// sprite 9 to 12 from the current console's list, and sprite 8 is restored on release.
    /// </summary>
    IEnumerator StartTriggerDpad(PromptType type)
    {
        // This is a hack to not have to setup up/down/left/right prompts 
        switch (type)
        {
            case PromptType.DPadUp:
                prompts[8].graphic.sprite = GetSprite(9);
                break;
            case PromptType.DPadDown:
                prompts[8].graphic.sprite = GetSprite(10);
                break;
            case PromptType.DPadLeft:
                prompts[8].graphic.sprite = GetSprite(11);
                break;
            case PromptType.DPadRight:
                prompts[8].graphic.sprite = GetSprite(12);
                break;
        }
        
        prompts[8].graphic.color = highlightColor;

        // The release test uses the pressed direction, not DPad, whose release test is true at
        // once and would clear the tint immediately.
        yield return new WaitUntil(() => ReleaseCondition(type));

        prompts[8].graphic.color = normalColor;
        prompts[8].graphic.sprite = GetSprite(8);
    }

    /// <summary>
    /// Several types share one entry: the four left-stick directions map to 13 and the four
    /// right-stick directions map to 19, so their highlight lands on the whole-stick prompt.
    /// </summary>
    PromptEntry GetPrompt (PromptType type)
    {
        PromptEntry entry = null;

        switch (type)
        {
            case PromptType.Interact:
                entry = prompts[0];
                break;
            case PromptType.Cancel:
                entry = prompts[1];
                break;
            case PromptType.Alternate:
                entry = prompts[2];
                break;
            case PromptType.Options:
                entry = prompts[3];
                break;
            case PromptType.LeftBumper:
                entry = prompts[4];
                break;
            case PromptType.RightBumper:
                entry = prompts[5];
                break;
            case PromptType.LeftTrigger:
                entry = prompts[6];
                break;
            case PromptType.RightTrigger:
                entry = prompts[7];
                break;
            case PromptType.DPad:
                entry = prompts[8];
                break;
            case PromptType.DPadUp:
                entry = prompts[9];
                break;
            case PromptType.DPadDown:
                entry = prompts[10];
                break;
            case PromptType.DPadLeft:
                entry = prompts[11];
                break;
            case PromptType.DPadRight:
                entry = prompts[12];
                break;
            case PromptType.LeftStick:
                entry = prompts[13];
                break;
            case PromptType.LeftStickButton:
                entry = prompts[14];
                break;
            case PromptType.LeftStickUp:
                entry = prompts[13];
                break;
            case PromptType.LeftStickDown:
                entry = prompts[13];
                break;
            case PromptType.LeftStickLeft:
                entry = prompts[13];
                break;
            case PromptType.LeftStickRight:
                entry = prompts[13];
                break;
            case PromptType.RightStick:
                entry = prompts[19];
                break;
            case PromptType.RightStickButton:
                entry = prompts[20];
                break;
            case PromptType.RightStickUp:
                entry = prompts[19];
                break;
            case PromptType.RightStickDown:
                entry = prompts[19];
                break;
            case PromptType.RightStickLeft:
                entry = prompts[19];
                break;
            case PromptType.RightStickRight:
                entry = prompts[19];
                break;
            case PromptType.Select:
                entry = prompts[25];
                break;
            case PromptType.Start:
                entry = prompts[26];
                break;
        }

        return entry;
    }

    /// <summary>
    /// WaitUntil polls this every frame until it returns true. DPad, Select and Start return true
    /// at once. Interact also ends when its action's clearInputState flag is set, not only on
    /// button-up.
    /// </summary>
    bool ReleaseCondition (PromptType type)
    {
        switch (type)
        {
            case PromptType.Interact:
                return App.Input.Interact_Up() || App.Input.GetPlayerAction().Interact.clearInputState;
            case PromptType.Cancel:
                return App.Input.Cancel_Up();
            case PromptType.Alternate:
                return App.Input.Alternate_Up();
            case PromptType.Options:
                return App.Input.Options_Up();
            case PromptType.LeftBumper:
                return App.Input.LeftBumper_Up();
            case PromptType.RightBumper:
                return App.Input.RightBumper_Up();
            case PromptType.LeftTrigger:
                return App.Input.LeftTrigger_Up();
            case PromptType.RightTrigger:
                return App.Input.RightTrigger_Up();
            case PromptType.DPad:
                return true;
            case PromptType.DPadUp:
                return App.Input.DPadUp_Up();
            case PromptType.DPadDown:
                return App.Input.DPadDown_Up();
            case PromptType.DPadLeft:
                return App.Input.DPadLeft_Up();
            case PromptType.DPadRight:
                return App.Input.DPadRight_Up();
            case PromptType.LeftStick:
                return App.Input.LeftStick_WasReleased();
            case PromptType.LeftStickButton:
                return App.Input.LSButton_Up();
            case PromptType.LeftStickUp:
                return App.Input.LeftStick_WasReleased();
            case PromptType.LeftStickDown:
                return App.Input.LeftStick_WasReleased();
            case PromptType.LeftStickLeft:
                return App.Input.LeftStick_WasReleased();
            case PromptType.LeftStickRight:
                return App.Input.LeftStick_WasReleased();
            case PromptType.RightStick:
                return App.Input.RightStick_WasReleased();
            case PromptType.RightStickButton:
                return App.Input.RSButton_Up();
            case PromptType.RightStickUp:
                return App.Input.RightStick_WasReleased();
            case PromptType.RightStickDown:
                return App.Input.RightStick_WasReleased();
            case PromptType.RightStickLeft:
                return App.Input.RightStick_WasReleased();
            case PromptType.RightStickRight:
                return App.Input.RightStick_WasReleased();
            case PromptType.Select:
                return true;
            case PromptType.Start:
                return true;
        }

        // Reached only for values outside the enum.
        return false;
    }

    /// <summary>
    /// Picks from the list of the current console. Because console starts as Xbox360, it reads the
    /// Xbox 360 list until SwitchDevice sets another family.
    /// </summary>
    Sprite GetSprite(int index)
    {
        Sprite sprite = null;

        switch(console)
        {
            case Console.Xbox360:
                sprite = xbox360Sprites[index];
                break;
            case Console.Xbox:
                sprite = xboxOneSprites[index];
                break;
            case Console.PS4:
                sprite = ps4Sprites[index];
                break;
        }

        return sprite;
    }

    public void Trigger(KeyCode key)
    {
        StartCoroutine(StartTrigger(key));
    }

    /// <summary>
    /// Uses Unity's Input.GetKeyUp, which is true only in the frame the key is released.
    /// </summary>
    IEnumerator StartTrigger(KeyCode key)
    {
        GetPrompt(key).graphic.color = highlightColor;

        yield return new WaitUntil(() => Input.GetKeyUp(key));

        GetPrompt(key).graphic.color = normalColor;
    }

    PromptEntry GetPrompt(KeyCode key)
    {
        PromptEntry entry = null;
        switch (key)
        {
            case KeyCode.Q:
                entry = prompts[4];
                break;
            case KeyCode.E:
                entry = prompts[5];
                break;
            case KeyCode.LeftControl:
                entry = prompts[14];
                break;
            case KeyCode.LeftShift:
                entry = prompts[20];
                break;
        }

        return entry;
    }

    public void Trigger(Mouse mouse)
    {
        StartCoroutine(StartTrigger(mouse));
    }

    IEnumerator StartTrigger(Mouse mouse)
    {
        GetPrompt(mouse).graphic.color = highlightColor;

        // Ends on scroll release, whatever direction was passed in.
        yield return new WaitUntil(() => App.Input.MouseScroll().WasReleased);

        GetPrompt(mouse).graphic.color = normalColor;
    }

    /// <summary>
    /// Both scroll directions light the right-stick entry 19.
    /// </summary>
    PromptEntry GetPrompt(Mouse mouse)
    {
        PromptEntry entry = null;
        switch (mouse)
        {
            case Mouse.PositiveScrollWheel:
            case Mouse.NegativeScrollWheel:
                entry = prompts[19];
                break;
        }

        return entry;
    }

    /// <summary>
    /// Each supported style swaps the entry sprites, the inline sheet texture and console together.
    /// Other styles leave all three as they were. Only the texture changes, so each sheet must put
    /// its glyphs where the asset's stored rectangles expect them.
    /// </summary>
    void SwitchDevice (InputDevice device)
    {
        switch (device.DeviceStyle)
        {
            case InputDeviceStyle.Xbox360:
                SwapSprites(xbox360Sprites);
                spriteAsset.spriteSheet = xbox360SpriteSheet;
                spriteAsset.material.mainTexture = xbox360SpriteSheet;
                console = Console.Xbox360;
                break;
            case InputDeviceStyle.XboxOne:
                SwapSprites(xboxOneSprites);
                spriteAsset.spriteSheet = xboxOneSpriteSheet;
                spriteAsset.material.mainTexture = xboxOneSpriteSheet;
                console = Console.Xbox;
                break;
            case InputDeviceStyle.PlayStation4:
                SwapSprites(ps4Sprites);
                spriteAsset.spriteSheet = ps4SpriteSheet;
                spriteAsset.material.mainTexture = ps4SpriteSheet;
                console = Console.PS4;
                break;
        }
    }

    /// <summary>
    /// Stores the new binding before loading sprites. Refresh runs only on a switch between the
    /// controller and keyboard/mouse families, so repeating the same family reloads sprites without
    /// rebuilding prompts. None is handled like keyboard/mouse.
    /// </summary>
    public void SwitchBinding (BindingSourceType binding)
    {
        BindingSourceType previous = this.binding;
        this.binding = binding;
        switch (binding)
        {
            case BindingSourceType.None:
            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
                SwapSprites(pcSprites);
                spriteAsset.spriteSheet = pcSpriteSheet;
                spriteAsset.material.mainTexture = pcSpriteSheet;
                if (previous == BindingSourceType.DeviceBindingSource)
                    Refresh();
                break;
            case BindingSourceType.DeviceBindingSource:
                // Controller glyphs come from the active device's style. An unsupported style
                // leaves whichever sprites were loaded last, including the keyboard/mouse ones.
                SwitchDevice(InputManager.ActiveDevice);
                if (previous == BindingSourceType.KeyBindingSource || previous == BindingSourceType.MouseBindingSource)
                    Refresh();
                break;
        }
    }

    /// <summary>
    /// Overwrites every entry's sprite by position, so sprites[i] must belong to entry i. A list
    /// shorter than prompts throws ArgumentOutOfRangeException. This also resets the D-pad entry if
    /// a direction sprite was borrowed.
    /// </summary>
    void SwapSprites(List<Sprite> sprites)
    {
        for (int i = 0; i < prompts.Count; i++)
        {
            prompts[i].graphic.sprite = sprites[i];
        }
    }
}
