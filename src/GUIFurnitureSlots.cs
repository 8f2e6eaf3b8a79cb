/*
 * Drives the row of furniture display slots for one Display: SetDisplay binds pooled
 * GUIFurnitureItem widgets to the display's items and pinned arrays, and Clear releases them so
 * the next SetDisplay starts from an empty displaySlots list. Mouse clicks, gamepad buttons read
 * in Update and the restock button all go through AddItem, RemoveItem, the Selected property and
 * the restock helpers. These change the display's data and then redraw the affected slot, the name
 * label and the linked inventory panel. The selected slot index is shared by all of them, and
 * several methods act on it when no slot is passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class GUIFurnitureSlots : MonoBehaviour
{
    /// <summary>
    /// Set by SetDisplay and nulled by Clear; Update does nothing while it is null.
    /// </summary>
    [HideInInspector]
    public Display display;

    /// <summary>
    /// Index of the slot whose button currently has UI selection, or -1 after a deselect; only
    /// UpdateLabel reads it.
    /// </summary>
    int _hover = -1;
    [SerializeField]
    GUIButton _restockButton;
    [SerializeField]
    Image _restockIcon;
    [SerializeField]
    TMP_Text _itemLabel;
    [SerializeField]
    Image _itemIconLeft;
    [SerializeField]
    Image _itemIconRight;

    [SerializeField]
    RectTransform _contentLocation;

    [SerializeField]
    GUIFurnitureItem _itemPrefab;
    [SerializeField]
    public List<GUIFurnitureItem> _itemPool;

    /// <summary>
    /// Entry i mirrors display slot i, which only holds if Clear emptied the list before SetDisplay
    /// appends to it.
    /// </summary>
    public List<GUIFurnitureItem> displaySlots;

    /// <summary>
    /// Usually changed through Selected, but the restock loops write it directly so that AddItem
    /// without a slot targets the slot being filled.
    /// </summary>
    int _selected;

    [Header("Components")]
    public GUIFurniture furnitureGUI;

    private void Update()
    {
        if (display == null) { return; }

        // All shortcuts here are gamepad-only; mouse and keyboard go through the button callbacks
        // wired in SetDisplay.
        if (App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource)
        {
            // Restock items
            if (App.Input.Alternate_Up())
            {
                _restockButton.onClick.Invoke();
            }

            // The bumper icon lights white while held and returns to the same grey
            // UpdatePromptGraphics uses once released.
            if (App.Input.LeftBumper_Down()) { _itemIconLeft.color = Color.white; }
            if (App.Input.LeftBumper_Up())
            {
                // The Selected setter ignores out-of-range values, so pressing left on slot 0
                // leaves the selection where it is instead of wrapping.
                Selected--;

                _itemIconLeft.color = new Color(0.70f, 0.70f, 0.7f);
                App.Audio.Select();
            }

            if (App.Input.RightBumper_Down()) { _itemIconRight.color = Color.white; }
            if (App.Input.RightBumper_Up())
            {
                Selected++;

                _itemIconRight.color = new Color(0.70f, 0.70f, 0.7f);
                App.Audio.Select();
            }

            // Pressing the right stick shows the R3 prompt on the slot, and releasing it hides the
            // prompt and clicks the slot's pin button, which toggles the pin.
            if (App.Input.RSButton_Down())
            {
                if (display.items[_selected] != null || display.pinned[_selected] != null) { displaySlots[_selected].Prompt(GUIFurnitureItem.PromptButton.R3, true); }
            }
            if (App.Input.RSButton_Up())
            {
                if (display.items[_selected] != null || display.pinned[_selected] != null)
                {
                    displaySlots[_selected].Prompt(GUIFurnitureItem.PromptButton.R3, false);
                    displaySlots[_selected].PinButton.onClick.Invoke();
                }
            }

            if (App.Input.LSButton_Up() && displaySlots[_selected] != null)
            {
                RemoveItem();
            }
        }
    }

    /// <summary>
    /// Call order matters: the pool must already be bound before the callbacks index displaySlots,
    /// and Selected is only set after the slots are drawn. Clear removes the restock listener added
    /// here, so every SetDisplay needs a Clear before the next one.
    /// </summary>
    public void SetDisplay(Display display)
    {
        this.display = display;
        
        _restockButton.onClick.AddListener(() => { Restock(); });

        for (int i = 0; i < display.items.Length; i++)
        {
            // Reuses the first inactive pooled widget and creates a new one under _contentLocation
            // only when none is free, so the pool grows to the largest display shown.
            GUIFurnitureItem searchResult = System.Array.Find(_itemPool.ToArray(), slot => slot.isActive == false);
            if (searchResult == null)
            {
                searchResult = Instantiate(_itemPrefab, _contentLocation);
                _itemPool.Add(searchResult);
            }

            searchResult.SlotNumber(i).SetActive(true);
            displaySlots.Add(searchResult);
        }

        #region Callbacks
        for (int s = 0; s < display.items.Length; s++)
        {
            // Copies the loop variable so each lambda keeps its own slot number instead of the
            // value s has when the loop ends.
            int index = s;
            displaySlots[s].button.onDeselect.AddListener(() => { 
                _hover = -1;

                UpdateLabel(index);
            });
            displaySlots[s].button.onSelect.AddListener(() => { 
                _hover = index;

                UpdateLabel(index);
            });

            displaySlots[s].button.onClick.AddListener(() => {
                // Clicking the slot that is already selected and filled empties it; clicking any
                // other slot only selects it.
                if (_selected == index && display.items[index] != null) { RemoveItem(); }

                Selected = index;
            });

            displaySlots[s].PinButton.onClick.AddListener(() => {
                // Toggles the pin: an unpinned slot pins the Item currently in it, and a pinned
                // slot is unpinned.
                display.pinned[index] = display.pinned[index] == null ? display.items[index].item : null;

                // Redraws the slot after the toggle; the slot number is shown only when the slot
                // is neither pinned nor filled, otherwise -1 hides it.
                displaySlots[index]
                    .SlotNumber(display.pinned[index] == null && display.items[index] == null ? index : -1)
                    .PinnedItemIcon(display.pinned[index] == null ? null : display.pinned[index].icon)
                    .Outline(display.pinned[index] == null && display.items[index] == null ? Color.clear : ColorPalette.Quality[display.items[index].item.quality], display.items[index] != null && display.items[index].item.craftingstation != string.Empty)
                    .Pinned(display.pinned[index] != null, display.items[index] != null);
            });
        }
        #endregion

        // Empty all items out of the items array, then populate the slot with the correct information of pinned items
        for (int i = 0; i < display.items.Length; i++)
        {
            // An empty slot shows its pinned item's icon with a faint outline of that item's
            // quality colour at alpha 0.15, or the slot number if nothing is pinned.
            if (display.items[i] == null)
            {
                displaySlots[i]
                    .SetItem(string.Empty)
                    .SlotNumber(display.pinned[i] == null ? i : -1)
                    .PinnedItemIcon(display.pinned[i] == null ? null : display.pinned[i].icon)
                    .Outline(display.pinned[i] == null ? Color.clear : ColorPalette.Quality[display.pinned[i].quality].ColorAlpha(0.15f), display.pinned[i] != null && display.pinned[i].craftingstation != string.Empty)
                    .Pinned(display.pinned[i] != null, display.pinned[i] != null)
                    .SetActive(true);
            }
            else 
            {
                // A filled slot shows the item's icon with a full-strength outline in its quality
                // colour.
                displaySlots[i]
                    .SetItem(display.items[i].item.id)
                    .SlotNumber(-1)
                    .ItemQuantity(0)
                    .ItemIcon(display.items[i].item.icon)
                    .Outline(ColorPalette.Quality[display.items[i].item.quality], display.items[i].item.craftingstation != string.Empty)
                    .Pinned(display.pinned[i] != null, true)
                    .SetActive(true);
            }
        }

        Translate();

        // Keeps track of input type in event of swap
        UpdatePromptGraphics(App.Input.InputType());
        // Clear removes this handler, so the prompt icons keep following the input type only while
        // a display is bound.
        App.Input.GetPlayerAction().OnLastInputTypeChanged += UpdatePromptGraphics;

        // Going through the setter draws the selection and prompt on slot 0 before the next empty
        // slot is picked.
        Selected = 0;

        // Update inventory name labels to default
        furnitureGUI.inventoryGUI.UpdateItem(string.Empty);
        furnitureGUI.inventoryGUI.UpdateAllItems();

        // Set selected on top available item
        Selected = NextEmpty(Selected);
    }

    /// <summary>
    /// [Add item to display] Insert the item into the slot based on (<param name="slot"/>). 
    /// </summary>
    /// <param name="item">ID of item to add to slot</param>
    /// <param name="slot">Slot number, if -1, default to (_selected<see cref="Selected"/>) </param>
    public void AddItem(Item item, int slot = -1)
    {
        // A negative slot means the selected one, e.g. AddItem(item) with _selected = 2 fills slot
        // 2.
        slot = slot < 0 ? _selected : slot;

        // Adding the same id at the same quality that the slot already holds does nothing.
        if (displaySlots[slot].itemID == item.id && furnitureGUI.slotsGUI.display.items[slot].item.quality == item.quality)
        {
            return;
        }

        // There is currently an item in the slot, need to first remove it
        if (displaySlots[slot].itemID != string.Empty)
        {
            // RemoveItem is called without a slot here, so it acts on _selected; the earlier item
            // goes back to the inventory panel before the new one is placed.
            RemoveItem();
        }

        // Call add via GUI, since we need to remove old item and update slot
        display.AddItem(slot, item).Invoke();

        // The prompt shown on this slot is computed from the selected slot's contents.
        displaySlots[slot]
            .SetItem(item.id)
            .SlotNumber(-1)
            .ItemQuantity(0)
            .PinnedItemIcon(display.items[slot] == null ? display.pinned[slot].icon : null)
            .ItemIcon(item.icon)
            .Outline(ColorPalette.Quality[item.quality], item.craftingstation != string.Empty)
            .Pinned(display.pinned[slot] != null, display.items[slot] != null)
            .Prompt((display.items[_selected] != null || display.pinned[_selected] != null) && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource ? GUIFurnitureItem.PromptButton.Y : GUIFurnitureItem.PromptButton.None)
            .SetActive(true);

        // Update the label
        UpdateLabel(slot);

        // Update selected to the next empty slot item (if any)
        Selected = NextEmpty(_selected);
    }

    /// <summary>
    /// [Remove item from display] Remove the item in the slot based on (<param name="slot"/>). 
    /// </summary>
    /// <param name="slot">Slot number, if -1, default to (_selected<see cref="Selected"/>) </param>
    public void RemoveItem(int slot = -1)
    {
        // A negative slot means the selected one, as in AddItem.
        slot = slot < 0 ? _selected : slot;

        // Read before RefreshSlot, which resets the widget with SetItem(string.Empty).
        string itemID = displaySlots[slot].itemID;
 
        display.RemoveItem(slot).Invoke();

        RefreshSlot(slot);

        // Add the item into the player's inventory if it exists and exclude if using gamepad input
        if (itemID != string.Empty)
        {
            // The second argument is true only for mouse or keyboard input, so the returned item
            // is focused in the inventory panel except on gamepad.
            furnitureGUI.inventoryGUI.UpdateItem(itemID, App.Input.InputType() != InControl.BindingSourceType.DeviceBindingSource);
        }

        // For the displaySlots array, find the appropriate slot based on display.item slot
        // and update its display to the given input type
        displaySlots.ForEach(s => s.Selected(s == displaySlots[slot]));

        // Update the label
        UpdateLabel(slot);
    }

    /// <summary>
    /// Redraws a slot in its empty look: the pinned icon and a 0.15-alpha quality outline when
    /// pinned, otherwise the slot number. The prompt is computed from the selected slot, not from
    /// this one.
    /// </summary>
    public void RefreshSlot(int slot)
    {
        displaySlots[slot]
            .SetItem(string.Empty)
            .SlotNumber(display.pinned[slot] == null ? slot : -1)
            .PinnedItemIcon(display.pinned[slot] == null ? null : display.pinned[slot].icon)
            .ItemIcon(display.items[slot] == null ? null : display.items[slot].item.icon)
            .Outline(display.pinned[slot] == null ? Color.clear : ColorPalette.Quality[display.pinned[slot].quality].ColorAlpha(0.15f), display.pinned[slot] != null && display.pinned[slot].craftingstation != string.Empty)
            .Pinned(display.pinned[slot] != null, display.pinned[slot] != null)
            .Prompt((display.items[_selected] != null || display.pinned[_selected] != null) && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource ? GUIFurnitureItem.PromptButton.Y : GUIFurnitureItem.PromptButton.None);
    }

    /// <summary>
    /// The setter is the one path that moves the highlight, prompt and label together; it also
    /// focuses the slot's item in the inventory panel for mouse or keyboard input.
    /// </summary>
    public int Selected
    {
        get { return _selected; }
        set
        {
            // Out-of-range values are dropped silently, e.g. with 6 slots both 6 and -1 leave the
            // selection unchanged.
            if (value >= display.items.Length || value < 0) { return; } // Bounds checking

            // Clears the highlight and prompt from the previous slot before moving.
            if (_selected < display.items.Length)
            {
                displaySlots[_selected].Selected(false).Prompt(GUIFurnitureItem.PromptButton.None);
            }

            _selected = value;
            displaySlots[_selected]
                .Selected(true)
                .Prompt((display.items[_selected] != null || display.pinned[_selected] != null) && App.Input.InputType() == InControl.BindingSourceType.DeviceBindingSource ? GUIFurnitureItem.PromptButton.Y : GUIFurnitureItem.PromptButton.None);

            // Update the label
            UpdateLabel(_selected);

            // Get the selected item in that slot and select it in the inventory UI
            if (display.items[_selected] == null || furnitureGUI.inventoryGUI._items.ContainsKey(display.items[_selected].item.id) == false) { return; }
            // The item is focused in the inventory only when the slot holds an item the inventory
            // panel lists, and only for mouse or keyboard input.
            if (App.Input.InputType() == InControl.BindingSourceType.MouseBindingSource || App.Input.InputType() == InControl.BindingSourceType.KeyBindingSource)
            {
                furnitureGUI.inventoryGUI.UpdateItem(displaySlots[_selected].itemID,true);
            }
        }
    }

    /// <summary>
    /// Searches from start to the end, then from 0 up to start, and returns start if every slot is
    /// filled. For example, with 5 slots, start 3, slots 3 and 4 filled and slot 0 empty, it
    /// returns 0.
    /// </summary>
    public int NextEmpty(int start) 
    {
        for (int i = start; i < display.items.Length; i++)
        {
            if (display.items[i] == null) { return i; }
        }
        for (int i = 0; i < start; i++)
        {
            if (display.items[i] == null) { return i; }
        }

        return start;
    }

    /// <summary>
    /// An empty slot shows "-" in white; a filled slot shows the translated item id coloured by the
    /// item's quality.
    /// </summary>
    void UpdateLabel(int slot)
    {
        if (displaySlots[slot].itemID == string.Empty)
        {
            _itemLabel.text = "-";
            _itemLabel.color = Color.white;
        }
        else if (_hover == -1)
        {
            _itemLabel.text = Translator.Translate(displaySlots[slot].itemID);
            _itemLabel.color = ColorPalette.Quality[furnitureGUI.slotsGUI.display.items[slot].item.quality];
        }
        else
        {
            _itemLabel.text = Translator.Translate(displaySlots[slot].itemID);
            _itemLabel.color = ColorPalette.Quality[furnitureGUI.slotsGUI.display.items[slot].item.quality];
        }
    }

    /// <summary>
    /// The restock button and the gamepad shortcut both end up here.
    /// </summary>
    public void Restock()
    {
        PinnedRestock();
    }

    /// <summary>
    /// Fills every empty slot with the first Item of a randomly chosen inventory entry that
    /// NonZeroDict keeps, then restores the selection the player had before.
    /// </summary>
    void RandomRestock()
    {
        int startSlot = _selected;

        // Iterate through each slot.
        for (int i = 0; i < display.items.Length;i++)
        {
            // If empty, find a random item and add it to the slot.
            if (displaySlots[i].itemID == string.Empty)
            {
                // Pointing _selected at slot i makes the AddItem call below target this slot.
                _selected = i;

                // Use ProjectUtility.NonZeroDict to get a dictionary with no null value or empty values
                var non0Dict = ProjectUtility.NonZeroDict(GameManager.Shop.inventory);

                // Make sure the items dictionary is not empty
                if (non0Dict.Keys.Count > 0)
                {
                    // Random.Range with int arguments excludes the upper bound, so the index stays
                    // inside the key list.
                    int random = UnityEngine.Random.Range(0, non0Dict.Keys.Count); // From 0 to count, random limit is exclusive
                    var key = non0Dict.Keys.ToList()[random];

                    // Get the first item in the dictionary
                    AddItem(non0Dict[key][0]);
                    furnitureGUI.inventoryGUI.UpdateItem(key, false);
                }
            }
        }

        // Reset selected to current _selected
        Selected = startSlot;
    }

    /// <summary>
    /// Refills each empty, pinned slot from the shop inventory and restores the original selection
    /// when done. _selected is reset to i on every pass, because AddItem moves it to the next empty
    /// slot.
    /// </summary>
    void PinnedRestock()
    {
        int startSlot = _selected;

        // Iterate through each slot.
        for (int i = 0; i < display.items.Length; i++)
        {
            _selected = i;

            // If pinned and empty, grab the pinned item from the inventory at that quality and add it
            if (display.items[_selected] == null)
            {
                Item pinnedItem = display.pinned[_selected];

                if (pinnedItem != null && GameManager.Shop.inventory.ContainsKey(pinnedItem.id))
                {
                    // Takes an item of the pinned quality when one exists, otherwise the highest
                    // quality held. For example, a pin at quality 2 with stock at qualities 0 and
                    // 1 gets quality 1.
                    if (GameManager.Shop.inventory[pinnedItem.id].FirstOrDefault(item => item.quality == pinnedItem.quality) != null)
                    {
                        AddItem(GameManager.Shop.inventory[pinnedItem.id].First(item => item.quality == pinnedItem.quality));
                    }
                    else if (GameManager.Shop.inventory[pinnedItem.id].FirstOrDefault() != null)
                    {
                        AddItem(GameManager.Shop.inventory[pinnedItem.id].First(item => item.quality == GameManager.Shop.inventory[pinnedItem.id].Max(q => q.quality)));
                    }

                    // Refreshes the inventory entry for the pinned id whenever that id is in the
                    // inventory, even if no item was added.
                    furnitureGUI.inventoryGUI.UpdateItem(pinnedItem.id, false);
                }
            }
        }

        // Reset selected to current _selected
        Selected = startSlot;
    }

    /// <summary>
    /// Empties every slot through the display directly, without RemoveItem, so neither the
    /// highlight nor the inventory focus changes per slot.
    /// </summary>
    public void RemoveAllItems()
    {
        // Iterate through all slots and remove the items (if any)
        for (int i = 0; i < display.items.Length; i++)
        {
            string itemID = displaySlots[i].itemID; // Save itemID for inventoryGUI to update previous state

            display.RemoveItem(i).Invoke(); // Item fetch handled in RemoveItem

            RefreshSlot(i);

            UpdateLabel(i);

            // Update the item entry in the inventory to default name (for the gamepad onlincommands)
            furnitureGUI.inventoryGUI.UpdateItem(itemID, false);

            // Update the itemPrompt
            displaySlots[i].Prompt(GUIFurnitureItem.PromptButton.None);
        }

        // Assigning the current index again makes the setter redraw the highlight, prompt and
        // label that the loop cleared.
        Selected = _selected;
    }

    /// <summary>
    /// Fills each empty slot, in order, with the highest-quality item held under id.
    /// </summary>
    public void FillAllEmptyWith(string id)
    {
        // Iterate through all slots and fill all empty slots with specified item
        for (int i = 0; i < display.items.Length; i++)
        {
            // Player doesn't have any items of that category
            if (GameManager.Shop.inventory[id].Count == 0) { return; }

            // Only continue if section is empty
            if (displaySlots[i].itemID != string.Empty) { continue; }

            AddItem(GameManager.Shop.inventory[id].First(item => item.quality == GameManager.Shop.inventory[id].Max(q => q.quality)), i);
            furnitureGUI.inventoryGUI.UpdateItem(id, false);
        }
    }

    /// <summary>
    /// Mouse, keyboard, none and unknown inputs hide the gamepad icons and every slot prompt.
    /// Gamepad input shows them and picks the sprite set for the active device style.
    /// </summary>
    void UpdatePromptGraphics(InControl.BindingSourceType binding)
    {
        switch (binding)
        {
            case InControl.BindingSourceType.None:
            case InControl.BindingSourceType.MouseBindingSource:
            case InControl.BindingSourceType.KeyBindingSource:
            case InControl.BindingSourceType.UnknownDeviceBindingSource:
                _restockIcon.color = Color.clear;
                _itemIconLeft.color = Color.clear;
                _itemIconRight.color = Color.clear;

                displaySlots.ForEach(slot => slot.Prompt(GUIFurnitureItem.PromptButton.None));
                break;
            case InControl.BindingSourceType.DeviceBindingSource:
                _restockIcon.color = Color.white;
                _itemIconLeft.color = new Color(0.70f, 0.70f, 0.7f);
                _itemIconRight.color = new Color(0.70f, 0.70f, 0.7f);

                displaySlots.ForEach(slot => slot.Prompt(GUIFurnitureItem.PromptButton.None));

                // Fetch the input controller type
                switch (InControl.InputManager.ActiveDevice.DeviceStyle)
                {
                    // Any listed style without its own set uses the xbox360 sprites; styles
                    // missing from this switch keep whatever sprites were set before.
                    case InControl.InputDeviceStyle.Unknown:
                    case InControl.InputDeviceStyle.Xbox360:
                    case InControl.InputDeviceStyle.NintendoNES:
                    case InControl.InputDeviceStyle.NintendoSNES:
                    case InControl.InputDeviceStyle.Nintendo64:
                    case InControl.InputDeviceStyle.NintendoGameCube:
                    case InControl.InputDeviceStyle.NintendoWii:
                    case InControl.InputDeviceStyle.NintendoWiiU:
                    case InControl.InputDeviceStyle.NintendoSwitch:
                    case InControl.InputDeviceStyle.SteamController:
                    case InControl.InputDeviceStyle.AppleMFi:
                    case InControl.InputDeviceStyle.AmazonFireTV:
                    case InControl.InputDeviceStyle.NVIDIAShield:
                    case InControl.InputDeviceStyle.AndroidTV:
                    case InControl.InputDeviceStyle.Vive:
                    case InControl.InputDeviceStyle.Oculus:
                        _restockIcon.sprite = App.self.inputGraphics.xbox360.X;
                        _itemIconLeft.sprite = App.self.inputGraphics.xbox360.LB;
                        _itemIconRight.sprite = App.self.inputGraphics.xbox360.RB;
                        break;
                    case InControl.InputDeviceStyle.XboxOne:
                        _restockIcon.sprite = App.self.inputGraphics.xboxone.X;
                        _itemIconLeft.sprite = App.self.inputGraphics.xboxone.LB;
                        _itemIconRight.sprite = App.self.inputGraphics.xboxone.RB;
                        break;
                    case InControl.InputDeviceStyle.PlayStation2:
                    case InControl.InputDeviceStyle.PlayStation3:
                    case InControl.InputDeviceStyle.PlayStation4:
                    case InControl.InputDeviceStyle.PlayStationVita:
                    case InControl.InputDeviceStyle.PlayStationMove:
                        _restockIcon.sprite = App.self.inputGraphics.ps4.Square;
                        _itemIconLeft.sprite = App.self.inputGraphics.ps4.L1;
                        _itemIconRight.sprite = App.self.inputGraphics.ps4.R1;
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Undoes SetDisplay: nulling display stops Update, and deactivating the pooled widgets lets
    /// the next SetDisplay reuse them.
    /// </summary>
    public void Clear()
    {
        display = null;
        _selected = 0;

        displaySlots.Clear();

        _itemPool.ForEach(slot => slot.SetActive(false));

        _restockButton.onClick.RemoveAllListeners();

        App.Input.GetPlayerAction().OnLastInputTypeChanged -= UpdatePromptGraphics;
    }

    public void Translate()
    {
        _restockButton.label.text = Translator.Translate("restock");
    }
}
