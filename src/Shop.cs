/*
 * Holds the player's shop state: money, appeal and shop level, the item and furniture inventories,
 * placed objects, and the open, closing and closed day cycle. Item changes go through AddItem and
 * RemoveItem, which keep each id's list sorted by quality, recheck the overburdened flag against
 * capacity and update the stock UI. Money, appeal and customers helped change through ModMoney,
 * ModAppeal and AddCustomerHelped, which unlock levels from the game's level tables and drive
 * notifications and progress bars. SwitchState runs the day: opening sets the day length, records
 * stocking history and a starting net value, closing sends customers home, and the close step
 * reports the day's value change and autosaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Shopkeeper;

public class Shop {
	/// <summary>
	/// Each shop upgrade allows five more appeal levels, so ForceAppealRedraw caps the appeal level
	/// at maxlevel times this; for example, maxlevel 2 allows levels up to 10.
	/// </summary>
	static public readonly int APPEAL_LEVELS_PER_UPGRADE = 5;

	/// <summary>
	/// Open while customers come, Closing while the remaining customers leave, Close while
	/// decorating between days.
	/// </summary>
	public enum State {
		Open,
		Close,
		Closing
	}

	public State state = State.Close;

	public int width, height, money, appeal;
	/// <summary>
	/// Net value recorded when the day opens; at close it is subtracted from the current net value
	/// to report the day's change.
	/// </summary>
	private int netvalueondaystart;
	private AppealLevel _appeallevel;
	public int customershelped;
	private ShopLevel _shoplevel;

	public Layout Grid;
	public List<Interactable> interactables = new List<Interactable>();
	public List<Display> displays = new List<Display>();
	public List<ShopObject> shopobjects = new List<ShopObject>();
	public List<Storage> storages = new List<Storage>();
	public List<WindowShutter> shutters = new List<WindowShutter>();
	public List<string> uniques = new List<string>();
	public Counter counter;
	public Entrance entrance;

	/// <summary>
	/// Owned furniture grouped by category, then by id, with one list entry for each owned copy.
	/// </summary>
	public Dictionary<string, Dictionary<string, List<Furniture>>> furniture = new Dictionary<string, Dictionary<string, List<Furniture>>>();
	/// <summary>
	/// Items keyed by id, where each list holds individual copies. AddItem keeps each list in
	/// ascending quality, so RemoveItem(string) takes the lowest quality first.
	/// </summary>
	public Dictionary<string, List<Item>> inventory = new Dictionary<string, List<Item>>();

	private int _capacity;
	public int basecapacity;
	public int totalweight;

	/// <summary>
	/// Shop upgrade level, multiplied by APPEAL_LEVELS_PER_UPGRADE to cap the appeal levels that
	/// can be reached.
	/// </summary>
	public int maxlevel = 1;
	/// <summary>
	/// Per-day counts of displayed items by category, newest last, trimmed to the last five days by
	/// GetStoreData.
	/// </summary>
	public List<Dictionary<string, int>> historicaldata = new List<Dictionary<string, int>>();
	/// <summary>
	/// Categories weighted from historicaldata, sorted ascending with running totals, and rebuilt
	/// each time the shop opens.
	/// </summary>
	public List<WeightedChoice> historicalweighted = new List<WeightedChoice>();

	public Shop() {}
	/// <summary>
	/// Builds a fresh shop from a setup: size, starting gold, capacity, level 1 appeal and shop
	/// levels, starting items, and the starting set's walls and floors.
	/// </summary>
	public Shop(Setup setup) {
		width = setup.startingwidth;
		height = setup.startingheight;
		// Uses the bool overload with false, so no coin sound or money animation plays for the
		// starting gold.
		ModMoney(setup.gold, false);
		capacity = setup.capacity;
		basecapacity = setup.capacity;

		// Assigning through the properties marks level 1 as unlocked, and the shop level setter
		// also runs DoUnlock.
		appeallevel = GameManager.Game.AppealLevels[1];
		shoplevel = GameManager.Game.ShopLevels[1];

		foreach(string item in setup.items) {
			AddItem(item);
		}

		// Unlock all base walls and floors
		string[] categories = new string[]{"wall","floor"};
		foreach (string cat in categories) {
			foreach (Furniture furn in GameManager.Game.Furniture[cat].Values) {
				if (furn.set == setup.startingset) {
					GameManager.Game.UnlockFurniture(cat, furn.id);
				}
			}
		}
	}

	/// <summary>
	/// Restores size, capacity, the level 1 appeal level and the starting set's walls and floors
	/// from the save's setup; money, items and shop level are not assigned here.
	/// </summary>
	public Shop(SaveHolder save) {
		width = save.setup.startingwidth;
		height = save.setup.startingheight;
		capacity = save.setup.capacity;
		basecapacity = save.setup.capacity;

		appeallevel = GameManager.Game.AppealLevels[1];

		// Unlock all base walls and floors
		string[] categories = new string[]{"wall","floor"};
		foreach (string cat in categories) {
			foreach (Furniture furn in GameManager.Game.Furniture[cat].Values) {
				if (furn.set == save.setup.startingset) {
					GameManager.Game.UnlockFurniture(cat, furn.id);
				}
			}
		}
	}

	public bool IsOpen {
		get{ return state == State.Open;}
	}
	public bool IsClosing{
		get{ return state == State.Closing;}
	}
	public bool IsClosed{
		get{ return state == State.Close;}
	}

	public AppealLevel appeallevel {
		get {
			return _appeallevel;
		}
		// Setting an appeal level also marks it unlocked in the shared game table.
		set {
			_appeallevel = value;
			_appeallevel.unlocked = true;
		}
	}

	public ShopLevel shoplevel {
		get {
			return _shoplevel;
		}
		// Marks the level unlocked and runs its DoUnlock; LoadShopLevel writes _shoplevel
		// directly, so this setter does not run there.
		set {
			_shoplevel = value;
			_shoplevel.unlocked = true;
			_shoplevel.DoUnlock();
		}
	}

	public int InventoryCount {
		get {
			// Total number of item copies over every id.
			return inventory.Values.Sum((List<Item> items) => items.Count);
		}
	}

	public int capacity {
		get {
			return _capacity;
		}
		// Refreshes the stock HUD and the storage visuals on every change, but only while the game
		// UI is valid.
		set {
			_capacity = value;
			if (GameManager.gameUIIsValid) {
				GameManager.GameUI.stock.UpdateHUD();
				GameManager.GameUI.stock.UpdateStorageAppearances();
			}
		}
	}

	/// <summary>
	/// Animated change with no reason text.
	/// </summary>
	public void ModMoney(int mod) {
		ModMoney(mod, string.Empty, true);
	}
	public void ModMoney(int mod, bool animate = true) {
		ModMoney(mod, string.Empty, animate);
	}
	/// <summary>
	/// Animated changes pass the old total and the change to money.Set before money is updated; the
	/// coin sound plays even without a game UI. Silent changes write the new total straight to the
	/// label.
	/// </summary>
	public void ModMoney(int mod, string reason = "", bool animate = true) {
		//if the amount isnt 0 and animate is true and game ui exists for the client
		if (animate && mod != 0) {
			if (GameManager.gameUIIsValid) {
				GameManager.GameUI.money.Set(money, mod, reason);
				GameManager.GameUI.playerHUD.MoneyTransaction(mod);
			}
			App.Audio.Coin(mod);
		}
		money += mod;
		if(!animate && GameManager.gameUIIsValid){
			GameManager.GameUI.money.label.text = money.ToString();
		}
	}
	public void ModCapacity(int mod) {
		// Goes through the capacity setter so the HUD refreshes, then notifies objectives.
		capacity += mod;

		ObjectiveManager.HandleTrigger("storagechanged", 1);
	}
	/// <summary>
	/// Adds mod to appeal, recomputes the appeal level and redraws the appeal progress bar; with
	/// mod 0 it only redraws.
	/// </summary>
	public void ForceAppealRedraw(int mod = 0) {
		int oldappeal = appeal;

		appeal += mod;

		int applevel = appeallevel.level;
		int maxappeallevel = maxlevel * APPEAL_LEVELS_PER_UPGRADE;

		// If appeal fell below the current level's threshold, the search restarts from level 1.
		// The stored level never drops, because it is only replaced by a higher one.
		if(appeal < appeallevel.appeal) {
			applevel = 1;
		}

		if(GameManager.Game.AppealLevels.ContainsKey(applevel + 1)) {
			// If the appeal level advanced by this mod
			while(GameManager.Game.AppealLevels.ContainsKey(applevel + 1) && appeal >= GameManager.Game.AppealLevels[applevel + 1].appeal) {
				applevel++;
			}

			// The reminder sees the level before clamping; for example, maxlevel 1 with a computed
			// level 7 shows the reminder, and the clamp below keeps level 5.
			if (GameManager.GameUI.upgradeShopReminder != null){
				// If the appeal level is the max level possible with current level
				if(applevel >= maxappeallevel && applevel != 25){
					GameManager.GameUI.upgradeShopReminder.gameObject.SetActive(true);
				} else {
					GameManager.GameUI.upgradeShopReminder.gameObject.SetActive(false);
				}
			}
			
			// Make sure to only get levels that are available
			applevel = Mathf.Clamp(applevel, 1, maxappeallevel);

			// Only upgrades: the notification and the unlock happen just when the clamped level
			// exceeds the current one.
			if(applevel > appeallevel.level) {
				GameManager.GameUI.notification.ShopAppeal(GameManager.Game.AppealLevels[applevel]);
				appeallevel = GameManager.Game.AppealLevels[applevel];
			}
		}

		// Progress thresholds cover only the levels that maxlevel allows, read from AppealLevels
		// keys 1 to thresholdCount.
		int thresholdCount = GameManager.Game.AppealLevels.Count;
		thresholdCount = Mathf.Clamp(thresholdCount, 1, maxappeallevel);
		int[] thresholds = new int[thresholdCount];

		for (int i = 0; i < thresholdCount; i++) {
			thresholds[i] = GameManager.Game.AppealLevels[i + 1].appeal;
		}

		GameManager.GameUI.appealLevel.UpdateProgress(oldappeal, appeal, thresholds);

		// Reports the computed, clamped level, which after a drop in appeal can be below the
		// stored appeal level.
		AchievementManager.CheckAchievement("appeal_level", applevel);
	}
	/// <summary>
	/// Zero changes are skipped; ForceAppealRedraw redraws without needing a change.
	/// </summary>
	public void ModAppeal(int mod) {
		if(mod == 0) { return; }
		ForceAppealRedraw(mod);
	}
	/// <summary>
	/// True when enough copies of this exact id exist, or when id is a tag and the copies of its
	/// tagged items add up to amount.
	/// </summary>
	public bool HasResource(string id, int amount) {
		if(inventory.ContainsKey(id) && inventory[id].Count >= amount) { return true; }
		if(GameManager.Game.ItemsByTag.ContainsKey(id) && HasResourcesByTag(id, amount)) { return true; }
		return false;
	}
	/// <summary>
	/// Every key must be a known item id or tag and be covered, and an unknown key fails the whole
	/// check. Each entry is checked against the whole inventory on its own.
	/// </summary>
	public bool HasResource(Dictionary<string, int> craftingcost) {
		foreach(KeyValuePair<string, int> cost in craftingcost) {
			if(GameManager.Game.Items.ContainsKey(cost.Key)) {
				if(!HasResource(cost.Key, cost.Value)) { return false; }
			} else if(GameManager.Game.ItemsByTag.ContainsKey(cost.Key)) {
				if(!HasResourcesByTag(cost.Key, cost.Value)) { return false; }
			} else {
				return false; // Neither item nor tag was found
			}
		}
		return true;
	}

	/// <summary>
	/// Adds up copies over the items with this tag and returns as soon as the total reaches amount;
	/// for example, 2 of one item and 3 of another meet amount 4.
	/// </summary>
	private bool HasResourcesByTag(string tag, int amount) {
		int total = 0;
		foreach(Item item in GameManager.Game.ItemsByTag[tag]) {
			if (inventory.ContainsKey(item.id) && inventory[item.id].Count > 0) {
				total += inventory[item.id].Count;
				if(total >= amount) { return true; }
			}
		}
		return false;
	}

	/// <summary>
	/// Counts one helped customer and, when the count reaches the next shop level's requirement,
	/// raises the level by at most one per call.
	/// </summary>
	public void AddCustomerHelped() {
		int oldCustomersHelped = customershelped;
		customershelped++;

		// Shop level up
		if(GameManager.Game.ShopLevels.ContainsKey(shoplevel.level + 1) && customershelped >= GameManager.Game.ShopLevels[shoplevel.level + 1].requiredcustomers) {
			int newshoplevel = shoplevel.level + 1;
			GameManager.GameUI.notification.ShopLevel(GameManager.Game.ShopLevels[newshoplevel]);
			shoplevel = GameManager.Game.ShopLevels[newshoplevel];

			Analytics.LevelUp(newshoplevel.ToString());

			AchievementManager.CheckAchievement("shop_level", newshoplevel);
		}

		UpdateShopLevelUI(oldCustomersHelped, customershelped);

		Analytics.TrackStat("items_sold", 1);
	}

	/// <summary>
	/// Builds thresholds from ShopLevels keys 1 to Count and animates progress from from to to;
	/// equal values are skipped unless loading.
	/// </summary>
	private void UpdateShopLevelUI(int from, int to, bool fromload = false) {
		if (from == to && !fromload)
			return;

		int[] thresholds = new int[GameManager.Game.ShopLevels.Count];

		for (int i = 0; i < GameManager.Game.ShopLevels.Count; i++) {
			thresholds[i] = GameManager.Game.ShopLevels[i + 1].requiredcustomers;
		}

		GameManager.GameUI.shopLevel.UpdateProgress(from, to, thresholds);
	}

	public void AddShopObject(ShopObject obj) {
		// Duplicates are ignored, and placing counter furniture makes its Counter the shop's
		// counter, which CanOpen requires.
		if(!shopobjects.Contains(obj)) {
			shopobjects.Add(obj);

			if(obj.furniture != null && obj.furniture.type.Equals("counter")) {
				counter = obj.GetComponent<Counter>();
			}
		}
	}
	/// <summary>
	/// Removing a counter object clears the counter reference, so CanOpen fails until another
	/// counter is placed.
	/// </summary>
	public void RemoveShopObject(ShopObject obj) {
		shopobjects.Remove(obj);

		if(obj.furniture.type.Equals("counter")) {
			counter = null;
		}
	}
	public void AddItem(Item item) {
		if(!inventory.ContainsKey(item.id)) {
			inventory[item.id] = new List<Item>();
		}
		inventory[item.id].Add(item);
		// Re-sorts the id's list by ascending quality after each add, so index 0 holds the lowest
		// quality.
		inventory[item.id] = inventory[item.id].OrderBy((Item i) => i.quality).ToList();
		// The player counts as overburdened only when total copies exceed capacity; a total equal
		// to capacity does not.
		if(GameManager.playerIsValid) { GameManager.Player.Overburdened(inventory.Values.Sum((List<Item> items) => items.Count) > capacity); }
		GameManager.Game.AddItemToObtained(item);

		if(GameManager.gameUIIsValid) {
			GameManager.GameUI.stock.ModItem(item.id, 1);
		}
	}
	public void AddItem(string item) {
		// Empty or unknown ids are ignored without a message.
		if(item != string.Empty && GameManager.Game.Items.ContainsKey(item)) {
			AddItem(GameManager.Game.Items[item]);
		}
	}
	public void RemoveItem(string id) {
		// A missing or empty list logs a warning and changes nothing.
		if(!inventory.ContainsKey(id) || inventory[id].Count == 0) { Debug.LogWarning("Trying to remove "+id+" from inventory, but no such key exists"); return; }
		// Index 0 is the lowest quality copy, given the order AddItem keeps.
		inventory[id].RemoveAt(0);
		if(GameManager.playerIsValid) { GameManager.Player.Overburdened(GameManager.Shop.inventory.Values.Sum((List<Item> items) => items.Count) > capacity); }

		if(GameManager.gameUIIsValid) {
			GameManager.GameUI.stock.ModItem(id, -1);
		}
	}
	public void RemoveItem(Item item) {
		if(!inventory.ContainsKey(item.id) || inventory[item.id].Count == 0) { Debug.LogWarning("Trying to remove "+item.name+" from inventory, but no such key exists"); return; }
		// Removes this specific copy rather than the lowest quality one.
		inventory[item.id].Remove(item);
		if(GameManager.playerIsValid) { GameManager.Player.Overburdened(inventory.Values.Sum((List<Item> items) => items.Count) > capacity); }

		if(GameManager.gameUIIsValid) {
			GameManager.GameUI.stock.ModItem(item.id, -1);
		}
	}
	/// <summary>
	/// Pays a cost one unit at a time. Keys present in inventory are removed by id; other keys are
	/// looked up as tags and take one copy from the first tagged item with stock. A key in neither
	/// makes the tag lookup throw, so HasResource should pass first.
	/// </summary>
	public void RemoveItem(Dictionary<string, int> craftingcost) {
		foreach(KeyValuePair<string, int> cost in craftingcost) {
			for(int i = 0; i < cost.Value; i++) {
				if(inventory.ContainsKey(cost.Key)) {
					RemoveItem(cost.Key);
				} else {
					foreach(Item item in GameManager.Game.ItemsByTag[cost.Key]) {
						if (inventory.ContainsKey(item.id) && inventory[item.id].Count > 0) {
							RemoveItem(item.id);
							break;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Creates the category and id buckets on first use, then appends this copy.
	/// </summary>
	public void AddFurniture(Furniture furniture) {
		if(!this.furniture.ContainsKey(furniture.category)) {
			this.furniture[furniture.category] = new Dictionary<string, List<Furniture>>();
		}
		if(!this.furniture[furniture.category].ContainsKey(furniture.id)) {
			this.furniture[furniture.category][furniture.id] = new List<Furniture>();
		}
		this.furniture[furniture.category][furniture.id].Add(furniture);
	}
	/// <summary>
	/// Logs an error and returns when the category or id bucket is missing; buckets left empty are
	/// kept.
	/// </summary>
	public void RemoveFurniture(Furniture furniture) {
		if(!this.furniture.ContainsKey(furniture.category)) {
			Debug.LogError("Trying to remove "+furniture.name+" from inventory, but its category does not exist");
			return;
		}

		if(!this.furniture[furniture.category].ContainsKey(furniture.id)) {
			Debug.LogError("Trying to remove "+furniture.name+" from inventory, but no such key exists");
			return;
		}

		this.furniture[furniture.category][furniture.id].Remove(furniture);
	}

	/// <summary>
	/// Runs the entry steps of the new state; asking for the current state does nothing.
	/// </summary>
	public void SwitchState(State newstate) {
		if (newstate == state)
			return;
		
		state = newstate;
		switch(newstate) {
			case State.Open:
				GameManager.Game.StartNextDay();
				App.self.UpdateRichPresence("Making money!", "Day: "+GameManager.Game.day.ToString());

				// Base time plus 3 per appeal level above 1, then every event's flat modifier,
				// then every event's percentage; for example, base 100, appeal level 4 and one
				// event of +10 and ×1.5 give (100+9+10)×1.5 = 178.
				int daylength = GameManager.Game.basetimeperday;

				// Increase shop time based on appeal
				daylength += 3*(GameManager.Shop.appeallevel.level - 1);

				// framework mod day length increment or decrement
				foreach(GameEvent e in GameManager.Game.activeevents) {
					daylength += e.GetDayLengthModifier();
				}
				foreach(GameEvent e in GameManager.Game.activeevents) {
					daylength = (int) (daylength * e.GetDayLengthModifierPercentage());
				}

				// A zero result falls back to the base time.
				if(daylength == 0) {
					daylength = GameManager.Game.basetimeperday;
				}

				GameManager.Game.timeperday = daylength;
				GameManager.Game.timeleft = daylength;

				// Stocking history is recorded before the day's customers are set up.
				GetStoreData();

				GameManager.AgentManager.SetupDailyCustomers();
				GameManager.GameUI.dayTimer.StartDay();
				GameManager.Lighting.StartDay();

				GameManager.AgentManager.hastrader = false;

				foreach(WindowShutter shutter in shutters) {
					shutter.OpenShutter(true);
				}

				App.Audio.PlayMusic(App.Audio.music.shopOpen, true, 0);

				Counter.SpawnDelivery();

				counter.GetQueuePath();

				// Clears any reservation on displayed items at the start of the day.
				UnreserveAllItems();

				// Snapshot taken after the day's setup, compared against the value at close.
				netvalueondaystart = CalculateNetValue();

				ObjectiveManager.HandleTrigger("daystart", 1);

				AchievementManager.CheckAchievement("day_start", 1);

				Analytics.DayStart();
			break;
			case State.Closing:
				// Keeps the entrance usable. With no customers it closes at once; otherwise the
				// state stays Closing while each customer is sent home at speed 1.1.
				entrance.interactable.enabled = true;
				if(GameManager.AgentManager.customers.Count == 0) {
					SwitchState(State.Close);
				} else {
					// Make all customers go home
					foreach(Customer customer in GameManager.AgentManager.customers) {
						customer.GoHome();
						customer.agent.speed = 1.1f;
					}
				}
			break;
			case State.Close:
				App.self.UpdateRichPresence("Decorating shop", string.Empty);
				
				entrance.Close();

				// Make sure the entrance interactable isnt disabled still
				entrance.interactable.enabled = true;

				// Current net value minus the opening snapshot. Positive results get a plus sign,
				// negatives keep their minus, and zero shows no sign.
				int netDayValue = CalculateNetValue() - netvalueondaystart;

				GameManager.GameUI.notification.Generic(Translator.Translate("day")+" "+GameManager.Game.day.ToString()+" "+ 
				                                        Translator.Translate("ended"), Translator.Translate("shopValue")+": "+(netDayValue > 0 ? "+" : string.Empty)+
				                                        netDayValue.ToString()+InlineGraphic.coin, 6f);

				GameManager.GameUI.dayTimer.CompleteDay();

				foreach(WindowShutter shutter in shutters) {
					// Passing false to OpenShutter, where opening the day passes true.
					shutter.OpenShutter(false);
				}

				// Make sure door is open upon sale ending
				entrance.interactable.enabled = true;

				// Farming advances once per closed day, before the autosave.
				FarmingManager.ProcessDay();

				App.Audio.PlayMusic(App.Audio.music.shopClosed, false, 0);

				ObjectiveManager.HandleTrigger("dayend", 1);

				Analytics.DayEnd();

				App.SaveManager.AutoSave();
				
			break;
		}
	}

	public void ValidateAllFurniture() {
		// Calls IsAccessible on every object, ignoring the results and not stopping at a failure,
		// unlike IsAllFurnitureAccessible.
		foreach(ShopObject obj in shopobjects) {
			obj.IsAccessible();
		}
	}
	public bool IsAllFurnitureAccessible() {
		foreach(ShopObject obj in shopobjects) {
			if(!obj.IsAccessible()) { return false; }
		}
		return true;
	}

	/// <summary>
	/// Opening needs at least one display, agents that can reach everything, and a counter.
	/// </summary>
	public bool CanOpen() {
		if(displays.Count == 0) { return false; }
		if(!GameManager.AgentManager.canreacheverything) { return false; }
		if(counter != null) { return true; }
		return false;
	}

	/// <summary>
	/// Quality is floor(sqrt(experience / firstlevelamount)) using integer division, clamped to the
	/// highest Quality value; for example, experience 90 and firstlevelamount 10 give sqrt(9) = 3.
	/// </summary>
	public Quality GetCraftableQuality(Item item) {
		return (Quality) Mathf.Clamp(Mathf.FloorToInt(Mathf.Sqrt(item.experience/item.firstlevelamount)), 0, (int)Enum.GetValues(typeof(Quality)).Cast<Quality>().Max());
	}
	/// <summary>
	/// Current level plus the fraction toward the next, where level n needs firstlevelamount × n²;
	/// for example, amount 10 and experience 60 give level 2 (needs 40), next 90, so 2 + 20/50 =
	/// 2.4.
	/// </summary>
	public float NextQualityProgress(Item item) {
		int current = (int)GetCraftableQuality(item);
		int currentrequired = item.firstlevelamount*(int)Mathf.Pow(current, 2);
		int nextrequired = item.firstlevelamount*(int)Mathf.Pow(current+1, 2);
		int exp = item.experience-currentrequired;
		return ((float)exp/(float)(nextrequired-currentrequired)) + current;
	}

	/// <summary>
	/// Fraction from the current appeal level's threshold to the next; for example, 50 and 120 with
	/// appeal 85 give 1 - 35/70 = 0.5. A next level must exist.
	/// </summary>
	public float GetNextShopLevelProgress() {
		float fullamount = GameManager.Game.AppealLevels[appeallevel.level + 1].appeal - appeallevel.appeal;
		float amount = GameManager.Game.AppealLevels[appeallevel.level + 1].appeal - appeal;
		return 1 - (amount / fullamount);
	}

	/// <summary>
	/// One entry per inventory id with its copy count, including ids whose lists are empty.
	/// </summary>
	public List<Wishlist> ItemsToWishlist() { 
		List<Wishlist> wishlist = new List<Wishlist>();
		foreach (var item in inventory)
		{
			wishlist.Add(new Wishlist(item.Key, inventory[item.Key].Count, false));
		}
		return wishlist;
	}

	public void Update() {}

	/// <summary>
	/// Unlocks levels end down to 1 and their items, sets the backing field directly and forces a
	/// progress redraw; end 0 does nothing.
	/// </summary>
	public void LoadShopLevel(int end) {
		if(end == 0) { return; }
		for(int i = end; i > 0; i--) {
			GameManager.Game.ShopLevels[i].unlocked = true;
			GameManager.Game.ShopLevels[i].UnlockItems();
		}
		_shoplevel = GameManager.Game.ShopLevels[end];
		UpdateShopLevelUI(customershelped, customershelped, true);
	}

	public void UnreserveAllItems () {
		foreach (Display display in displays)
		{
			foreach(ShopItem shopItem in display.items)
			{
				if(shopItem != null)
					shopItem.item.reserved = null;
			}
		}
	}

	/// <summary>
	/// Money plus the buy prices of stocked copies, displayed items, placed furniture, and the
	/// wall, pillar and bought floor nodes of the grid.
	/// </summary>
	public int CalculateNetValue () {
		int netvalue = money;

		int invvalue = 0;
		var inventory = ProjectUtility.NonZeroDict(GameManager.Shop.inventory);
		foreach(KeyValuePair<string, List<Item>> item in inventory) {
			invvalue += GameManager.Game.Items[item.Key].buyprice * item.Value.Count;
		}

		foreach(Display display in displays) {
			if(display.items.Length > 0) {
				for(int i = 0; i < display.items.Length; i++) {
					if(display.items[i] != null) invvalue += display.items[i].item.buyprice;
				}
			}
		}

		int furnvalue = 0;
		foreach(ShopObject obj in shopobjects) {
			furnvalue += obj.furniture.buyprice;
		}

		int nodevalue = 0;
		Node[,] nodes = Grid.nodes;
		for (int i = 0; i < nodes.GetLength(0); i++) {
			for (int j = 0; j < nodes.GetLength(1); j++) {
				Node node = nodes[i, j];
				if (node != null) {
					if (node is WallNode) {
						nodevalue += GameManager.Game.Furniture["wall"][node.id].buyprice;
					} else if (node is FloorNode && node.bought) {
						nodevalue += GameManager.Game.Furniture["floor"][node.id].buyprice;
					} else if (node is PillarNode) {
						nodevalue += GameManager.Game.Furniture["wall"][node.id].buyprice;
					}
				}
			}
		}

		return netvalue + invvalue + furnvalue + nodevalue;
	}

	/// <summary>
	/// Refreshes translated labels on the entrance and on each shop object.
	/// </summary>
	public void Translate() {
		entrance.UpdateLabel();
		foreach(ShopObject obj in shopobjects) {
			obj.UpdateAppealLabel();
		}
	}

	/// <summary>
	/// Records today's displayed item counts by category, keeps the last five days, and rebuilds
	/// the weighted category list.
	/// </summary>
	public void GetStoreData() {
		Dictionary<string, int> stocked = new Dictionary<string, int>();

		foreach(Display display in displays) {
			foreach(ShopItem shopItem in display.items) {
				if(shopItem != null && shopItem.item != null) {
					if(!stocked.ContainsKey(shopItem.item.category))
						stocked[shopItem.item.category] = 0;

					stocked[shopItem.item.category]++;
				}
			}
		}

		historicaldata.Add(stocked);
		if(historicaldata.Count > 5) {
			historicaldata.RemoveAt(0);
		}

		totalweight = 0;

		historicalweighted = new List<WeightedChoice>();
		// Days are weighted by position, the oldest ×1 and the newest ×N; for example, over 3
		// days, 2 items of one category on the newest day add 6.
		for (int i = historicaldata.Count - 1; i >= 0; i--) {
			foreach(KeyValuePair<string, int> item in historicaldata[i]) {
				WeightedChoice weight = GetWeightedEntry(item.Key);
				if(weight == null) {
					weight = new WeightedChoice(item.Key, 0);
					historicalweighted.Add(weight);
				}
				int weightamount = item.Value * (i+1);
				weight.weight += weightamount;
				totalweight += weightamount;
			}
		}
		
		// Sorted ascending, then each entry gets the running total, so the last calculatedweight
		// equals totalweight; for example, weights 2, 5 and 6 give 2, 7 and 13.
		historicalweighted = historicalweighted.OrderBy(x => x.weight).ToList();

		int cumulative = 0;
		foreach(WeightedChoice choice in historicalweighted) {
			cumulative += choice.weight;
			choice.calculatedweight = cumulative;
		}
	}

	/// <summary>
	/// Linear search by category id through the list being built.
	/// </summary>
	private WeightedChoice GetWeightedEntry(string id) {
		foreach(WeightedChoice choice in historicalweighted) {
			if(choice.id == id) {
				return choice;
			}
		}
		return null;
	}
}
