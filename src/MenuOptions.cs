/*
 * Builds the selectable rows and tiles for one tab of a Unity menu, filled from the game data and
 * shop state in GameManager. Each Show* method walks one data set (items, furniture, floors,
 * walls, entrances, unlockables, events, objectives or a trader's stock) and calls an Add*
 * factory. Each factory instantiates a prefab under the vertical or grid container, appends it to
 * the shared entries list and subscribes onSelect handlers that update the preview window, info
 * label, scroll position and menu.selected. The Show* methods then attach the click behaviour:
 * placing furniture, unlocking sets, choosing swatches or changing a pending purchase. Index order
 * in entries drives recorded selection, explicit navigation, scrolling and the BuyItems rows.
 */
#pragma warning disable 649
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using InControl;
using System;
using System.Linq;

public class MenuOptions : MenuContent
{
    /// <summary>
    /// Set from outside the inspector; CreateEntry and CreateTile write into menu.selected on
    /// select without a null check, and BuyItems writes to menu.summary.
    /// </summary>
    [HideInInspector]
    public Menu menu;
    /// <summary>
    /// Key for menu.selected; its label text is also compared with the translated "shop" string to
    /// choose the wording of locked entries.
    /// </summary>
    [HideInInspector]
    public MenuTab tab;
    /// <summary>
    /// entryPrefab backs CreateButton and CreateEntry; buyItemEntryPrefab is used only by
    /// AddBuyItemEntry; tileEntryPrefab only by CreateTile.
    /// </summary>
    [Header("Prefabs")]
    public MenuOptionEntry entryPrefab;
    public MenuOptionEntry buyItemEntryPrefab;
    public MenuOptionEntry tileEntryPrefab;
    [Header("Entries")]
    public RectTransform entryLocationVertical;
    public RectTransform entryLocationGrid;
    /// <summary>
    /// Every entry this component creates, in creation order and from both containers. Its indices
    /// are what menu.selected stores, what the navigation loops link, what the scroll position is
    /// computed from and what BuyItems pairs with its shopping list.
    /// </summary>
    public List<MenuOptionEntry> entries;
    [Header("Other")]
    public AnimationCurve scrollCurve;
    public LayoutElement layoutElement;
    [HideInInspector]
    public ScrollRect scrollRect;
    [HideInInspector]
    public MenuPreview previewWindow;
    [HideInInspector]
    public TMP_Text infoLabel;

    private bool _gridView;
    /// <summary>
    /// Setting this shows exactly one container and points scrollRect.content at it, so scrollRect
    /// must already be assigned. The ShowUnlocked* tile methods read the backing field and add
    /// nothing while it is false.
    /// </summary>
    public bool gridView
    {
        get
        {
            return _gridView;
        }
        set
        {
            _gridView = value;
            entryLocationVertical.gameObject.SetActive(!_gridView);
            entryLocationGrid.gameObject.SetActive(_gridView);
            scrollRect.content = _gridView ? entryLocationGrid : entryLocationVertical;
        }
    }

    private void OnEnable()
    {
        // Resets the vertical list to its top each time the component is enabled; the rebuild
        // below is deferred through App.self.DelayMethod.
        entryLocationVertical.anchoredPosition = new Vector2(0,0);
        App.self.DelayMethod(() => {
            // Let's do this to cause the menu to rebuild itself and fix weird flickering from above method
            LayoutRebuilder.ForceRebuildLayoutImmediate(entryLocationVertical);
        });
    }

    /// <summary>
    /// Plain button that runs the caller's action on click. Unlike CreateEntry it does not record
    /// menu.selected; it only keeps the scroll position following the selection.
    /// </summary>
    public MenuOptionEntry CreateButton(UnityAction function)
    {
        MenuOptionEntry entry = Instantiate(entryPrefab, entryLocationVertical, false);
        entries.Add(entry);
        entry.onClick.AddListener(function);

        entry.onSelect += () =>
        {
            // A new scroll action is built and invoked on every select, so it reads the entries
            // list as it is at that moment.
            UpdateScrollRectPosition(entry).Invoke();
        };

        return entry;
    }

    /// <summary>
    /// Shared factory for vertical rows and event or objective rows. IndexOf runs at select time,
    /// so the stored index reflects the list at that moment, not at creation.
    /// </summary>
    private MenuOptionEntry CreateEntry(Transform location)
    {
        MenuOptionEntry entry = Instantiate(entryPrefab, location, false);
        entries.Add(entry);

        entry.onSelect += () =>
        {
            menu.selected[tab] = entries.IndexOf(entry);
            UpdateScrollRectPosition(entry).Invoke();
        };

        return entry;
    }

    /// <summary>
    /// Builds a vertical row for a Base and picks label, cost and info text by exact runtime type.
    /// A subclass of Item or Furniture therefore falls through to the plain-label branch. onSelect
    /// handlers run in subscription order: index and scroll from CreateEntry, then preview, then
    /// info text. useunlockprice switches the displayed cost to unlockprice for furniture and
    /// structures.
    /// </summary>
    public MenuOptionEntry AddEntry(Base entry, bool useunlockprice = false)
    {
        MenuOptionEntry result = CreateEntry(entryLocationVertical);

        bool isItem = entry.GetType() == typeof(Item);

        result.onSelect += () =>
        {
            // Walls and entrances also get support pillars. Their id is taken from the text before
            // the first underscore plus "_support0", so an id such as "brick_wall0" looks up
            // "brick_support0" in the "wall" dictionary. "_wall" is tested before "entrance", so
            // an id containing both is previewed as a wall.
            if (previewWindow)
            {
                if(isItem)
                {
                    previewWindow.PreviewObject(entry.prefab, isItem);
                }
                else
                {
                    // WALL
                    if(entry.id.Contains("_wall"))
                        previewWindow.PreviewObject(entry.prefab, isItem).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 1f);
                    // ENTRANCE
                    else if(entry.id.Contains("entrance"))
                        previewWindow.PreviewObject(entry.prefab, isItem).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 2f);
                    // FURNITURE/FLOOR?
                    else
                        previewWindow.PreviewObject(entry.prefab, isItem);
                }
            }
        };


        // Items show their buy price as the cost and their icon; the info text lists buy, sell and
        // profit.
        if(entry.GetType() == typeof(Item))
        {
            Item item = (Item)entry;
            
            result.label.text = Translator.Translate(item.id);
            result.SetCost(item.buyprice);
            result.SetIcon(item.icon);

            result.onSelect += () => 
            {
                // Info text is written only while the label exists and its parent panel is active;
                // otherwise selecting changes only the preview and scroll.
                if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
                {
                    // CURRENT ITEM
                    string buy = Translator.Translate("buy") + ": " + item.buyprice.ToString() + Shopkeeper.InlineGraphic.coin;
                    string sell = Translator.Translate("sell") + ": " + item.sellprice.ToString() + Shopkeeper.InlineGraphic.coin;
                    // Profit is sell minus buy: buy 30 and sell 45 gives 15, and a sell price
                    // below the buy price gives a negative number.
                    string profit = Translator.Translate("profit") + ": " + (item.sellprice-item.buyprice).ToString() + Shopkeeper.InlineGraphic.coin;

                    infoLabel.text = buy + "   \t" + sell + "   \t" + profit;
                }
            };
        }
        else if(entry.GetType() == typeof(Furniture))
        {
            // NOTE: The structures are stored as furniture as well so yeah.
            Furniture furniture = (Furniture)entry;

            result.label.text = Translator.Translate(furniture.id);
            // Cost shown is unlockprice when the caller passes useunlockprice (as
            // ShowUnlockOptions does), otherwise buyprice.
            result.SetCost((useunlockprice) ? furniture.unlockprice : furniture.buyprice);

            result.onSelect += () =>
            {
                if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
                {
                    string description = string.Empty;
                    // Read from the row's quantity label when selected, so anything written there
                    // later (SetLabel, "unlocked") appears here.
                    string quantity = result.quantityLabel.text;
                    string append = string.Empty;
                    string capacity = string.Empty; // Only some have capacity
                    string appeal = string.Empty;

                    // Description precedence: display with a Display component on its prefab, then
                    // counter tag, then the decoration category, then positive capacity as
                    // storage. Anything else uses the translation key formed from its id plus
                    // "Description".
                    if (furniture.tags.Contains("display") && furniture.prefab.GetComponent<Display>() != null)
                    {
                        description = Translator.Translate("displayDescription");
                        // Slot count is the number of item transforms on the prefab's Display
                        // component.
                        append = Translator.Translate("slots") + ": " + furniture.prefab.GetComponent<Display>().itemTransforms.Count.ToString();
                    }
                    else if (furniture.tags.Contains("counter"))
                    {
                        description = Translator.Translate("counterDescription") + "\n" + Translator.Translate ("uniqueDescription");
                    }
                    else if (furniture.category == "decoration")
                    {
                        description = Translator.Translate("decorationDescription");
                    }
                    else
                    {
                        // Item which does not fall into categories
                        if(furniture.capacity > 0)
                        {
                            // Obviously anything here will have a capacity
                            
                            description = Translator.Translate("storageDescription");
                            capacity = Translator.Translate("extraCapacity") + ": " + furniture.capacity.ToString();
                        }
                        else
                        {
                            // Any left overs are fine here
                            description = Translator.Translate(furniture.id + "Description");
                        }
                    }

                    appeal = Translator.Translate("appeal") + ": " +  furniture.appeal.ToString() + Shopkeeper.InlineGraphic.heart;

                    // Only the display branch fills append and only the storage branch fills
                    // capacity, so at most one of them appears between the two tabs.
                    infoLabel.text = description + "\n" + quantity +  "\t"  + append + capacity +  "\t"  + appeal;
                }
            };
        }
        else if(entry.GetType() == typeof(Structure))
        {
            // Structures go through the same Furniture fields, but their info text is only a
            // description line and the quantity.
            Furniture furniture = (Furniture)entry;

            result.label.text = Translator.Translate(furniture.id);
            result.SetCost((useunlockprice) ? furniture.unlockprice : furniture.buyprice);
            
            result.onSelect += () =>
            {
                if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
                {
                    string description = string.Empty;
                    string quantity = result.quantityLabel.text;
                    string append = string.Empty;

                    // Checked in order floor, wall, entrance; an id matching none leaves the
                    // description empty.
                    if(furniture.id.Contains("floor"))
                    {
                        description = Translator.Translate("floorDescription");
                    }
                    else if(furniture.id.Contains("wall"))
                    {
                        description = "<b>" + Translator.Translate("unlockThisSet") + "</b>\n";
                        // The "+5" and "+1" figures are fixed text, not read from the furniture
                        // data.
                        description += Translator.Translate("maximumShopAppeal") + ": +5 <b>&</b> " + Translator.Translate("maximumDisplayLevel") + ": +1";
                    }
                    else if(furniture.id.Contains("entrance"))
                    {
                        description = Translator.Translate("entranceDescription");
                    }

                    append = Translator.Translate("appeal") + ": " + furniture.appeal.ToString();


                    infoLabel.text = description + "\n" + quantity;
                }
            };
        }
        else
        {
            // Any other type gets only its translated id and no cost, icon or extra handlers.
            result.label.text = Translator.Translate(entry.id);
        }

        return result;
    }
    /// <summary>
    /// Row for furniture that cannot be bought yet, used by ShowLocked and ShowShopUpgrades. The
    /// entry is cast to Furniture without a type check, so anything else throws on the cast.
    /// Preview matches any id containing "wall", not only "_wall".
    /// </summary>
    public MenuOptionEntry AddUnlockEntry(Base entry)
    {
        // this function is used for unlock menu
        MenuOptionEntry result = CreateEntry(entryLocationVertical);
        bool isItem = entry.GetType() == typeof(Item);

        result.onSelect += () =>
        {
            if (previewWindow)
                if (isItem)
                {
                    previewWindow.PreviewObject(entry.prefab, isItem);
                }
                else
                {
                    if(entry.id.Contains("wall"))
                        previewWindow.PreviewObject(entry.prefab, isItem).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 1f);
                    else if(entry.id.Contains("entrance"))
                        previewWindow.PreviewObject(entry.prefab, isItem).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 2f);
                    else
                        previewWindow.PreviewObject(entry.prefab, isItem); // FLOOR?
                }
        };
        Furniture furniture = (Furniture)entry;
            
        result.label.text = Translator.Translate(furniture.id);
        
        result.onSelect += () =>
        {
            if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
            {
                // An unlock objective takes precedence; the shop level text appears only when no
                // objective is set.
                if (furniture.unlockobjective != null)
                {
                    infoLabel.text = Translator.Translate("completeObjective") + " " + Translator.Translate(furniture.unlockobjective.id);
                } else if (furniture.unlockshoplevel != null) {

                    // In the shop tab the text repeats the fixed set bonuses above the required
                    // level; other tabs show only the level.
                    if(tab.label.text == Translator.Translate("shop"))
                    {
                        infoLabel.text = "<b>"+Translator.Translate("locked") + "</b>\n";
                        infoLabel.text += Translator.Translate("maximumShopAppeal") + ": +5 <b>&</b> " + Translator.Translate("maximumDisplayLevel") + ": +1\n";
                        infoLabel.text += Translator.Translate("getShopLevel") + " " +  furniture.unlockshoplevel.level.ToString();
                    }
                    else
                    {
                        infoLabel.text = Translator.Translate("getShopLevel") + " " +  furniture.unlockshoplevel.level.ToString();
                    }
                }
            }

            // For rows marked selectOverride (the non-interactable ones), white marks the selected
            // row and gray the rest, because the normal selection styling does not apply to them.
            if (result.selectOverride)
            {
                result.label.color = Color.white;
                result.quantityLabel.color = Color.white;
            }
        };
        result.onDeselect += () =>
        {
            if (result.selectOverride)
            {
                result.label.color = Color.gray;
                result.quantityLabel.color = Color.gray;
            }
        };

        return result;
    }
    /// <summary>
    /// Trader row with add and remove buttons. It is not built through CreateEntry, so
    /// menu.selected is not updated; scrolling and the background highlight are attached here. A
    /// traderPrice of -1 means the item's own buy price is used.
    /// </summary>
    public MenuOptionEntry AddBuyItemEntry(Base entry, int traderPrice = -1)
    {
        // this function is used for trader menu
        MenuOptionEntry result = Instantiate(buyItemEntryPrefab, entryLocationVertical, false);
        entries.Add(result);

        Item item = (Item)entry;

        int newPrice = traderPrice == -1 ? item.buyprice : traderPrice; // if -1, then player is buying directly from shopkeeper menu.
        // Change is measured against the base price: base 40 and price 50 gives diff 10 and 25;
        // price 30 gives -25; price 45 gives 12.5. A base of 0 makes the float division yield
        // Infinity or NaN instead of throwing.
        int diff = (traderPrice == -1? item.buyprice : traderPrice) - item.GetBasePrice();
        float diffPercentageResult = ((float)newPrice - (float)item.GetBasePrice()) / (float)item.GetBasePrice() * 100;
        // Whole percentages print without decimals ("25"), fractional ones with two ("12.50").
        string diffPercentage = diffPercentageResult.ToString(diffPercentageResult % 1 == 0  ? "F0" : "F2");

        if (entry.GetType() == typeof(Item))
        {
            // Stock is how many of this id the shop already holds, or 0 when the id is not in the
            // inventory.
            result.stockLabel.text = (GameManager.Shop.inventory.ContainsKey(item.id) ? GameManager.Shop.inventory[item.id].Count : 0).ToString();
            result.SetIcon(item.icon);
            result.label.text = Translator.Translate(item.id);
            result.basePriceLabel.text = string.Empty;
            // A higher price shows in red with a plus sign and a lower price in green; the summary
            // text below uses the same wording without colour.
            result.changeLabel.text = (diff == 0 ? "0%" : diff > 0 ?  ("+" + diffPercentage + "%").ToRed() : (diffPercentage + "%").ToGreen());
            result.newLabel.text = newPrice.ToString() + Shopkeeper.InlineGraphic.coin;
            // Cost starts at zero because nothing of this row is in the pending purchase yet.
            result.SetCost(0);
        }

        result.onSelect += () =>
        {
            UpdateScrollRectPosition(result).Invoke();
        };

        result.onSelect += () =>
        {
            // The background images act as the highlight: on while selected, off again on
            // deselect.
            foreach(Image img in result.background)
                img.enabled = true;
        };
        
        result.onSelect += () =>
        {
            // Selecting a row rewrites the shared summary with its name, base price, change and
            // new price.
            menu.summary.itemSummary.text = "<b>"+Translator.Translate(item.id) + "</b>" + "\n" 
                + Translator.Translate("base") + ": " + item.GetBasePrice().ToString() + Shopkeeper.InlineGraphic.coin + "\t\t"
                + Translator.Translate("change") + ": " + (diff == 0 ? "0%" : diff > 0 ?  ("+" + diffPercentage + "%") : (diffPercentage + "%")) + "\t\t"
                + Translator.Translate("new") + ": " + newPrice.ToString() + Shopkeeper.InlineGraphic.coin;
        };
        
        result.onDeselect += () =>
        {
            foreach(Image img in result.background)
                img.enabled = false;
        };

        return result;
    }
    
    /// <summary>
    /// Row for an active game event; icon and description both come from translation or lookup keys
    /// built from the event id.
    /// </summary>
    public MenuOptionEntry AddEventEntry(GameEvent gameEvent)
    {
        // This is used to display game events in the info panel.
        MenuOptionEntry result = CreateEntry(entryLocationVertical);

        // The icon is assigned, enabled and its object activated, because the prefab may start
        // with any of the three off.
        result.icon.sprite = ProjectUtility.ToIcon(gameEvent.id);
        result.icon.enabled = true;
        result.icon.gameObject.SetActive(true);

        result.label.text = Translator.Translate(gameEvent.id);
        result.quantityLabel.enabled = false;

        result.onSelect += () =>
        {
            if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
            {
                infoLabel.text = Translator.Translate(gameEvent.id + "Description");
            }
        };

        return result;
    }

    /// <summary>
    /// Completed objectives are struck through, bold, half transparent and show no quantity. Open
    /// ones show progress as a rounded percentage: 0.42 becomes "42%". A progress of exactly 0
    /// hides the label.
    /// </summary>
    public MenuOptionEntry AddObjectiveEntry(Objective objective)
    {
        // This is used to display objectives in the info panel.
        MenuOptionEntry result = CreateEntry(entryLocationVertical);

        result.label.text = Translator.Translate(objective.id);

        if(objective.completed)
        {
            result.label.fontStyle = (FontStyles.Strikethrough | FontStyles.Bold);
            result.label.alpha = 0.5f;
            result.quantityLabel.enabled = false;
        }
        else
        {
            // Each objective has a different progress calculation.
            if(objective.GetProgress() != 0)
                result.quantityLabel.text = (objective.GetProgress() * 100).ToString("N0") + "%";
            else
                result.quantityLabel.enabled = false;
        }

        result.onSelect += () =>
        {
            if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
            {
                // Description and reward are joined with no separator, so any spacing must already
                // be in those strings.
                infoLabel.text = objective.Description + objective.Reward;
            }
        };

        return result;
    }
    /// <summary>
    /// Grid tile: records its index on select but does not move the scroll view.
    /// </summary>
    private MenuOptionEntry CreateTile()
    {
        MenuOptionEntry entry = Instantiate(tileEntryPrefab, entryLocationGrid, false);
        entries.Add(entry);
        entry.onSelect += () =>
        {
            menu.selected[tab] = entries.IndexOf(entry);
        };

        return entry;
    }

    /// <summary>
    /// Only exact Structure types get an image, cost, preview, info text and outline handling; any
    /// other Base gives a bare tile.
    /// </summary>
    public MenuOptionEntry AddTileEntry(Base entry, bool useunlockprice = false)
    {
        MenuOptionEntry result = CreateTile();
        if (entry.GetType() == typeof(Structure))
        {
            Furniture furniture = (Furniture)entry;

            // Floors use a raw preview texture; walls and entrances use a preview sprite.
            if(entry.id.Contains("floor"))
            {
                result.iconRaw.texture = ProjectUtility.ToPreviewImage(entry.id);
                result.iconRaw.gameObject.SetActive(true);
            }
            else
            {
                result.icon.sprite = ProjectUtility.ToPreviewSprite(entry.id);
                result.icon.gameObject.SetActive(true);
            }
            result.costLabel.text = ((useunlockprice) ? furniture.unlockprice : furniture.buyprice).ToString() + Shopkeeper.InlineGraphic.coin;

            result.onSelect += () =>
            {
                if (previewWindow)
                {
                    if(entry.id.Contains("_wall"))
                        previewWindow.PreviewObject(entry.prefab, false).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 1f);
                    else if(entry.id.Contains("entrance"))
                        previewWindow.PreviewObject(entry.prefab, false).AddPillars(GameManager.Game.Furniture["wall"][entry.id.Split('_')[0]+"_support0"].prefab, 2f);
                    else
                        previewWindow.PreviewObject(entry.prefab, false);
                }

                if (infoLabel && infoLabel.transform.parent.gameObject.activeSelf)
                {
                    string name = Translator.Translate(furniture.id);
                    string cost = result.costLabel.text;
                    string append = Translator.Translate("appeal") + ": " + furniture.appeal.ToString() + Shopkeeper.InlineGraphic.heart;

                    infoLabel.text = name + "\n" + cost + " " + append;
                }
            };

            // Clicking shows the outline only on this tile and hides it on every other entry in
            // the list, so every entry must have an outline.
            result.onClick.AddListener(() =>
            {
                foreach (MenuOptionEntry a in entries)
                {
                    a.outline.gameObject.SetActive(a == result);
                }
            });

            // Starts with the outline on if this structure is the shop grid's current floor, wall
            // or entrance. The entrance is compared as a plain id string, while floor and wall
            // compare their objects' ids.
            result.outline.gameObject.SetActive(furniture.id == GameManager.Shop.Grid.selectedfloor.id
            || furniture.id == GameManager.Shop.Grid.selectedwall.id
            || furniture.id == GameManager.Shop.Grid.selectedentrance);
        }

        return result;
    }

    /// <summary>
    /// Makes one row per item, or one per quality value when showRarities is set. The row and the
    /// click action each get their own DeepCopy, and every click passes the same copy to the shop.
    /// </summary>
    public void ShowAllItems(bool showRarities = false)
    {
        foreach (Item item in GameManager.Game.items)
        {
            if (showRarities)
            {
                // Creates a entry for each rarity per item.
                foreach (Shopkeeper.Quality rarity in Enum.GetValues(typeof(Shopkeeper.Quality)))
                    AddEntry(item.DeepCopy(rarity)).onClick.AddListener(AddItemToInventory(item.DeepCopy(rarity)));
            }
            else
            {
                // Creates a entry for the normal version of the item.
                AddEntry(item.DeepCopy(Shopkeeper.Quality.Normal)).onClick.AddListener(AddItemToInventory(item.DeepCopy(Shopkeeper.Quality.Normal)));
            }
        }
    }

    /// <summary>
    /// With inventory set, the count is what the shop holds (0 when the id is absent); otherwise it
    /// is the amount the wishlist asks for.
    /// </summary>
    public void ShowWishList(List<Wishlist> wishlists, bool inventory)
    {
        foreach (Wishlist candidate in wishlists)
        {
            // Adds all items in wishlist
            Item i = GameManager.Game.Items[candidate.id].DeepCopy(Shopkeeper.Quality.Normal);

            MenuOptionEntry menuEntry = AddEntry(i);

            if (inventory)
            {
                if (GameManager.Shop.inventory.ContainsKey(candidate.id))
                    menuEntry.SetLabel(GameManager.Game.Items[candidate.id].name, GameManager.Shop.inventory[candidate.id].Count);
                else
                    menuEntry.SetLabel(GameManager.Game.Items[candidate.id].name, 0);
            }
            else
            {
                menuEntry.SetLabel(GameManager.Game.Items[candidate.id].name, candidate.amount);
            }
        }
    }

    /// <summary>
    /// Wraps the add in a UnityAction so it can be passed to AddListener.
    /// </summary>
    UnityAction AddItemToInventory(Item item)
    {
        return new UnityAction(() =>
        {
            GameManager.Shop.AddItem(item);
        });
    }

    /// <summary>
    /// Lists every furniture definition; clicking places it with no unlock, money or uniqueness
    /// check.
    /// </summary>
    public void ShowAllFurniture()
    {
        foreach (Furniture furniture in GameManager.Game.Furniture["furniture"].Values)
        {
            MenuOptionEntry entry = AddEntry(furniture);
            entry.onClick.AddListener(() =>
            {
                PlaceFurniture(furniture);
            });
        }
    }
    

    /// <summary>
    /// Lists unlocked furniture in a category. Rows that cost more than the shop's money, or are
    /// unique with their type already owned, turn red. Click outcome: affordable and allowed places
    /// the furniture; affordable but already owned unique plays the invalid sound; unaffordable
    /// opens a notEnoughMoney dialog. The return value counts all entries, including any from
    /// earlier calls.
    /// </summary>
    public bool ShowAvailableFurniture(string category)
    {
        foreach (Furniture furniture in GameManager.Game.FurnitureByCategory[category])
        {
            if (!furniture.unlocked)
                continue;

            MenuOptionEntry entry = AddEntry(furniture);

            bool selectable = true;

            // Example: money 100 and buyprice 120 turns the row red and marks it unselectable; the
            // click then falls to the not-enough-money branch.
            if (furniture.buyprice > GameManager.Shop.money || ((furniture.unique) && (GameManager.Shop.uniques.Contains(furniture.type))))
            {
                entry.label.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
                entry.quantityLabel.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
                selectable = false;
            }

            if (GameManager.Shop.money >= furniture.buyprice)
            {
                if (selectable)
                { 
                    entry.onClick.AddListener(() =>
                    {
                        // Clicks are ignored while a confirmation dialog is open.
                        if (GameManager.GameUI.confirmation == null)
                            PlaceFurniture(furniture);
                    });
                }
                else
                {
                    entry.onClick.AddListener(() =>
                    {
                        App.Audio.Invalid();
                    });
                }
            }
            else
            {
                entry.onClick.AddListener(() =>
                {
                    if (GameManager.GameUI.confirmation == null)
                        GameManager.GameUI.Confirmation(Translator.Translate("notEnoughMoney"), false);
                });
            }
        }

        return entries.Count > 0;
    }

    /// <summary>
    /// Lists only ids named in unlockablefurniture for the category that are still locked, priced
    /// at their unlock cost. A category absent from that table adds nothing.
    /// </summary>
    public void ShowUnlockOptions(string category)
    {
        // Lists furniture that could be unlocked.
        if (!GameManager.Game.unlockablefurniture.ContainsKey(category))
            return;
        
        foreach (string id in GameManager.Game.unlockablefurniture[category])
        {
            if (GameManager.Game.Furniture[category][id].unlocked)
                continue;
            
            MenuOptionEntry entry = AddEntry(GameManager.Game.Furniture[category][id], true);
            Furniture furniture = GameManager.Game.Furniture[category][id];
            
            // The " set" suffix is added as literal text, not translated.
            entry.label.text = Translator.Translate(furniture.id) + (furniture.id.Contains("_wall") ? " set" : string.Empty);

            if (furniture.unlockprice > GameManager.Shop.money)
            {
                entry.label.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
                entry.quantityLabel.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
            }

            entry.onClick.AddListener(() =>
            {
                // Checking unlocked here makes further clicks on an already unlocked row do
                // nothing except the empty-list check below.
                if (GameManager.GameUI.confirmation == null && !furniture.unlocked)
                {
                    if (GameManager.Shop.money >= furniture.unlockprice)
                    {
                        GameManager.Shop.ModMoney(-furniture.unlockprice);
                        GameManager.Game.UnlockFurniture(category, id);

                        // Unlocking an id containing "wall0" also raises the shop's max level,
                        // redraws appeal and unlocks every key in the "wall" dictionary that
                        // contains the id's prefix. For "brick_wall0" the prefix is "brick", and
                        // any key containing "brick" anywhere matches. Each match is unlocked
                        // under this method's category.
                        if (id.Contains("wall0"))
                        {
                            GameManager.Shop.maxlevel++;
                            GameManager.Shop.ForceAppealRedraw(0);

                            string prefabName = id.Split('_')[0];

                            foreach (KeyValuePair<string, Furniture> pair in GameManager.Game.Furniture["wall"])
                            {
                                // this unlocks various dependencies with the wall and entrance, floors etc.
                                if (pair.Key.Contains(prefabName))
                                    GameManager.Game.UnlockFurniture(category, pair.Key);
                            }
                        }

                        ObjectiveManager.HandleTrigger("unlock", 1);
                        Analytics.UnlockedItem(furniture.id);

                        // Order after a purchase: mark the row unlocked, recolour the other rows
                        // against the reduced money, lock this row into selectOverride styling,
                        // then reselect it so the new handlers apply.
                        entry.quantityLabel.text = Translator.Translate("unlocked");

                        // The "unlocked" text does not parse as a price, so this row keeps its
                        // colours while the rest are rechecked.
                        RefreshPriceNumberColor();

                        entry.Interactable = false;
                        entry.selectOverride = true;
                        entry.onSelect += () =>
                        {
                            if (entry.selectOverride)
                            {
                                entry.label.color = Color.white;
                                entry.quantityLabel.color = Color.white;
                            }
                        };
                        entry.onDeselect += () =>
                        {
                            if (entry.selectOverride)
                            {
                                entry.label.color = Color.gray;
                                entry.quantityLabel.color = Color.gray;
                            }
                        };
                        GameManager.GameUI.eventSystem.SetSelectedGameObject(entry.gameObject);         
                    }
                    else
                    {
                        GameManager.GameUI.Confirmation(Translator.Translate("notEnoughMoney"), true);
                    }
                }

                // Runs on every click, whether or not an unlock happened, and closes the menu when
                // no entries exist.
                if (entries.Count == 0)
                {
                    GameManager.GameUI.menu.Close(true);
                }
            });
        }
    }

    /// <summary>
    /// Shows furniture that has an unlock condition and cannot be bought yet. Support pieces and
    /// ids offered through ShowUnlockOptions are left out.
    /// </summary>
    public void ShowLocked(string category)
    {
        // Shows locked furniture  in catalog
        List<Furniture> lockedFurniture = new List<Furniture>();
        
        foreach (KeyValuePair<string, Furniture> pair in GameManager.Game.Furniture[category])
        {
            Furniture furniture = pair.Value;

            if (furniture.id.Contains("_support") || (furniture.unlockobjective == null && furniture.unlockshoplevel == null))
                continue;

            if (!furniture.unlocked)
            {
                if (GameManager.Game.unlockablefurniture.ContainsKey(category) && GameManager.Game.unlockablefurniture[category].Contains(furniture.id))
                    continue;

                lockedFurniture.Add(furniture);
            }
        }

        // Shop-level items come first by ascending level, then objective items in their original
        // order: levels 3 and 1 plus one objective item gives level 1, level 3, objective. An item
        // with both conditions appears in both parts.
        lockedFurniture = lockedFurniture.Where(x=>!(x.unlockshoplevel == null)).OrderBy(x=>x.unlockshoplevel.level).Concat(lockedFurniture.Where(x=>!(x.unlockobjective == null))).ToList();

        foreach(Furniture furniture in lockedFurniture) 
        {
            MenuOptionEntry entry = AddUnlockEntry(furniture);
            entry.Interactable = false;
            entry.selectOverride = true;

            // The shop tab labels rows "locked"; other tabs leave the quantity empty and swap the
            // first background image to the square sprite.
            if(tab.label.text == Translator.Translate("shop"))
            {
                entry.label.text = Translator.Translate(furniture.id);
                entry.quantityLabel.text = Translator.Translate("locked");
            }
            else
            {
                entry.label.text = Translator.Translate(furniture.id);
                entry.quantityLabel.text = string.Empty;
                entry.background[0].sprite = entry.squareBackground;
            }
        }

        // Sets navigation so the buttons can control this clever way.
        for (int i = 0; i < entries.Count; i++)
        {
            // Links every entry, including ones added earlier, to its neighbours. The ends clamp:
            // with three entries, the first's up and the last's down point to themselves.
            Navigation nav = entries[i].navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = entries[Mathf.Max(0, i - 1)];
            nav.selectOnDown = entries[Mathf.Min(entries.Count - 1, i + 1)];
            entries[i].navigation = nav;
        }
    }
    
    /// <summary>
    /// Same as ShowLocked but fixed to the "wall" dictionary, and every row is labelled "locked"
    /// regardless of tab.
    /// </summary>
    public void ShowShopUpgrades()
    {
        // Properly used for shop upgrades.
        List<Furniture> lockedFurniture = new List<Furniture>();
        
        foreach (KeyValuePair<string, Furniture> pair in GameManager.Game.Furniture["wall"])
        {
            Furniture furniture = pair.Value;

            if (furniture.id.Contains("_support") || (furniture.unlockobjective == null && furniture.unlockshoplevel == null))
                continue;

            if (!furniture.unlocked)
            {
                if (GameManager.Game.unlockablefurniture.ContainsKey("wall") && GameManager.Game.unlockablefurniture["wall"].Contains(furniture.id))
                    continue;

                lockedFurniture.Add(furniture);
            }
        }

        lockedFurniture = lockedFurniture.Where(x=>!(x.unlockshoplevel == null)).OrderBy(x=>x.unlockshoplevel.level).Concat(lockedFurniture.Where(x=>!(x.unlockobjective == null))).ToList();

        foreach(Furniture furniture in lockedFurniture) 
        {
            MenuOptionEntry entry = AddUnlockEntry(furniture);
            entry.Interactable = false;
            entry.selectOverride = true;

            entry.label.text = Translator.Translate(furniture.id);
            entry.quantityLabel.text = Translator.Translate("locked");
        }

        // Sets navigation so the buttons can control this clever way.
        for (int i = 0; i < entries.Count; i++)
        {
            Navigation nav = entries[i].navigation;
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = entries[Mathf.Max(0, i - 1)];
            nav.selectOnDown = entries[Mathf.Min(entries.Count - 1, i + 1)];
            entries[i].navigation = nav;
        }
    }

    /// <summary>
    /// Spawns the prefab, which must carry a ShopObject, and gives it its own copy of the
    /// definition. If the shop stores a placed-aside instance of this id, the first stored one is
    /// removed and the object counts as paid. Otherwise a cost indicator shows the buy price; this
    /// method itself does not change money. Placement is then handed to the player, the menu closes
    /// and the furniture objective trigger fires.
    /// </summary>
    private void PlaceFurniture(Furniture furniture)
    {
        GameObject furnitureGameObject = Instantiate(furniture.prefab);

        ShopObject shopObject = furnitureGameObject.GetComponent<ShopObject>();
        shopObject.furniture = furniture.DeepCopy();
        shopObject.interactable.label = Translator.Translate(furniture.id);

        if (GameManager.Shop.furniture.ContainsKey("furniture") && GameManager.Shop.furniture["furniture"].ContainsKey(furniture.id) && GameManager.Shop.furniture["furniture"][furniture.id].Count > 0)
        {
            shopObject.paidFor = true;
        }

        if (shopObject.paidFor)
        {
            GameManager.Shop.RemoveFurniture(GameManager.Shop.furniture["furniture"][furniture.id][0]);
        }
        else
        {
            GameManager.GameUI.CostIndicator(shopObject.transform, furniture.buyprice);
        }

        shopObject.AddListeners();

        GameManager.Player.PlaceObject(shopObject);
        GameManager.GameUI.menu.Close(true);
        ObjectiveManager.HandleTrigger("furniturebought", 1);
    }

    /// <summary>
    /// Rows only, with no click action.
    /// </summary>
    public void ShowAllFloors()
    {
        foreach (Furniture floor in GameManager.Game.Furniture["floor"].Values)
            AddEntry(floor);
    }
    /// <summary>
    /// Tiles for unlocked floors that set the floor swatch on click. The layout check sits inside
    /// the loop, so nothing is logged when no floor is unlocked.
    /// </summary>
    public void ShowUnlockedFloors()
    {
        foreach (Furniture floor in GameManager.Game.Furniture["floor"].Values.Where(floor => floor.unlocked))
        {
            if (!_gridView)
            {
                Debug.Log("Not intended for vertical layout"); 
                return;
            }

            AddTileEntry(floor).onClick.AddListener(() =>
            {
                GameManager.Shop.Grid.SetFloorSwatch(floor.id);
            });

        }
    }

    public void ShowAllWalls()
    {
        foreach (Furniture wall in GameManager.Game.Furniture["wall"].Values)
            AddEntry(wall);
    }
    /// <summary>
    /// Keeps only unlocked ids containing "wall"; entrances from the same dictionary are handled by
    /// ShowUnlockedEntrances.
    /// </summary>
    public void ShowUnlockedWalls()
    {
        foreach (Furniture wall in GameManager.Game.Furniture["wall"].Values.Where(wall => wall.id.Contains("wall") && wall.unlocked))
        {
            if (!_gridView)
            {
                Debug.Log("Not intended for vertical layout");
                return;
            }

            AddTileEntry(wall).onClick.AddListener(() =>
            {
                GameManager.Shop.Grid.SetWallSwatch(wall.id);
            });
        }
    }
    /// <summary>
    /// Unlocked entrance tiles; clicking sets the shop grid's entrance to that id.
    /// </summary>
    public void ShowUnlockedEntrances()
    {
        // NOTE: The entrance is stored in walls.
        foreach (Furniture entrance in GameManager.Game.Furniture["wall"].Values.Where(wall => wall.id.Contains("entrance") && wall.unlocked))
        {
            if (!_gridView)
            {
                Debug.Log("Not intended for vertical layout");
                return;
            }
            
            AddTileEntry(entrance).onClick.AddListener(() =>
            {
                GameManager.Shop.Grid.SetEntrance(entrance.id);
            });
        }   
    }
    /// <summary>
    /// Only ids the shop holds at least one of get a row, labelled from the raw id.
    /// </summary>
    public void ShowInventoryItems()
    {
        foreach (string key in GameManager.Shop.inventory.Keys)
        {
            if (GameManager.Shop.inventory[key].Count > 0)
            {
                AddEntry(GameManager.Game.Items[key]).SetLabel(key);
            }
        }
    }
    /// <summary>
    /// Every id in the shop's stored furniture gets a row with its count, but only ids with a count
    /// above zero can be clicked to place one.
    /// </summary>
    public void ShowInventoryFurniture()
    {
        foreach (string furnitureID in GameManager.Shop.furniture["furniture"].Keys)
        {
            MenuOptionEntry entry = AddEntry(GameManager.Game.Furniture["furniture"][furnitureID]);
            entry.SetLabel(furnitureID, GameManager.Shop.furniture["furniture"][furnitureID].Count);
            if (GameManager.Shop.furniture["furniture"][furnitureID].Count > 0)
            {
                entry.onClick.AddListener(() =>
                {
                    PlaceFurniture(GameManager.Game.Furniture["furniture"][furnitureID]);
                });
            }
        }
    }

    // This is the menu for buying items, slightly different from @see MenuTrader
    public List<Wishlist> BuyItems(List<Wishlist> itemsForSale, UnityAction acceptCallback = null)
    {        
        // At the start the current and projected capacity are the same number, and the pending
        // cost is zero.
        menu.summary.SetMoney(GameManager.Shop.money);
        menu.summary.SetCapacity(GameManager.Shop.inventory.Values.Sum(items => items.Count), GameManager.Shop.inventory.Values.Sum(items => items.Count), GameManager.Shop.capacity);
        menu.summary.SetTotalCost(0);
        
        // Returned to the caller with one Wishlist per row; the add and remove buttons change
        // these amounts after this method returns. The loops over j assume entries holds only
        // these rows, in the same order as this list.
        List<Wishlist> shoppingList = new List<Wishlist>();

        if (itemsForSale.Count > 0)
        {
            foreach (Wishlist candidate in itemsForSale)
            {
                // trader/shopkeeper only purchase price of the item
                int traderPrice = candidate.price;
                
                Item i = GameManager.Game.Items[candidate.id];

                MenuOptionEntry entry = AddBuyItemEntry(i, traderPrice);
                
                // Each row's pending purchase starts at zero and carries the trader's price for
                // later totals.
                Wishlist potentialPurchase = new Wishlist(candidate.id, 0);
                potentialPurchase.price = traderPrice;
                shoppingList.Add(potentialPurchase);

                // At build time every pending amount is 0, so this reduces to affordable and
                // inventory below capacity.
                entry.addButton.interactable = traderPrice <= GameManager.Shop.money - shoppingList.Sum(item => item.amount * traderPrice)
                                                && GameManager.Shop.inventory.Values.Sum(items => items.Count) < GameManager.Shop.capacity;

                entry.removeButton.onClick.AddListener(() =>
                {
                    if (potentialPurchase.amount > 0)
                    {
                        potentialPurchase.amount--;
                        // Stock shows owned plus pending (4 owned and 2 pending shows "6"), in the
                        // highlight colour while anything is pending and white otherwise.
                        entry.stockLabel.text = (potentialPurchase.amount != 0 ? "<color=#ffa500ff>" : "<color=#ffffffff>") +
                                                ((GameManager.Shop.inventory.ContainsKey(i.id) ? GameManager.Shop.inventory[i.id].Count : 0) + potentialPurchase.amount).ToString() + "</color>";
                        entry.quantityLabel.text = (potentialPurchase.amount != 0 ? potentialPurchase.amount.ToYellow() : potentialPurchase.amount.ToWhite());
                        entry.costLabel.text = (potentialPurchase.amount * traderPrice != 0 ? (potentialPurchase.amount * traderPrice).ToYellow() + Shopkeeper.InlineGraphic.coin : (potentialPurchase.amount * traderPrice).ToWhite() + Shopkeeper.InlineGraphic.coin);
                        entry.removeButton.interactable = potentialPurchase.amount > 0;
                        // Remaining money is shop money minus every row's amount times price.
                        entry.addButton.interactable = traderPrice <= GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price);

                        menu.summary.SetMoney(GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price));
                        menu.summary.SetTotalCost(shoppingList.Sum(item => item.amount * item.price));
                        menu.summary.SetCapacity(
                            GameManager.Shop.inventory.Values.Sum(items => items.Count),
                            GameManager.Shop.inventory.Values.Sum(items => items.Count) + shoppingList.Sum(item => item.amount), 
                            GameManager.Shop.capacity);

                        // While capacity remains, each add button is enabled only if its own price
                        // fits the remaining money. Example: money 100 with 2 pending at 30 leaves
                        // 40, so a 50 item is disabled and a 30 item stays enabled. At full
                        // capacity all add buttons are disabled.
                        if (GameManager.Shop.inventory.Values.Sum(items => items.Count) + shoppingList.Sum(item => item.amount) < GameManager.Shop.capacity)
                        {
                            for (int j = 0; j < shoppingList.Count; j++)
                            {
                                entries[j].addButton.interactable = shoppingList[j].price <= (GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price));
                            }
                        }
                        else
                        {
                            foreach (MenuOptionEntry otherEntry in entries)
                            {
                                otherEntry.addButton.interactable = false;
                            }
                        }
                    }
                });
                
				// Mouse-down on the add button explains why it is blocked, checking money first
				// and capacity second.
				entry.addButton.selectOverride = true;
				entry.addButton.onMouseDown.AddListener(() =>
				{
					if (GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price) < traderPrice)
						GameManager.GameUI.Confirmation(Translator.Translate("notEnoughMoneyLeftForThatItem"), false);
					else if (GameManager.Shop.inventory.Values.Sum(items => items.Count) + shoppingList.Sum(item => item.amount) >= GameManager.Shop.capacity)
						GameManager.GameUI.Confirmation(Translator.Translate("notEnoughCapacity"), false);
				});

                entry.addButton.onClick.AddListener(() =>
                {
                    // Mirrors the remove handler with an increment; both recompute labels, summary
                    // and every add button from the shopping list.
                    potentialPurchase.amount++;
                    entry.stockLabel.text = (potentialPurchase.amount != 0 ? "<color=#ffa500ff>" : "<color=#ffffffff>") +
                                            ((GameManager.Shop.inventory.ContainsKey(i.id) ? GameManager.Shop.inventory[i.id].Count : 0) + potentialPurchase.amount).ToString() + "</color>";
                    entry.quantityLabel.text = (potentialPurchase.amount != 0 ? potentialPurchase.amount.ToString().ToYellow() : potentialPurchase.amount.ToString().ToWhite());
                    entry.costLabel.text = (potentialPurchase.amount * traderPrice != 0 ? (potentialPurchase.amount * traderPrice).ToYellow() + Shopkeeper.InlineGraphic.coin : (potentialPurchase.amount * traderPrice).ToWhite() + Shopkeeper.InlineGraphic.coin);
                    entry.removeButton.interactable = potentialPurchase.amount > 0;
                    entry.addButton.interactable = traderPrice <= GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price);

                    menu.summary.SetMoney(GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price));
                    menu.summary.SetTotalCost(shoppingList.Sum(item => item.amount * item.price));
                    menu.summary.SetCapacity(
                        GameManager.Shop.inventory.Values.Sum(items => items.Count), 
                        GameManager.Shop.inventory.Values.Sum(items => items.Count) + shoppingList.Sum(item => item.amount),
                        GameManager.Shop.capacity);

                    if (GameManager.Shop.inventory.Values.Sum(items => items.Count) + shoppingList.Sum(item => item.amount) < GameManager.Shop.capacity)
                    {
                        for (int j = 0; j < shoppingList.Count; j++)
                        {
                            entries[j].addButton.interactable = shoppingList[j].price <= (GameManager.Shop.money - shoppingList.Sum(item => item.amount * item.price));
                        }
                    }
                    else
                    {
                        foreach (MenuOptionEntry otherEntry in entries)
                        {
                            otherEntry.addButton.interactable = false;
                        }
                    }
                });


                // On a controller, stick or d-pad left presses remove (only if it is enabled) and
                // right presses add, both by sending a submit event. Releasing interact runs
                // acceptCallback when one was given. The stick must pass 0.05 in that direction.
                entry.onUpdate += () =>
                {
                    if (App.Input.InputType() == BindingSourceType.DeviceBindingSource)
                    {
                        if ((entry.removeButton.interactable && ((App.Input.LeftStick().Left.WasPressed || App.Input.LeftStick().Left.WasRepeated) && App.Input.LeftStickX() < -0.05f)) || App.Input.DPadLeft_Up() || App.Input.DPadLeft_Hold())
                        {
                            ExecuteEvents.Execute(entry.removeButton.gameObject, new BaseEventData(GameManager.GameUI.eventSystem), ExecuteEvents.submitHandler);
                        }
                        else if (((App.Input.LeftStick().Right.WasPressed || App.Input.LeftStick().Right.WasRepeated) && App.Input.LeftStickX() > 0.05f) || App.Input.DPadRight_Down() || App.Input.DPadRight_Hold())
                        {
                            ExecuteEvents.Execute(entry.addButton.gameObject, new BaseEventData(GameManager.GameUI.eventSystem), ExecuteEvents.submitHandler);
                        }
                        else if (App.Input.InputType() == BindingSourceType.DeviceBindingSource && App.Input.Interact_Up())
                        {
                            if (acceptCallback != null)
                            {
                                acceptCallback();
                            }
                        }
                    }
                };
            }

            // Selects the first row only when something was listed.
            GameManager.GameUI.eventSystem.SetSelectedGameObject(entries[0].gameObject);
        }
        // Clears the interact state so the Interact_Up check in the rows' update handlers starts
        // from a cleared state.
        App.Input.GetPlayerAction().Interact.ClearInputState();

        return shoppingList;
    }

    /// <summary>
    /// Lists active events; in debug builds the quantity label shows phase progress in magenta,
    /// such as "Active 2/5".
    /// </summary>
    public void ShowActiveEvents()
    {
        foreach (GameEvent gameEvent in GameManager.Game.activeevents)
        {
            MenuOptionEntry entry = AddEventEntry(gameEvent);
            if(Debug.isDebugBuild)
            {
                entry.quantityLabel.enabled = true;
                entry.quantityLabel.color = Color.magenta;
                string debug = string.Empty;
                if(gameEvent.state == GameEvent.State.Leadup)
                    debug = "Starting " + gameEvent.dayspassed.ToString() + "/" + gameEvent.leadup;
                if(gameEvent.state == GameEvent.State.Active)
                    debug = "Active " + gameEvent.dayspassed.ToString() + "/" + gameEvent.duration;
                if(gameEvent.state == GameEvent.State.Falloff)
                    debug = "Finish " + gameEvent.dayspassed.ToString() + "/" + gameEvent.falloff;
                entry.quantityLabel.text = debug;
            }
        }

        if (entries.Count > 0)
            GameManager.GameUI.eventSystem.SetSelectedGameObject(entries[0].gameObject);  
    }

    /// <summary>
    /// Collects objectives that are completed or currently active.
    /// </summary>
    public void ShowObjectives()
    {
        // NOTE: The objectives are stored in a string dictionary.
        List<Objective> objectives = new List<Objective>();
        
        foreach (IObjective objective in GameManager.Game.objectives.Values)
        {
            if (objective.GetObjective().completed || GameManager.Game.activeobjectives.Contains(objective))
            {
                objectives.Add(objective.GetObjective());
            }
        }

        // False sorts before true, so open objectives come first; OrderBy keeps the original order
        // within each group.
        objectives = objectives.OrderBy(x=>x.completed).ToList();

        foreach(Objective objective in objectives)
        {
            AddObjectiveEntry(objective);
        }

        if (entries.Count > 0)
            GameManager.GameUI.eventSystem.SetSelectedGameObject(entries[0].gameObject);  
    }

    /// <summary>
    /// Scrolls only for controller input. The selected row's position among active rows, index over
    /// (count − 1), goes through scrollCurve and is inverted because 1 is the top. With five shown
    /// rows and the third selected this is 2/4 = 0.5, and a linear curve gives 0.5. The Max(1, …)
    /// keeps a single row from dividing by zero.
    /// </summary>
    private UnityAction UpdateScrollRectPosition(MenuOptionEntry selectedEntry)
    {
        return new UnityAction(() =>
        {
            if (App.Input.InputType() != BindingSourceType.DeviceBindingSource)
                return;

            List<MenuOptionEntry> displayedEntries = new List<MenuOptionEntry>();
            foreach (MenuOptionEntry entry in entries)
            {
                if (entry.gameObject.activeInHierarchy)
                    displayedEntries.Add(entry);
            }

            float index = displayedEntries.IndexOf(selectedEntry);
            float count = Mathf.Max(1, displayedEntries.Count - 1);

            float evaluation = scrollCurve.Evaluate(index / count);
            scrollRect.verticalNormalizedPosition = (1 - evaluation);
        });
    }

    /// <summary>
    /// Sets both scroll axes at once from a normalized vector.
    /// </summary>
    public void LinkScrollValue(Vector2 value)
    {
        scrollRect.normalizedPosition = value;
    }
    // This fixes the colours of prices on furniture after they've been unlocked and 
    //could be altered depending on implmentaion of condition for other menu entries such as those grayed.
    private void RefreshPriceNumberColor()
    {
        // Only active rows are checked. The coin graphic is stripped and the rest must parse as a
        // whole number; rows with other text such as "unlocked" are left unchanged. A price of 120
        // with 100 money turns red; 80 turns white.
        foreach (MenuOptionEntry entry in entries)
        {
            if (entry.isActiveAndEnabled)
            {
                string priceText = entry.quantityLabel.text.Replace(Shopkeeper.InlineGraphic.coin, string.Empty);
                int price = -1;

                if (int.TryParse(priceText, out price))
                {
                    if (price > GameManager.Shop.money)
                    {
                        entry.label.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
                        entry.quantityLabel.color = ProjectUtility.ColorAlpha(Color.red, 0.5f);
                    }
                    else
                    {
                        entry.label.color = Color.white;
                        entry.quantityLabel.color = Color.white;
                    }
                }
            }
        }
    }
}
