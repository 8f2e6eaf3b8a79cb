using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;

[TestFixture]
public class LoadDataTest{
     //Before every test, begin from a new Unity scene
     [SetUp]
    public void Setup()
    {
        // Each test starts from a fresh load of the TestFurniture scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene("TestFurniture");
    }

    [Test]
    //Test opening item file and retrieving contents
    public void LoadItemFile()
    {
        Debug.Log("LoadItemFile");
        LoadManagerRuntime lm = new LoadManagerRuntime();
        string data = lm.LoadFile("items");
        Assert.IsNotEmpty(data);
    }

    [Test]
    //Test loading item file into ItemManager object
    public void LoadItems(){
        Debug.Log("LoadItems");
        bool no_error = true;
        GameManager.Game = new Game();
        ItemManager IM = new ItemManager();
        // No argument is given; the manager is expected to read its own data file.
        IM.LoadData(null);

        LoadManagerRuntime lm = IM;

        foreach ( string table in lm.tables ){
                //For each table in the JSON file …
                PropertyInfo PI = lm.GetType().GetProperty(lm.propertyname);
                object values = PI.GetValue(lm, null);

                //… Set the _SQL data into the game object
                PropertyInfo PIG = GameManager.Game.GetType().GetProperty("__" + lm.propertyname);
                PIG.SetValue(GameManager.Game, values, null);
            }

        for ( int i = 0; i < IM.items["items"].Count; i++ ){
                // The loop checks every row rather than stopping at the first bad one, so one run
                // logs every fault in the file.
                if ( !TestItem( IM.items["items"][i], i ) ){   
                    no_error = false;   
                }
        }

        Assert.IsTrue(no_error);
    }

    [Test]
    //Test item data in two tabs: the items of every tab can be looked up
    public void LoadItemsFromTwoTabs()
    {
        GameManager.Game = new Game();
        ItemManager IM = new ItemManager();
        IM.LoadData(null);
        List<Item> all = IM.items["items"];
        // Splits the items across two tabs, the first 5 and the rest; with 5 or fewer items the
        // second tab is empty.
        GameManager.Game.__items = new Dictionary<string, List<Item>> { { "items", all.Take(5).ToList() }, { "more", all.Skip(5).ToList() } };
        foreach (Item item in all)
        {
            // The lookup by id must find items in every tab and return the very same object.
            Assert.AreSame(item, GameManager.Game.Items[item.id]);
        }
        // The flat list keeps tab order: the first tab, then the second.
        CollectionAssert.AreEqual(all, GameManager.Game.items);
    }

    //Test the item that was just loaded into the ItemManager object
    //The item variable is the data from SQL
    public bool TestItem( Item item, int row ){
        Debug.Log("TestItem");
        bool no_error = true;
        if (item.id.Length == 0){
            // The expectation is set before logging, so Unity does not fail the test on the error
            // log itself; the test fails only through the final assert.
            LogAssert.Expect(LogType.Error, "Item on row: " + row + " has no id assigned");
            Debug.LogError("Item on row: " + row + " has no id assigned");
            no_error = false;
        }
        if(item.name == null){
            LogAssert.Expect(LogType.Error, "Item <b>" + item.id + ".name</b> returns null.");
            Debug.LogError("Item <b>" + item.id + ".name</b> returns null.");
            no_error = false;
        }
        // Only checked when name is non-null, so a null name is reported once, not twice.
        if(item.name != null && item.name.Length == 0){
            LogAssert.Expect(LogType.Error, "Item <b>" + item.id + "</b> has no name.");
            Debug.LogError("Item <b>" + item.id + "</b> has no name.");
            no_error = false;
        }
        if(item.buyprice == 0){
            LogAssert.Expect(LogType.Error, "Item <b>" + item.id + "</b> has no cost.");
            Debug.LogError("Item <b>" + item.id + "</b> has no cost.");
            no_error = false;
        }
        if(item.sellprice == 0){
            LogAssert.Expect(LogType.Error, "Item <b>" + item.id + "</b> has no sell price.");
            Debug.LogError("Item <b>" + item.id + "</b> has no sell price.");
            no_error = false;
        }
        // Skipped only when craftingstation equals the empty string; a null station still requires
        // a first level amount.
        if (item.firstlevelamount == 0 && item.craftingstation != String.Empty)
        {
            LogAssert.Expect(LogType.Error, "Item <b>" + item.id + "</b> has no first level amount set.");
            Debug.LogError("Item <b>" + item.id + "</b> has no first level amount set.");
            no_error = false;
        }

        return no_error;
    }

    [Test]
    //Test opening Furniture file and retrieving contents
    public void LoadFurnitureFile()
    {
        Debug.Log("LoadFurnitureFile");
        LoadManagerRuntime lm = new LoadManagerRuntime();
        string data = lm.LoadFile("furniture");

        Assert.IsNotEmpty(data);
    }

    [Test]
    //Test loading furniture file into FurnitureManager object
    public void LoadFurniture(){
        Debug.Log("LoadFurniture");
        bool no_error = true;
        FurnitureManager FM = new FurnitureManager();
        FM.LoadData(null);

        //For every "subcategory" in the furniture dictionary (eg tables, lighting)
        foreach(var subcat in FM.furniture){
            // The row index counts from 0 within each subcategory, not across the whole file.
            for (int i = 0; i < subcat.Value.Count; i++){
                if ( !TestFurniture( subcat.Value[i], i ) ){   
                    no_error = false;   
                }
            }
        }

        Assert.IsTrue(no_error);
    }

    //Test the furniture that was just loaded into the FurnitureManager object
    //The item variable is the data from SQL
    public bool TestFurniture( Furniture furniture, int row ){
        Debug.Log("TestFurniture");
        bool no_error = true;
        if (furniture.id.Length == 0){
            LogAssert.Expect(LogType.Error, "Furniture on row: " + row + " has no id assigned");
            Debug.LogError("Furniture on row: " + row + " has no id assigned");
            no_error = false;
        }
        if(furniture.buyprice == 0){
            LogAssert.Expect(LogType.Error, "Furniture <b>" + furniture.id + "</b> has no cost.");
            Debug.LogError("Furniture <b>" + furniture.id + "</b> has no cost.");
            no_error = false;
        }

        return no_error;
    }

    [Test]
    //Test opening Decoration file and retrieving contents
    public void LoadDecorationFile()
    {
        Debug.Log("LoadDecorationFile");
        LoadManagerRuntime lm = new LoadManagerRuntime();
        string data = lm.LoadFile("decoration");

        Assert.IsNotEmpty(data);
    }

    [Test]
    //Test loading Decoration file into FurnitureManager object
    public void LoadDecoration(){
        Debug.Log("LoadDecoration");
        bool no_error = true;
        GameManager.Game = new Game();
        FurnitureManager FM = new FurnitureManager();
        FM.LoadData(null);

        LoadManagerRuntime lm = FM;

        foreach ( string table in lm.tables ){
            //For each table in the JSON file …
            PropertyInfo PI = lm.GetType().GetProperty(lm.propertyname);
            object values = PI.GetValue(lm, null);

            //… Set the _SQL data into the game object
            PropertyInfo PIG = GameManager.Game.GetType().GetProperty("__" + lm.propertyname);
            PIG.SetValue(GameManager.Game, values, null);
        }

        //For every "subcategory" in the furniture dictionary (eg tables, lighting)
        foreach (KeyValuePair<string, List<Furniture>> subcat in FM.furniture){
            // Only the "decoration" subcategory must have appeal; other furniture may have zero.
            if (subcat.Key == "decoration"){
                for (int i = 0; i < subcat.Value.Count; i++){
                    if ( !TestDecoration( subcat.Value[i], i ) ){   
                        no_error = false;   
                    }
                }
            }
        }

        Assert.IsTrue(no_error);
    }

    //Test the furniture that was just loaded into the FurnitureManager object
    //The item variable is the data from SQL
    public bool TestDecoration( Furniture furniture, int row ){
        Debug.Log("TestDecoration");
        bool no_error = true;
        if(furniture.appeal == 0){
            LogAssert.Expect(LogType.Error, "Decoration <b>" + furniture.id + "</b> has no appeal.");
            Debug.LogError("Decoration <b>" + furniture.id + "</b> has no appeal.");
            no_error = false;
        }

        return no_error;
    }

    [Test]
    //Test opening Translation file and retrieving contents
    public void Load_English_Translation_File()
    {
        Debug.Log("Load_English_Translation_File");
        LoadManagerRuntime lm = new LoadManagerRuntime();
        string data = lm.LoadFile("english");

        Assert.IsNotEmpty(data);
    }

	[Test]
    //Test opening Translation file and retrieving contents
    public void Is_English_Translation_Complete()
    {
        Debug.Log("Is_English_Translation_Complete");
        bool no_error = true;
        Dictionary<string, string> translation_dict = new Dictionary<string, string>();
        string jsonString = IO.ReadFromFile("DataFiles/" + "english");
        translation_dict = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonString);
        foreach (string key in translation_dict.Keys)
        {
            // An empty key is exempt. Only values equal to the empty string are reported, so a
            // null value passes.
            if (key != String.Empty && translation_dict[key] == String.Empty)
            {
                LogAssert.Expect(LogType.Error, "In the English translation, the " + key + " translation is empty.");
                Debug.LogError("In the English translation, the " + key + " translation is empty.");
                no_error = false;
            }
        }
		Assert.IsTrue(no_error);
    }

    [Test]
    //Test opening level file and loading contents into game data object
    public void LoadLevels(){
        Debug.Log("LoadLevels");
        bool no_error = true;
        LevelManager LM = new LevelManager();
        LM.LoadData(null);

        foreach (JSONLevel level in LM.levels){
            // Level numbers start at 1, so 0 means the field was missing.
            if (level.level == 0){
                LogAssert.Expect(LogType.Error, "A row in the table does not have a level number.");
                Debug.LogError("A row in the table does not have a level number.");
                no_error = false;
            }
            // Level 1 may have zero appeal and zero required customers; every level needs daily
            // visitors.
            if (level.appeal == 0 && level.level != 1){
                LogAssert.Expect(LogType.Error, "The appeal is not set up correctly for level " + level.level);
                Debug.LogError("The appeal is not set up correctly for level " + level.level);
                no_error = false;
            }
            if (level.requiredcustomers == 0 && level.level != 1){
                LogAssert.Expect(LogType.Error, "The required customers are not set correctly for " + level.level);
                Debug.LogError("The required customers are not set correctly for " + level.level);
                no_error = false;
            }
            if (level.dailyvisitors == 0){
                LogAssert.Expect(LogType.Error, "The daily visitors are not set correctly for " + level.level);
                Debug.LogError("The daily visitors are not set correctly for " + level.level);
                no_error = false;
            }
        }

        Assert.IsTrue(no_error);
    }

    [Test]
    //Test levels to verify the required customers increase every level
    public void Test_RequiredCustomer_Increases()
    {
        Debug.Log("Test_RequiredCustomer_Increases");
        // Starting at -1 lets the first level require 0 customers. Levels must rise strictly, so a
        // repeated value fails as well. For example, 0, 5, 5 fails at the third level.
        int lastRequiredCustomer = -1;
        LevelManager LM = new LevelManager();
        LM.LoadData(null);

        //loop through the levels, make sure that each level's required customer is less than the next level's required customers
        foreach (JSONLevel level in LM.levels)
        {
            if (level.requiredcustomers > lastRequiredCustomer)
            {
                lastRequiredCustomer = level.requiredcustomers;
            }

            else
            {
                Assert.Fail("The required customers for level " + level.level 
                    + " (set to " + level.requiredcustomers + ") is LOWER than the required customers for the previous level!");
            }
        }
        // Assert.Pass ends the test at once as passed.
        Assert.Pass();
    }
    
        [Test]
    //Test levels to verify the required appeal increases every level
    public void Test_RequiredAppeal_Increases()
    {
        Debug.Log("Test_RequiredAppeal_Increases");
        // Same rule as for required customers: each appeal must be strictly above the previous
        // one.
        int lastRequiredAppeal = -1;
        LevelManager LM = new LevelManager();
        LM.LoadData(null);

        //loop through the levels, make sure that each level's required appeal is less than the next level's required appeal
        foreach (JSONLevel level in LM.levels)
        {
            if (level.appeal > lastRequiredAppeal)
            {
                lastRequiredAppeal = level.appeal;
            }

            else
            {
                Assert.Fail("The required appeal for level " + level.level 
                    + " (set to " + level.appeal + ") is LOWER than the required appeal for the previous level!");
            }
        }
        Assert.Pass();
    }

    [Test]
    //Test that the structures defined in each set actually contains all required parts
    public void TestStructureSet(){
        Debug.Log("TestStructureSet");

        //Load the structures data into the Game object
        GameManager.Game = new Game();
        StructureManager SM = new StructureManager();
        SM.LoadData(null);

        LoadManagerRuntime lm = SM;

        foreach ( string table in lm.tables ){
            //For each table in the JSON file …
            PropertyInfo PI = lm.GetType().GetProperty(lm.propertyname);
            object values = PI.GetValue(lm, null);

            //… Set the _SQL data into the game object
            PropertyInfo PIG = GameManager.Game.GetType().GetProperty("__" + lm.propertyname);
            // The Game gets the structure data through the same "__" property rule as the item and
            // furniture tests.
            PIG.SetValue(GameManager.Game, values, null);
        }

        //Create a dictionary: key is room set name and value is a list of structure IDs
        Dictionary<string, List<string>> structure_sets = new Dictionary<string, List<string>>();

        //The list of required structures
        string[] required_structures = new string[]{"wall0", "support0", "support1", "support2", "support3", "floor0"};

        //For every "subcategory" in the furniture dictionary (eg listed below as walls, supports, floor)
        //These subcategories are just the tabs that they're placed in in the furniture menu
        foreach (KeyValuePair<string, List<Furniture>> subcat in SM.furniture)
        { 
            foreach (Furniture furn in subcat.Value)
            {
                //Convert it into 'structure', since that's what it is ;)
                Structure structure = (Structure)furn;
                // Structures that belong to no set are left out of the completeness check.
                if (structure.set == ""){continue;}

                //If this structure's set doesn't already exist in the structure_sets dict, add it!
                if (!structure_sets.ContainsKey(structure.set))
                {
                    structure_sets[structure.set] = new List<string>();
                }
                //Now that it definitely exists, add this strucutre to its set
                structure_sets[structure.set].Add(structure.id);
            }
        };

        //Loop through each set and check if its stuff is okay!
        List<string> error_strings = new List<string>();
        foreach (KeyValuePair<string, List<string>> set in structure_sets){
            //For each required structure
            foreach (string structure in required_structures){
                bool found_structure = false;
                //Go through each structure in the set
                foreach (string structure_id in set.Value){
                    //Check to see if it contains the required structure
                    if (structure_id.Contains(structure)){
                        found_structure = true;
                        break;
                    }
                }
                //If we checked every ID in the set and didn't find the required structure, it's BAD
                if (!found_structure)
                {
                    // Collects every missing part of every set before failing, so one run reports
                    // them all.
                    error_strings.Add(set.Key + " does not have the required structure " + structure);
                }
            }
        }

        foreach (string err in error_strings){
            // Each error is expected before it is logged, so the test fails through the assert
            // below, which lists the errors, instead of on the first log.
            LogAssert.Expect(LogType.Error, err);
            Debug.LogError(err);
        }
        Assert.IsEmpty(error_strings);
    }
}
