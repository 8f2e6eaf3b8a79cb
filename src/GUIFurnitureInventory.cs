/*
 * Shows the shop's inventory as a grid of pooled item widgets keyed by item id, with an
 * empty-string entry that removes placed furniture instead of adding it. Clicking an item adds one
 * inventory entry of a chosen quality to furnitureGUI.slotsGUI; holding fills every empty slot
 * with it, and holding the empty entry removes all items. A row of quality buttons shows
 * per-quality counts, and on a gamepad the right stick steps through them. Selection, scrolling
 * and button prompts differ for gamepad and mouse input. Init subscribes to input-type changes and
 * wires the quality buttons, and Clear undoes both.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using InControl;
using UnityEngine.EventSystems;

public class GUIFurnitureInventory : MonoBehaviour
{
    [SerializeField] private TMP_Text           _filterLabel;
    [SerializeField] private RectTransform      _contentLocation;           // Content transform
    [SerializeField] private GUIFurnitureItem   _itemPrefab;                // Button prefab

    [SerializeField] private Image              _filterPromptIconLeft;      // LT/L2
    [SerializeField] private Image              _filterPromptIconRight;     // RT/R2
    [SerializeField] private Image              _qualityPromptIcon;         // RS

    [SerializeField] private ScrollRect         _scrollRect;

    /// <summary>
    /// Widgets are reused from this pool when their isActive is false, and new ones are
    /// instantiated only when none is free.
    /// </summary>
    [SerializeField] private List<GUIFurnitureItem> _itemPool;
    /// <summary>
    /// A button's list index is compared with (int)Shopkeeper.Quality, so the list order must
    /// follow the quality values.
    /// </summary>
    public                   List<GUIFurnitureQuality>  qualityButtons;

    /// <summary>
    /// Index into qualityButtons of the highlighted quality; change it through SelectedQuality so
    /// the highlight stays in step.
    /// </summary>
    public int _selectedQuality;
    private int _qualityIndex;
    /// <summary>
    /// Set by an item's hold callback so that ItemButton ignores the next click.
    /// </summary>
    private bool abortItemButtonClick;

    [Header("Components")]
    public GUIFurniture     furnitureGUI;
    /// <summary>
    /// Dictionary key order gives the item indices used by ItemButton and ScrollRoutine; the
    /// string.Empty key is the remove entry.
    /// </summary>
    public Dictionary<string, GUIFurnitureItem> _items = new Dictionary<string, GUIFurnitureItem>();

    /// <summary>
    /// Update, UpdatePromptGraphics and ItemAppearance index _items with this key, so the matching
    /// entry must exist whenever they run.
    /// </summary>
    private string  _selectedItem       = string.Empty;
    /// <summary>
    /// Lets UpdateQualityButtons keep the previous quality when the same item is selected again.
    /// </summary>
    private string  _lastSelectedItem   = string.Empty;

    [SerializeField] private GridLayoutGroup       _gridLayout;

    // Scrolling

    private AnimationCurve scrollEase = AnimationCurve.EaseInOut(0f,0f, 1f,1f);

    private float       _scrollPos;                                         // Scroll rect position to be re-set after updating the shopkeeper's inventory entries
    /// <summary>
    /// At most one scroll animation runs; ItemAppearance stops it before starting another.
    /// </summary>
    private Coroutine   _scrollRoutine;

    // Initialization
    public void Init()
    {
        // UpdatePromptGraphics reads _items[_selectedItem], so the selected entry must already
        // exist when Init runs.
        UpdatePromptGraphics(App.Input.InputType());
        App.Input.GetPlayerAction().OnLastInputTypeChanged += UpdatePromptGraphics;

        // A quality button adds the selected item at the quality matching that button's index.
        qualityButtons.ForEach(b => b.button.onClick.AddListener(() =>
        {
            _qualityIndex = qualityButtons.IndexOf(b);
            ItemButton(_items[_selectedItem].itemID, _qualityIndex);
        }));
    }

    // Update
    private void Update()
    {
        // Abort, no items in list
        if (_items.Count == 0) return;

        // Gamepad input only; mouse and keyboard use the else branch.
        if (App.Input.InputType() == BindingSourceType.DeviceBindingSource)
        {
            if (App.Input.LeftStick_WasPressed() || App.Input.DPadUp_Down() || App.Input.DPadDown_Down() || App.Input.DPadLeft_Down() || App.Input.DPadRight_Down())
            {
                // After mouse use the EventSystem may have no selection, so any navigation input
                // gives focus back to the current item.
                if (GameManager.GameUI.eventSystem.currentSelectedGameObject == null)
                {
                    _items[_selectedItem].button.interactable = false;
                    GameManager.GameUI.eventSystem.SetSelectedGameObject(_items[_selectedItem].gameObject);
                    _items[_selectedItem].button.interactable = true;
                }
            }

            // On press the item shows a pressed prompt and starts its hold progress; the second
            // argument is true only for the empty entry.
            if (App.Input.Interact_Down())                           _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.Interact, pressed: true)
                                                                                          .HoldProgress(true, _selectedItem == string.Empty);
            if (App.Input.Interact_Up())                            _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.Interact, pressed: false);
            // L3 always drives the empty entry's hold, which removes all items, whatever is
            // selected; its pressed prompt shows only while another item is selected.
            if(App.Input.LSButton_Down())
            {
                if (_selectedItem != string.Empty) _items[string.Empty].Prompt(GUIFurnitureItem.PromptButton.L3, pressed: true);
                _items[string.Empty].HoldProgress(true, true);
            }
            if (App.Input.LSButton_Up() && _selectedItem != string.Empty)                _items[string.Empty].Prompt(GUIFurnitureItem.PromptButton.L3, pressed: false);

            // Item's quality
            if (App.Input.RightStick().Right.WasPressed)
            {
                // The setter ignores values past the visible quality buttons, and the prompt icon
                // turns white while the stick is pushed if more than one quality is visible.
                SelectedQuality++;
                _qualityPromptIcon.color = qualityButtons.Count(q => q.gameObject.activeSelf) > 1 ? Color.white : Color.clear;
            }
            if (App.Input.RightStick().Left.WasPressed)
            {
                SelectedQuality--;
                _qualityPromptIcon.color = qualityButtons.Count(q => q.gameObject.activeSelf) > 1 ? Color.white : Color.clear;
            }
            if (App.Input.RightStick().Right.WasReleased || App.Input.RightStick().Left.WasReleased)
            {
                // On release the icon goes back to grey, matching UpdatePromptGraphics.
                _qualityPromptIcon.color = qualityButtons.Count(q => q.gameObject.activeSelf) > 1 ? new Color(0.7f, 0.7f, 0.7f) : Color.clear;
            }

        }
        else
        {
            // A mouse hold starts only while the cursor is over the selected item.
            if (App.Input.LeftMouseButton_Down() && _items[_selectedItem].CursorInsideRect) _items[_selectedItem].HoldProgress(true, _selectedItem == string.Empty);
        }
    }

    public void UpdateAllItems()
    {
        // Keys are copied to a list before UpdateItem runs on each of them.
        ProjectUtility.NonZeroDict(GameManager.Shop.inventory).Keys.ToList()
        .ForEach(id => {
                        UpdateItem(id);
                       });
    }

    public void UpdateItem(string id, bool select = false)
    {
        // Seeds never get a widget; the empty id skips the lookup because it is not an item.
        if (id != string.Empty && GameManager.Game.Items[id].category == "seed") return;
        if (_items.ContainsKey(id))
        {
            // Known item: refresh its widget and the quality counts.
            ItemAppearance(id, select);
            UpdateQualityButtons(id);
        }
        else
        {
            // New item: take a free pooled widget or instantiate one under the content transform.
            GUIFurnitureItem GUIitem = _itemPool.FirstOrDefault(slot => slot.isActive == false);
            if (GUIitem == null) { GUIitem = Instantiate(_itemPrefab, _contentLocation); _itemPool.Add(GUIitem); }

            if (!_items.ContainsKey(id))
            {
                _items.Add(id, GUIitem);

                // Setting the empty item
                if (id == string.Empty)
                {
                    // The remove entry becomes the selection when created; a click removes one
                    // item, a hold removes all.
                    _selectedItem = id;

                    _items[id].button.onSelect.AddListener(() =>
                    {
                        ItemAppearance(id, true);
                    });

                    _items[id].button.onClick.AddListener(() =>
                    {
                        furnitureGUI.slotsGUI.RemoveItem();
                        
                        ItemAppearance(id, true);
                        UpdateQualityButtons(id);
                    });

                    _items[id].holdCallBack.AddListener(() => {

                        furnitureGUI.slotsGUI.RemoveAllItems();
                        
                    });

                    // The L3 prompt shows only for gamepad input.
                    _items[id].CrossIcon(true, 0.25f)
                              .NavigationMode(Navigation.Mode.Automatic)
                              .Prompt(App.Input.InputType() == BindingSourceType.DeviceBindingSource ? GUIFurnitureItem.PromptButton.L3 : GUIFurnitureItem.PromptButton.None, false)
                              .SetActive(true)
                              .Selected(true);

                    UpdateQualityButtons(id);
                    // Returns early so the remove entry never gets the item listeners below.
                    return;
                }
                
                // Setting other items
                _items[id].button.onSelect.AddListener(() => {
                    // On gamepad, focus changes selection; with a mouse, selection follows
                    // onMouseDown.
                    if (App.Input.InputType() == BindingSourceType.DeviceBindingSource) ItemAppearance(id, true);
                });
                _items[id].button.onMouseDown.AddListener(() => {
                    ItemAppearance(id, true);
                });
                _items[id].button.onClick.AddListener(() =>
                {
                    // A mouse click passes -1, which makes ItemButton pick the highest quality in
                    // stock.
                    ItemButton(id, quality: (App.Input.InputType() == BindingSourceType.DeviceBindingSource ? SelectedQuality : -1));
                });
                _items[id].holdCallBack.AddListener(() =>
                {
                    furnitureGUI.slotsGUI.FillAllEmptyWith(id);

                    // The click that follows a hold is swallowed, so the hold does not also add
                    // one more item.
                    abortItemButtonClick = true;
                });

                _items[id].NavigationMode(Navigation.Mode.Automatic);
                // New items are shown unselected.
                ItemAppearance(id, false);
            }
        }                                                                                  // Creating a new GUIfurnitureItem
    }
    
    // Setting an item
    private void ItemButton(string id, int quality = -1)
    {
        if(abortItemButtonClick)
        {
            // One-shot: the flag is cleared so later clicks work again.
            abortItemButtonClick = false;
            return;
        }

        // The scroll position is restored at the end, after Canvas.ForceUpdateCanvases has rebuilt
        // the layout for the changed counts.
        _scrollPos = _scrollRect.verticalNormalizedPosition;
        // Index in key order, used to choose a neighbour if this entry is dropped.
        int itemsIndex = _items.Keys.ToList().IndexOf(id);

        // Adds the first inventory entry whose quality equals the request, or the highest stocked
        // quality when quality is negative; e.g. qualities {0,2,2} with -1 gives max 2 and the
        // first entry of quality 2.
        furnitureGUI.slotsGUI.AddItem(GameManager.Shop.inventory[id].First(i => (int)i.quality == (( quality >= 0)? quality : (int)GameManager.Shop.inventory[id].Max(q => q.quality))));
        ItemAppearance(id, true);
        UpdateQualityButtons(id);
        
        // If item was removed from inventory, set appearance of previous item in list
        if (!_items.ContainsKey(id))
        {
            // Steps back past the end and past hidden widgets; e.g. keys ["", a, b] with b removed
            // at index 2 gives index 1, so a is selected.
            if (itemsIndex >= _items.Keys.Count) itemsIndex--;
            List<string> itemKeys = _items.Keys.ToList();
            while (!_items[itemKeys[itemsIndex]].gameObject.activeSelf) itemsIndex--;
            ItemAppearance(_items[itemKeys[itemsIndex]].itemID, true);

            // ItemAppearance has just set _selectedItem to the neighbour, so this gives it focus.
            _items[_selectedItem].button.Select();
        }

        Canvas.ForceUpdateCanvases();
        _scrollRect.verticalNormalizedPosition = _scrollPos;
    }

    // Appearance of item
    private void ItemAppearance(string id, bool selected = false)
    {
        // Ids without a widget, such as seeds, are ignored.
        if (!_items.ContainsKey(id)) return;

        if (selected)
        {
            // The old selection is unhighlighted; on gamepad the remove entry keeps its L3 prompt.
            _items[_selectedItem].Selected(false)
                                 .Prompt(_items[_selectedItem].itemID == string.Empty && App.Input.InputType() == BindingSourceType.DeviceBindingSource ? GUIFurnitureItem.PromptButton.L3 : GUIFurnitureItem.PromptButton.None, false);
        
            _lastSelectedItem = _selectedItem;
            _selectedItem = id;
            
            _items[_selectedItem].Selected(true)
                                 .Prompt(GUIFurnitureItem.PromptButton.Interact, false);

            UpdateQualityButtons(id);

            // Gamepad only: scroll the grid so the new selection is visible.
            if (App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                if (_scrollRoutine != null) StopCoroutine(_scrollRoutine);
                _scrollRoutine = StartCoroutine(ScrollRoutine());
            }
        }

        // The remove entry has no inventory data to show.
        if (id == string.Empty) return;

        // Out of stock: the widget is hidden for reuse, the entry removed and selection falls back
        // to the remove entry.
        if (GameManager.Shop.inventory[id].Count == 0)
        {
            _items[id].SetActive(false);
            _items.Remove(id);

            _selectedItem = string.Empty;
            return;
        }

        // The highest quality in stock, used for the outline colour.
        Shopkeeper.Quality quality = GameManager.Shop.inventory[id].First(i => i.quality == GameManager.Shop.inventory[id].Max(q => q.quality)).quality;
        
        // The outline is drawn only for items with a crafting station.
        _items[id].SetItem(id)
                  .ItemQuantity(GameManager.Shop.inventory[id].Count)
                  .PinnedItemIcon(null)
                  .ItemIcon(id.ToIcon())
                  .Outline(ColorPalette.Quality[quality], GameManager.Game.Items[id].craftingstation != string.Empty)
                  .Selected(selected)
                  .Pinned(false)
                  .SetActive(true);
    }

    // Quality
    public void UpdateQualityButtons(string itemID)
    {
        qualityButtons.ForEach(b =>
        {
                // Each button counts inventory entries whose quality value equals its index; the
                // remove entry shows 0 everywhere.
                b.ItemQuantity( itemID == System.String.Empty ? 0 : GameManager.Shop.inventory[itemID].Count(item => (int)item.quality == qualityButtons.IndexOf(b)) );
        });

        // Joystick: selecting the quality button on inventory item selection
        if (itemID != string.Empty && App.Input.InputType() == BindingSourceType.DeviceBindingSource)
        {
            // Gamepad: clear every highlight, then pick one quality.
            qualityButtons.ForEach(q => q.Selected(false));

            // Reselecting the same item keeps its quality if that button is still visible;
            // otherwise the highest visible quality is chosen.
            if (itemID == _lastSelectedItem && qualityButtons[_selectedQuality].gameObject.activeSelf)
            {
                SelectedQuality = _selectedQuality;
            }
            else 
            if (qualityButtons.LastOrDefault(q => q.gameObject.activeSelf) != null)
            {
                // Selected returns the button, so IndexOf finds the one just highlighted.
                SelectedQuality = qualityButtons.IndexOf(qualityButtons.LastOrDefault(q => q.gameObject.activeSelf).Selected(true));
            }

            UpdatePromptGraphics(App.Input.InputType());
        }
    }

    public int SelectedQuality
    {
        get { return _selectedQuality; }
        set
        {
            // Ignored while the remove entry is selected or when value lies outside the first and
            // last visible buttons; e.g. with only buttons 1 and 3 visible, 0 and 4 are ignored.
            if (_selectedItem == string.Empty || value > qualityButtons.IndexOf(qualityButtons.Last(q => q.gameObject.activeSelf)) || value < qualityButtons.IndexOf(qualityButtons.First(q => q.gameObject.activeSelf))) return;

            int newValue = value;

            // Hidden buttons are skipped in the direction of change; e.g. from 1 with value 2
            // hidden, newValue becomes 3, and from 3 with 2 hidden it becomes 1.
            while(newValue >= 0 && newValue < qualityButtons.Count - 1 && !qualityButtons[newValue].gameObject.activeSelf)
            {
                if (newValue > _selectedQuality) newValue++;
                else if (newValue < _selectedQuality) newValue--;
            }

            // The old button is unhighlighted before the new one is highlighted.
            qualityButtons[_selectedQuality].Selected(false);
            _selectedQuality = newValue;
            qualityButtons[_selectedQuality].Selected(true);
        }
    }

    // Clear all items
    public void Clear()
    {
        // Pooled widgets are hidden but kept; Init must run again to rewire the quality buttons
        // and resubscribe.
        _itemPool.ForEach(slot => { slot.SetActive(false);
                                  });
        _items.Clear();

        qualityButtons.ForEach(q => { q.Clear();
                                      q.button.onClick.RemoveAllListeners();
                                    });

        App.Input.GetPlayerAction().OnLastInputTypeChanged -= UpdatePromptGraphics;
    }

    // Scrolling up/down to selected item
    private IEnumerator ScrollRoutine()
    {
        // Row of the selection: its index among visible widgets divided by the column count, as
        // integers.
        float   select  = _items.Values.Where(i => i.gameObject.activeSelf).ToList().IndexOf(_items[_selectedItem]) / _gridLayout.constraintCount;
        // Last row index, at least 1 to avoid dividing by zero; e.g. 10 items in 4 columns gives 3
        // rows, so max is 2.
        float   max     = Mathf.Max(1f, Mathf.Ceil((float)_items.Values.Count / _gridLayout.constraintCount) - 1);
        // 1 is the top of the scroll view; e.g. row 1 of max 2 gives 0.5.
        float   pos     = 1 - (select / max);

        float T = 0;
        while(T < 1f)
        {
            _scrollRect.verticalNormalizedPosition = Mathf.Lerp(_scrollRect.verticalNormalizedPosition, pos, scrollEase.Evaluate(T));

            // Unscaled time, so the 0.2 second animation also runs while the game is paused.
            T += Time.unscaledDeltaTime / 0.2f;

            yield return null;
        }

        // Snaps to the exact target, because the eased lerp from the current position may stop
        // short.
        _scrollRect.verticalNormalizedPosition = pos;
        // Cleared so ItemAppearance knows no animation is running.
        _scrollRoutine = null;
    }

    private void UpdatePromptGraphics(BindingSourceType binding)
    {
        // Keyboard, mouse and no input all hide the filter and quality icons and the item prompt;
        // only a gamepad shows them.
        switch (binding)
        {
            case BindingSourceType.None:
                _filterPromptIconLeft.color     = Color.clear;
                _filterPromptIconRight.color    = Color.clear;
                _qualityPromptIcon.color        = Color.clear;

                _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.None, false);
                break;

            case BindingSourceType.KeyBindingSource:
                _filterPromptIconLeft.color     = Color.clear;
                _filterPromptIconRight.color    = Color.clear;
                _qualityPromptIcon.color        = Color.clear;

                _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.None, false);
                break;

            case BindingSourceType.MouseBindingSource:
            case BindingSourceType.UnknownDeviceBindingSource:
                _filterPromptIconLeft.color     = Color.clear;
                _filterPromptIconRight.color    = Color.clear;
                _qualityPromptIcon.color        = Color.clear;

                _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.None, false);
                break;

            case BindingSourceType.DeviceBindingSource:
                _filterPromptIconLeft.color = new Color(0.7f, 0.7f, 0.7f); 
                _filterPromptIconRight.color = new Color(0.7f, 0.7f, 0.7f); 
                // The quality icon appears only when more than one quality is visible for the
                // item.
                _qualityPromptIcon.color = qualityButtons.Count(q => q.gameObject.activeSelf) > 1 ? new Color(0.7f, 0.7f, 0.7f) : Color.clear; 
                
                _items[_selectedItem].Prompt(GUIFurnitureItem.PromptButton.Interact, false);

                // Unknown and unlisted device styles use the Xbox 360 art; every PlayStation style
                // uses the PS4 art.
                switch (InputManager.ActiveDevice.DeviceStyle)
                {
                    // XBOX 360 AND ALL OTHER DEVICES
                    case InputDeviceStyle.Unknown:
                    case InputDeviceStyle.Xbox360:
                    default:
                        _filterPromptIconLeft.sprite   = App.self.inputGraphics.xbox360.LT;
                        _filterPromptIconRight.sprite  = App.self.inputGraphics.xbox360.RT;
                        _qualityPromptIcon.sprite      = App.self.inputGraphics.xbox360.Right_Stick;
                        break;

                    // XBOX ONE
                    case InputDeviceStyle.XboxOne:
                        _filterPromptIconLeft.sprite   = App.self.inputGraphics.xboxone.LT;
                        _filterPromptIconRight.sprite  = App.self.inputGraphics.xboxone.RT;
                        _qualityPromptIcon.sprite      = App.self.inputGraphics.xboxone.Right_Stick;
                        break;

                    // PLAYSTATION
                    case InputDeviceStyle.PlayStation2:
                    case InputDeviceStyle.PlayStation3:
                    case InputDeviceStyle.PlayStation4:
                    case InputDeviceStyle.PlayStationVita:
                    case InputDeviceStyle.PlayStationMove:
                        _filterPromptIconLeft.sprite   = App.self.inputGraphics.ps4.L2;
                        _filterPromptIconRight.sprite  = App.self.inputGraphics.ps4.R2;
                        _qualityPromptIcon.sprite      = App.self.inputGraphics.ps4.Right_Stick;
                        break;
                }

                break;
        }
    }
}
