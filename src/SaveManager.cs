using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Shopkeeper;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;

[Serializable]
public class SaveHolder
{
    public string version;
    
    public List<SaveShopObject> shopobjects = new List<SaveShopObject>();
    
    public SaveNode[,] nodes;
    public Setup setup;
    public int money;

    public int shopstate;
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
    Vector3Serialized playerposition;

    public List<CoinPouchSerialized> pouches;
    public Dictionary<string, List<Identity>> identities;
    public int? eventchance = 1;

    public Dictionary<string, int> trackedstats;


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
        foreach (var bloke in GameManager.Shop.shopobjects)
        {
            shopobjects.Add(new SaveShopObject(bloke));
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

        if (GameManager.Shop.counter != null)
        {
            delivery = new List<string>();

            foreach (var bloke in Counter.items)
                delivery.Add(bloke.id);
        }


        foreach (var bloke in GameManager.Shop.furniture)
        {
            if (furniture.ContainsKey(bloke.Key) == false) furniture[bloke.Key] = new Dictionary<string, List<string>>();

            foreach (var category in bloke.Value)
            {
                if (furniture[bloke.Key].ContainsKey(category.Key) == false) furniture[bloke.Key][category.Key] = new List<string>();
                foreach (var piece in category.Value) furniture[bloke.Key][category.Key].Add(category.Key);
            }
        }

        foreach (var bloke in GameManager.Game.furniture)
        {
            if (unlocked.ContainsKey(bloke.category) == false) unlocked[bloke.category] = new List<string>();
            if (bloke.unlocked == true) unlocked[bloke.category].Add(bloke.id);
        }

        foreach (var bloke in GameManager.Shop.inventory)
        {
            if (inventory.ContainsKey(bloke.Key) == false) inventory[bloke.Key] = new List<SaveItem>();

            foreach (var item in bloke.Value)
                inventory[bloke.Key].Add(new SaveItem(item));
        }

        obtainedItems = GameManager.Game.ObtainedItems;
        unlockableitems = GameManager.Game.unlockableitems;
        unlockablefurniture = GameManager.Game.unlockablefurniture;
        delayobtained = GameManager.Game.delayobtained;
    }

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

    private void SaveCoins()
    {
        pouches = new List<CoinPouchSerialized>();

        if (GameManager.Coins != null)
        {
            if (GameManager.Coins.transform.childCount != 0)
            foreach (var bloke in GameManager.Coins.GetComponentsInChildren<CoinPouch>())
            {
                if (bloke.isActive == true)
                    pouches.Add(new CoinPouchSerialized(bloke));
            }
        }
    }

    public void SavePlayer()
    {
        playerposition = new Vector3Serialized(GameManager.Player.transform.position);
        playerrotation = new QuaternionSerialized(GameManager.Player.transform.rotation);
    }

    private void SaveItems()
    {
        foreach (var bloke in GameManager.Game.items)
            itemexp[bloke.id] = bloke.experience;
    }

    private void SaveEvents()
    {
        activeevents = GameManager.Game.activeevents;
        eventchance = GameManager.Game.EventManager.currentchance;
    }

    public void SaveTrackedStats()
    {
        trackedstats = Analytics.totalstats;
    }

    public void Load()
    {
        GameManager.Shop = new Shop(this);
        GameManager.Shop.Grid = new Layout(this);
        GameManager.Game.day = day;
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
        if (identities != null)
            GameManager.AgentManager.identities = identities;
    }

    public void LoadFurniture()
    {
        if (shopobjects == null) return;

        foreach (var bloke in shopobjects)
        {
            Furniture furn = null;
            try
            {
                furn = GameManager.Game.Furniture[bloke.category][bloke.id];
            }
            catch (Exception ex)
            {
                Debug.LogError($"Could not load: {bloke.id}.\n{ex.Message}");
                continue;
            }
            GameObject go = UnityEngine.Object.Instantiate(furn.prefab, bloke.position.AsVector3(), bloke.rotation.AsQuaternion());
            
            ShopObject shopObject = go.GetComponent<ShopObject>();
            shopObject.paidFor = bloke.paidfor;

            shopObject.furniture = furn.DeepCopy();

            if (shopObject != null)
            {
                shopObject.AddListeners();
                shopObject.interactable.onPlaced.Invoke();
            }

            GameManager.Shop.ModCapacity(shopObject.furniture.capacity);

            if (shopObject.furniture.capacity > 0)
                GameManager.Shop.storages.Add(shopObject.gameObject.GetComponent<Storage>());

            Display display = go.GetComponent<Display>();
            if (display != null)
            {
                if (bloke.items != null && bloke.items.Count > 0)
                {
                    for (int i = 0; i < bloke.items.Count; i++)
                    {
                        if (bloke.items[i] == null) continue;

                        var item = GameManager.Game.Items[bloke.items[i].id].DeepCopy((Quality)bloke.items[i].quality);
                        GameManager.Shop.AddItem(item);
                        display.AddItem(i, item, false).Invoke();
                    }
                }
                GameManager.Shop.ModAppeal(display.furniture.GetAppealDifference(bloke.level, 1));

                display.furniture.level = Mathf.Clamp(bloke.level, 1, 999);

                if (bloke.pinned != null)
                {
                    display.pinned = new Item[bloke.pinned.Length];

                    for (int i = 0; i < bloke.pinned.Length; i++)
                    {
                        if (bloke.pinned[i] != null)
                        {
                            var item = GameManager.Game.Items[bloke.pinned[i].id].DeepCopy((Quality)bloke.pinned[i].quality);
                            display.pinned[i] = item;
                        }
                    }
                }
            }

            FarmingStation farm = go.GetComponent<FarmingStation>();
            if (farm != null)
            {
                farm.SetWaterLevel(bloke.waterlevel);
                for (int i = 0; i < bloke.farming.Count; i++)
                   farm.farmingslots[i].farming = new Farming(bloke.farming[i], farm.farmingslots[i].transform); 
            }
        }

        GameManager.Player.Overburdened(GameManager.Shop.inventory.Values.Sum(items => items.Count) > GameManager.Shop.capacity);
    }

    public void LoadShop()
    {
        GameManager.Shop.ModMoney(money, false);

        if (furniture != null)
            foreach (var bloke in furniture)
            {
                foreach (var category in bloke.Value)
                foreach (var piece in category.Value)
                {
                    GameManager.Shop.AddFurniture(GameManager.Game.Furniture[bloke.Key][category.Key].DeepCopy());
                }
            }

        if (inventory != null)
            foreach (var bloke in inventory)
            {
                foreach (var item in bloke.Value)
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

        if (unlocked != null)
            foreach (var bloke in unlocked)
            {
                foreach (var item in bloke.Value)
                {
                    if (item != "grass")
                        GameManager.Game.Furniture[bloke.Key][item].Unlock();
                }
            }

        if (customershelped != null) GameManager.Shop.customershelped = customershelped ?? 0;
        if (shoplevel != null) GameManager.Shop.LoadShopLevel(shoplevel ?? 1);

        if (GameManager.Shop.counter != null)
        {
            if (delivery != null)
                foreach (var bloke in delivery)
                    Counter.items.Add(new Item(bloke));
        }

        if (historicaldata != null) GameManager.Shop.historicaldata = historicaldata;
    }

    public void LoadObjectives()
    {
        ObjectiveManager.loadingfromsave = true;
        if (completedobjectives != null)
            foreach (var bloke in completedobjectives)
            {
                foreach (var objective in GameManager.Game.objectives)
                {
                    Objective obj = (Objective)objective.Value;
                    if (bloke == obj.id)
                    {
                        obj.Done();
                        break;
                    }
                }
            }

        foreach (var bloke in activeobjectives)
        {
            Objective objective = (Objective)bloke;
            objective.InitFromLoad();
            GameManager.Game.objectives[objective.id] = bloke;
            GameManager.Game.activeobjectives.Add(bloke);
            if (GameManager.Game.sortedobjectives.ContainsKey(objective.startevent) == false) GameManager.Game.sortedobjectives[objective.startevent] = new Dictionary<string, IObjective>();
            GameManager.Game.sortedobjectives[objective.startevent][objective.id] = bloke;

            objective.CheckProgress(string.Empty, 1);

        }
        GameManager.GameUI.objectivesHUD.Translate();
        ObjectiveManager.loadingfromsave = false;
    }

    public void LoadCoins()
    {
        if (pouches != null)
        {
            foreach (var bloke in pouches)
            {
                GameManager.Coins.Spawn(bloke.position.AsVector3(), bloke.amount);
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
            foreach (var bloke in itemexp)
            {
                if (GameManager.Game.Items.ContainsKey(bloke.Key))
                    GameManager.Game.Items[bloke.Key].experience = bloke.Value;
            }
    }

    public void LoadEvents()
    {
        if (activeevents != null)
        foreach (var bloke in activeevents)
        {
            for (int i = 0; i < GameManager.Game.events.Count; i++)
            {
                if (bloke.id == GameManager.Game.events[i].id)
                {
                    GameManager.Game.events[i].Load(bloke);
                    GameManager.Game.activeevents.Add(GameManager.Game.events[i]);
                        
                    break;
                }
            }
        }

        if (eventchance != null) GameManager.Game.EventManager.currentchance = (int)eventchance;
    }

    public void LoadTrackedStats()
    {
        Analytics.totalstats = trackedstats;
    }
}

public class SaveManager
{
    public static string PATH = string.Empty;
    public SaveHolder saveholder;

    public SaveManager()
    {
        PATH = Application.dataPath + "/../Saves/";
    }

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

    public SaveHolder LoadFile(string filename)
    {
        BinaryFormatter formatter = new BinaryFormatter { Binder = new SaveBinder() };

        using FileStream stream = File.Open(PATH + filename + ".shop", FileMode.Open);

        SaveHolder file = (SaveHolder)formatter.Deserialize(stream);
        stream.Close();
        return file;
    }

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

    public void AutoSave()
    {
        Save(GetSaveName());
    }

    public string IntToFileName(int i)
    {
        return (i + 1).ToString();
    }

    public string IntToSlotName(int i)
    {
        return Translator.Translate("shop") + " " + (i + 1).ToString();
    }

    public bool SaveExists(string filename)
    {
        return File.Exists(PATH + "/" + filename + ".shop");
    }

    public List<string> GetAllSaveFiles()
    {
        var output = new List<string>();
        if (Directory.Exists(PATH) == false) return output;

        string[] fileEntries = Directory.GetFiles(PATH, "*.*")
            .Where(file => file.ToLower().EndsWith("shop"))
            .ToArray();

        foreach (var bloke in fileEntries)
        {
            string filenamefull = Path.GetFileNameWithoutExtension(bloke);
            output.Add(filenamefull);
        }

        return output;
    }
}

// Lets a save name only the game's own save types and the System types they are made of
class SaveBinder : SerializationBinder
{
    static readonly Type[] generics = { typeof(List<>), typeof(Dictionary<,>), typeof(KeyValuePair<,>), EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition() };

    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !Allowed(type)) throw new SerializationException("Not a save type: " + typeName);
        return type;
    }

    static bool Allowed(Type type)
    {
        if (type.IsGenericType) return generics.Contains(type.GetGenericTypeDefinition()) && type.GetGenericArguments().All(Allowed);
        return type.Assembly == typeof(SaveHolder).Assembly || type.IsPrimitive || type == typeof(string);
    }
}
