/*
 * Saves and restores a shop game through binary serialization. SaveHolder's constructor copies
 * live state from GameManager into serializable fields: grid nodes, placed furniture, money and
 * dates, inventory, objectives, the player transform, coin pouches, item experience, events,
 * customer identities and tracked stats. Its Load method first builds a new Shop and Layout from
 * the holder, then pushes the rest back in a fixed order. SaveManager writes and reads holders as
 * ".shop" files in a Saves folder one level above Application.dataPath, and keeps the current save
 * name in the options store. SaveBinder restricts which types a file may name while it is
 * deserialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Shopkeeper;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

/// <summary>
/// BinaryFormatter writes this whole object graph, so every field type reachable from here must
/// itself be serializable.
/// </summary>
[Serializable]
public class SaveHolder
{
    public string version;
    
    public List<SaveShopObject> shopobjects = new List<SaveShopObject>();
    
    /// <summary>
    /// Has the same dimensions as the live grid; cells that are null in the grid stay null here.
    /// </summary>
    public SaveNode[,] nodes;
    public Setup setup;
    public int money;

    public int shopstate;
    /// <summary>
    /// The nullable fields are checked in LoadShop and LoadEvents, and each one that is null leaves
    /// the game's current value in place.
    /// </summary>
    public int? shoplevel;
    public int? customershelped;
    public int? maxlevel;
    
    public int? year = 0;
    public int day;
    public int season;

    public Dictionary<string, Dictionary<string, List<string>>> furniture = new Dictionary<string, Dictionary<string, List<string>>>();
    public Dictionary<string, List<string>> unlocked = new Dictionary<string, List<string>>();
    public Dictionary<string, List<SaveItem>> inventory = new Dictionary<string, List<SaveItem>>();
    
    public Dictionary<string, List<string>> obtainedItems = new();
    public List<string> unlockableitems = new();
    public Dictionary<string, List<string>> unlockablefurniture = new();
    public List<DelayObtained> delayobtained;

    //objectives
    public List<IObjective> activeobjectives = new List<IObjective>();
    public List<string> completedobjectives = new List<string>();
    public List<GameEvent> activeevents;

    public Dictionary<string, int> itemexp = new Dictionary<string, int>();
    public List<Dictionary<string, int>> historicaldata;
    
    public List<string> delivery = new List<string>();
    
    //player position and rotation

    QuaternionSerialized playerrotation;
    /// <summary>
    /// Private, but BinaryFormatter stores private fields too, so the player transform travels with
    /// the save and LoadPlayer reads it back.
    /// </summary>
    Vector3Serialized playerposition;

    public List<CoinPouchSerialized> pouches;
    public Dictionary<string, List<Identity>> identities;
    public int? eventchance = 1;

    public Dictionary<string, int> trackedstats;


    /// <summary>
    /// Snapshots the game at the moment of construction, which is why Save creates a fresh holder
    /// for each write. Several steps store references to live collections rather than copies, so a
    /// change to those collections before serialization also shows up in the file.
    /// </summary>
    public SaveHolder()
    {
        version = GameManager.self.versionFile.text;

        SaveLayout();
        SaveShopObjects();
        SaveShop();
        SaveObjectives();
        SavePlayer();
        SaveCoins();
        SaveItems();
        SaveEvents();
        SaveCustomers();
        SaveTrackedStats();
    }

    private void SaveCustomers()
    {
        identities = GameManager.AgentManager.identities;
    }

    /// <summary>
    /// Walks the grid cell by cell. A 10×8 grid gives 80 visits, and only the non-null nodes are
    /// wrapped in SaveNode.
    /// </summary>
    private void SaveLayout()
    {
        setup = GameManager.Shop.Grid.setup;
        nodes = new SaveNode[GameManager.Shop.Grid.nodes.GetLength(0), GameManager.Shop.Grid.nodes.GetLength(1)];


        for (int i = 0; i < GameManager.Shop.Grid.nodes.GetLength(0); i++)
        {
            for (int j = 0; j < GameManager.Shop.Grid.nodes.GetLength(1); j++)
            {
                if (GameManager.Shop.Grid.nodes[i, j] != null)
                    nodes[i, j] = new SaveNode(GameManager.Shop.Grid.nodes[i, j]);
            }
        }
    }

    private void SaveShopObjects()
    {
        foreach (var shopObject in GameManager.Shop.shopobjects)
        {
            shopobjects.Add(new SaveShopObject(shopObject));
        }
    }

    private void SaveShop()
    {
        money = GameManager.Shop.money;
        shopstate = (int)GameManager.Shop.state;
        day = GameManager.Game.day;
        year = GameManager.Game.year;
        season = (int)GameManager.Game.season;
        shoplevel = GameManager.Shop.shoplevel.level;

        customershelped = GameManager.Shop.customershelped;
        historicaldata = GameManager.Shop.historicaldata;
        maxlevel = GameManager.Shop.maxlevel;

        // The delivery ids come from the static Counter.items, read only when the shop has a
        // counter; otherwise delivery keeps its initial empty list.
        if (GameManager.Shop.counter != null)
        {
            delivery = new List<string>();

            foreach (var item in Counter.items)
                delivery.Add(item.id);
        }


        // Builds a category → id → list map, adding the id once per owned piece. Two pieces under
        // key "chair" give ["chair", "chair"], and LoadShop turns each entry back into one piece.
        foreach (var category in GameManager.Shop.furniture)
        {
            if (furniture.ContainsKey(category.Key) == false) furniture[category.Key] = new Dictionary<string, List<string>>();

            foreach (var pieces in category.Value)
            {
                if (furniture[category.Key].ContainsKey(pieces.Key) == false) furniture[category.Key][pieces.Key] = new List<string>();
                foreach (var piece in pieces.Value) furniture[category.Key][pieces.Key].Add(pieces.Key);
            }
        }

        // Every catalogue category gets a list, even one with no unlocked pieces, so empty lists
        // are saved too.
        foreach (var furn in GameManager.Game.furniture)
        {
            if (unlocked.ContainsKey(furn.category) == false) unlocked[furn.category] = new List<string>();
            if (furn.unlocked == true) unlocked[furn.category].Add(furn.id);
        }

        // Inventory items are stored as SaveItem values per category; LoadShop rebuilds each from
        // its id and quality.
        foreach (var category in GameManager.Shop.inventory)
        {
            if (inventory.ContainsKey(category.Key) == false) inventory[category.Key] = new List<SaveItem>();

            foreach (var item in category.Value)
                inventory[category.Key].Add(new SaveItem(item));
        }

        obtainedItems = GameManager.Game.ObtainedItems;
        unlockableitems = GameManager.Game.unlockableitems;
        unlockablefurniture = GameManager.Game.unlockablefurniture;
        delayobtained = GameManager.Game.delayobtained;
    }

    /// <summary>
    /// Keeps the active objective objects themselves and, of the rest, only the ids of completed
    /// ones. The cast throws InvalidCastException for any entry in objectives that is not an
    /// Objective.
    /// </summary>
    private void SaveObjectives()
    {
        activeobjectives = GameManager.Game.activeobjectives;

        foreach (var objective in GameManager.Game.objectives)
        {
            Objective obj = (Objective)objective.Value;

            if (obj.completed == true)
                completedobjectives.Add(obj.id);
        }
    }

    /// <summary>
    /// Always leaves pouches non-null: it stays empty when there is no coin root or it has no
    /// children, and otherwise holds only pouches whose isActive is true.
    /// </summary>
    private void SaveCoins()
    {
        pouches = new List<CoinPouchSerialized>();

        if (GameManager.Coins != null)
        {
            if (GameManager.Coins.transform.childCount != 0)
            foreach (var pouch in GameManager.Coins.GetComponentsInChildren<CoinPouch>())
            {
                if (pouch.isActive == true)
                    pouches.Add(new CoinPouchSerialized(pouch));
            }
        }
    }

    public void SavePlayer()
    {
        playerposition = new Vector3Serialized(GameManager.Player.transform.position);
        playerrotation = new QuaternionSerialized(GameManager.Player.transform.rotation);
    }

    /// <summary>
    /// Keyed by item id, so if two items share an id the later one's experience wins.
    /// </summary>
    private void SaveItems()
    {
        foreach (var item in GameManager.Game.items)
            itemexp[item.id] = item.experience;
    }

    /// <summary>
    /// currentchance is kept alongside the events so LoadEvents can restore the event roll chance.
    /// </summary>
    private void SaveEvents()
    {
        activeevents = GameManager.Game.activeevents;
        eventchance = GameManager.Game.EventManager.currentchance;
    }

    public void SaveTrackedStats()
    {
        trackedstats = Analytics.totalstats;
    }

    /// <summary>
    /// The order matters. Shop and Layout are rebuilt from this holder first because every later
    /// step works on GameManager.Shop. LoadShop runs before LoadFurniture so the inventory is
    /// present for the overburdened check at the end of LoadFurniture. Furniture validation is
    /// passed to DelayMethod instead of being called here.
    /// </summary>
    public void Load()
    {
        GameManager.Shop = new Shop(this);
        GameManager.Shop.Grid = new Layout(this);
        GameManager.Game.day = day;
        // A null year leaves the game's current year in place.
        if (year != null) GameManager.Game.year = year.Value;

        GameManager.GameUI.date.UpdateLabel();
        GameManager.SeasonManager.UpdateSeasonAppearance();

        LoadShop();
        LoadFurniture();
        LoadItems();
        LoadCoins();

        LoadObjectives();
        LoadPlayer();
        LoadEvents();
        LoadCustomers();
        LoadTrackedStats();

        GameManager.self.DelayMethod(() => GameManager.Shop.ValidateAllFurniture());
    }

    private void LoadCustomers()
    {
        // Without saved identities, the agent manager keeps the ones it already has.
        if (identities != null)
            GameManager.AgentManager.identities = identities;
    }

    /// <summary>
    /// Recreates each placed object from the catalogue prefab at its saved position and rotation.
    /// It then restores payment state, capacity, storage registration, display contents and level,
    /// pinned items and farming slots.
    /// </summary>
    public void LoadFurniture()
    {
        if (shopobjects == null) return;

        foreach (var saved in shopobjects)
        {
            Furniture furn = null;
            // A saved category or id missing from GameManager.Game.Furniture makes the lookup
            // throw. That object is logged and skipped, and the remaining objects still load.
            try
            {
                furn = GameManager.Game.Furniture[saved.category][saved.id];
            }
            catch (Exception ex)
            {
                Debug.LogError($"Could not load: {saved.id}.\n{ex.Message}");
                continue;
            }
            GameObject go = UnityEngine.Object.Instantiate(furn.prefab, saved.position.AsVector3(), saved.rotation.AsQuaternion());
            
            ShopObject shopObject = go.GetComponent<ShopObject>();
            shopObject.paidFor = saved.paidfor;

            shopObject.furniture = furn.DeepCopy();

            if (shopObject != null)
            {
                shopObject.AddListeners();
                shopObject.interactable.onPlaced.Invoke();
            }

            // Each object adds its capacity to the shop. Only objects with positive capacity are
            // registered as storages.
            GameManager.Shop.ModCapacity(shopObject.furniture.capacity);

            if (shopObject.furniture.capacity > 0)
                GameManager.Shop.storages.Add(shopObject.gameObject.GetComponent<Storage>());

            Display display = go.GetComponent<Display>();
            if (display != null)
            {
                if (saved.items != null && saved.items.Count > 0)
                {
                    // Null slots are skipped without compacting, so saved slot i always goes back
                    // into display slot i. Each restored item is also added to the shop inventory.
                    for (int i = 0; i < saved.items.Count; i++)
                    {
                        if (saved.items[i] == null) continue;

                        var item = GameManager.Game.Items[saved.items[i].id].DeepCopy((Quality)saved.items[i].quality);
                        GameManager.Shop.AddItem(item);
                        display.AddItem(i, item, false).Invoke();
                    }
                }
                // Appeal is adjusted by the difference between the saved level and level 1 before
                // the level is written. The level is then clamped to 1–999, so a saved 0 becomes 1
                // and 1500 becomes 999.
                GameManager.Shop.ModAppeal(display.furniture.GetAppealDifference(saved.level, 1));

                display.furniture.level = Mathf.Clamp(saved.level, 1, 999);

                if (saved.pinned != null)
                {
                    // The pinned array keeps the saved length, and entries that were null stay
                    // null.
                    display.pinned = new Item[saved.pinned.Length];

                    for (int i = 0; i < saved.pinned.Length; i++)
                    {
                        if (saved.pinned[i] != null)
                        {
                            var item = GameManager.Game.Items[saved.pinned[i].id].DeepCopy((Quality)saved.pinned[i].quality);
                            display.pinned[i] = item;
                        }
                    }
                }
            }

            FarmingStation farm = go.GetComponent<FarmingStation>();
            if (farm != null)
            {
                farm.SetWaterLevel(saved.waterlevel);
                // One Farming is built per saved entry, so saved.farming may not have more entries
                // than farm.farmingslots or the index throws.
                for (int i = 0; i < saved.farming.Count; i++)
                   farm.farmingslots[i].farming = new Farming(saved.farming[i], farm.farmingslots[i].transform); 
            }
        }

        // Counts items across all inventory categories. Three lists of 4 items give 12, which
        // against a capacity of 10 passes true.
        GameManager.Player.Overburdened(GameManager.Shop.inventory.Values.Sum(items => items.Count) > GameManager.Shop.capacity);
    }

    public void LoadShop()
    {
        GameManager.Shop.ModMoney(money, false);

        // One catalogue DeepCopy is added per list entry, so an id repeated three times yields
        // three pieces.
        if (furniture != null)
            foreach (var category in furniture)
            {
                foreach (var pieces in category.Value)
                foreach (var piece in pieces.Value)
                {
                    GameManager.Shop.AddFurniture(GameManager.Game.Furniture[category.Key][pieces.Key].DeepCopy());
                }
            }

        if (inventory != null)
            foreach (var category in inventory)
            {
                foreach (var item in category.Value)
                {
                    GameManager.Shop.AddItem(GameManager.Game.Items[item.id].DeepCopy((Quality)item.quality));
                }
            }

        GameManager.Game.ObtainedItems = obtainedItems;
        GameManager.Game.unlockableitems = unlockableitems;
        GameManager.Game.unlockablefurniture = unlockablefurniture;
        if (delayobtained != null) GameManager.Game.delayobtained = delayobtained;

        if (maxlevel != null)
            GameManager.Shop.maxlevel = (int)maxlevel;

        // Each saved unlocked id is unlocked in the catalogue, except the "grass" entry, which is
        // skipped.
        if (unlocked != null)
            foreach (var category in unlocked)
            {
                foreach (var id in category.Value)
                {
                    if (id != "grass")
                        GameManager.Game.Furniture[category.Key][id].Unlock();
                }
            }

        if (customershelped != null) GameManager.Shop.customershelped = customershelped ?? 0;
        if (shoplevel != null) GameManager.Shop.LoadShopLevel(shoplevel ?? 1);

        // Saved delivery ids are appended to the static Counter.items as new items, and only when
        // the shop has a counter.
        if (GameManager.Shop.counter != null)
        {
            if (delivery != null)
                foreach (var id in delivery)
                    Counter.items.Add(new Item(id));
        }

        if (historicaldata != null) GameManager.Shop.historicaldata = historicaldata;
    }

    /// <summary>
    /// ObjectiveManager.loadingfromsave is true while completed objectives are marked done and
    /// active ones are re-registered, and it is cleared at the end.
    /// </summary>
    public void LoadObjectives()
    {
        ObjectiveManager.loadingfromsave = true;
        // Each completed id calls Done on the first objective with that id; an id with no match is
        // ignored.
        if (completedobjectives != null)
            foreach (var id in completedobjectives)
            {
                foreach (var objective in GameManager.Game.objectives)
                {
                    Objective obj = (Objective)objective.Value;
                    if (id == obj.id)
                    {
                        obj.Done();
                        break;
                    }
                }
            }

        // Each saved active objective is initialised from the load and replaces any same-id entry
        // in objectives. It is then appended to activeobjectives and filed under its startevent in
        // sortedobjectives, with the inner map created on first use. Finally it gets a
        // CheckProgress call with an empty string and 1.
        foreach (var active in activeobjectives)
        {
            Objective objective = (Objective)active;
            objective.InitFromLoad();
            GameManager.Game.objectives[objective.id] = active;
            GameManager.Game.activeobjectives.Add(active);
            if (GameManager.Game.sortedobjectives.ContainsKey(objective.startevent) == false) GameManager.Game.sortedobjectives[objective.startevent] = new Dictionary<string, IObjective>();
            GameManager.Game.sortedobjectives[objective.startevent][objective.id] = active;

            objective.CheckProgress(string.Empty, 1);

        }
        GameManager.GameUI.objectivesHUD.Translate();
        ObjectiveManager.loadingfromsave = false;
    }

    public void LoadCoins()
    {
        if (pouches != null)
        {
            foreach (var pouch in pouches)
            {
                // Each saved pouch is respawned at its position with its amount.
                GameManager.Coins.Spawn(pouch.position.AsVector3(), pouch.amount);
            }
        }
    }

    public void LoadPlayer()
    {
        GameManager.Player.transform.position = playerposition.AsVector3();
        GameManager.Player.transform.rotation = playerrotation.AsQuaternion();
    }

    public void LoadItems()
    {
        if (itemexp != null)
            foreach (var exp in itemexp)
            {
                // Experience for ids no longer in the catalogue is dropped.
                if (GameManager.Game.Items.ContainsKey(exp.Key))
                    GameManager.Game.Items[exp.Key].experience = exp.Value;
            }
    }

    public void LoadEvents()
    {
        // Saved events only supply data. Each one is matched by id to the game's own event
        // instance, which loads the saved state and is what goes into activeevents. A saved id
        // with no match is dropped.
        if (activeevents != null)
        foreach (var saved in activeevents)
        {
            for (int i = 0; i < GameManager.Game.events.Count; i++)
            {
                if (saved.id == GameManager.Game.events[i].id)
                {
                    GameManager.Game.events[i].Load(saved);
                    GameManager.Game.activeevents.Add(GameManager.Game.events[i]);
                        
                    break;
                }
            }
        }

        if (eventchance != null) GameManager.Game.EventManager.currentchance = (int)eventchance;
    }

    public void LoadTrackedStats()
    {
        // Assigned even when trackedstats is null.
        Analytics.totalstats = trackedstats;
    }
}

public class SaveManager
{
    /// <summary>
    /// Static but set in the constructor, so it stays empty until a SaveManager has been created.
    /// </summary>
    public static string PATH = string.Empty;
    public SaveHolder saveholder;

    public SaveManager()
    {
        PATH = Application.dataPath + "/../Saves/";
    }

    /// <summary>
    /// Creates the folder if needed and serializes a fresh snapshot to PATH + name + ".shop".
    /// File.Create overwrites an existing file of that name, and the written name then becomes the
    /// current save.
    /// </summary>
    public void Save(string filename)
    {
        if (Directory.Exists(PATH) == false)
            Directory.CreateDirectory(PATH);

        BinaryFormatter formatter = new BinaryFormatter();

        using FileStream stream = File.Create(PATH + filename + ".shop");

        formatter.Serialize(stream, new SaveHolder());
        stream.Close();
        GameManager.GameUI.Saving();

        SetSaveName(filename);
    }

    /// <summary>
    /// Deserializes with SaveBinder attached, so a type outside its allowed set makes Deserialize
    /// throw SerializationException. A missing file throws from File.Open. Load and StartLoad both
    /// catch these.
    /// </summary>
    public SaveHolder LoadFile(string filename)
    {
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

        using FileStream stream = File.Open(PATH + filename + ".shop", FileMode.Open);

        SaveHolder file = (SaveHolder)formatter.Deserialize(stream);
        stream.Close();
        return file;
    }

    /// <summary>
    /// Only reads the file into saveholder; applying it is SaveHolder.Load's job. It returns false
    /// with no message when the file is missing. For an unreadable file it sets GameManager.abort,
    /// shows a confirmation whose OK loads the Main scene, and returns false.
    /// </summary>
    public bool Load(string filename)
    {
        if (SaveExists(filename))
        {
            try
            {
                saveholder = LoadFile(filename);

            }
            catch (Exception ex)
            {
                Debug.Log($"Could not load file {filename}.shop. File is likely outdated or corrupted. Loading default setup instead.");
                Debug.LogError(ex);
                GameManager.GameUI.Confirmation(Translator.Translate("saveFileError"), false).Accept(Translator.Translate("okay"), () => SceneManager.LoadScene("Main"));
                GameManager.abort = true;
                return false;
            }
            return true;
        }

        return false;
    }

    public string ToLoad()
    {
        return GetSaveName();
    }

    public void SetSaveName(string name)
    {
        App.Options.SaveString("savefile", name);
    }

    /// <summary>
    /// Slot 0 maps to "1". Any existing 1.shop is deleted and "1" becomes the current save name;
    /// nothing is written until the next Save.
    /// </summary>
    public void CreateNewSave(int slot)
    {
        string filename = IntToFileName(slot);

        //remove old file if it exists
        DestroySave(filename);

        SetSaveName(filename);
    }

    private void DestroySave(string name)
    {
        string filename = PATH + name + ".shop";
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }
    }

    public string GetSaveName()
    {
        return App.Options.LoadString("savefile");
    }

    public string GetTimestamp(int i)
    {
        string filename = IntToFileName(i);

        return string.Empty;
    }

    /// <summary>
    /// Does nothing when the file is absent. Otherwise the file is read once here only for the
    /// scenario id and read again when the Game scene loads.
    /// </summary>
    public void StartLoad(string name)
    {
        if (SaveExists(name))
        {
            SetSaveName(name);
            try
            {
                GameManager.scenario = LoadFile(name).setup.id; // the shop is played under the scenario it was started with
            }
            catch (Exception)
            {
                // an unreadable save is reported when the Game scene loads it
            }
            SceneManager.LoadScene("Game");
        }
    }

    /// <summary>
    /// Overwrites the file named by the stored current save name.
    /// </summary>
    public void AutoSave()
    {
        Save(GetSaveName());
    }

    /// <summary>
    /// Zero-based slot to one-based name: slot 2 gives "3".
    /// </summary>
    public string IntToFileName(int i)
    {
        return (i + 1).ToString();
    }

    /// <summary>
    /// The same numbering behind the translated "shop" label: slot 2 gives that label followed by "
    /// 3".
    /// </summary>
    public string IntToSlotName(int i)
    {
        return Translator.Translate("shop") + " " + (i + 1).ToString();
    }

    public bool SaveExists(string filename)
    {
        return File.Exists(PATH + "/" + filename + ".shop");
    }

    /// <summary>
    /// Returns file names without their extension, so ".../Saves/2.shop" gives "2". An absent
    /// folder gives an empty list.
    /// </summary>
    public List<string> GetAllSaveFiles()
    {
        var output = new List<string>();
        if (Directory.Exists(PATH) == false) return output;

        string[] fileEntries = Directory.GetFiles(PATH, "*.*")
            .Where(file => file.ToLower().EndsWith("shop"))
            .ToArray();

        foreach (var path in fileEntries)
        {
            string filenamefull = Path.GetFileNameWithoutExtension(path);
            output.Add(filenamefull);
        }

        return output;
    }
}

// Lets a save name only the game's own save types and the System types they are made of
class SaveBinder : SerializationBinder
{
    /// <summary>
    /// Open generic definitions a save may use. The last is the generic definition of the comparer
    /// type that EqualityComparer&lt;int&gt;.Default returns, since serialized dictionaries carry
    /// their comparer.
    /// </summary>
    static readonly Type[] generics = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };

    /// <summary>
    /// A name that does not resolve, or resolves to a disallowed type, throws and aborts the whole
    /// Deserialize call.
    /// </summary>
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !Allowed(type)) throw new SerializationException("Not a save type: " + typeName);
        return type;
    }

    static bool Allowed(Type type)
    {
        // Checks generic types recursively. Dictionary<string, List<SaveItem>> passes because
        // Dictionary<,> and List<> are listed, string is allowed and SaveItem comes from
        // SaveHolder's assembly. Non-generic types pass only when they share SaveHolder's
        // assembly, are primitive or are string.
        if (type.IsGenericType) return generics.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Allowed);
        return type.Assembly == typeof(SaveHolder).Assembly || type.IsPrimitive || type == typeof(string);
    }
}
