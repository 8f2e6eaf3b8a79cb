/*
 * Play-mode tests that drive a new shop with simulated pad presses, key presses, clicks and
 * frames, then check the shop's inventory, item experience, minigame state and on-screen text.
 * NewShopWith buys and places a piece through the Buy menu, and Count reads stock. Several tests
 * call AnvilGameLogic, Farming or GetCraftableQuality directly instead of playing. The assertions
 * assume a new shop starts with 4 wood and 2 iron.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;

// Crafting, farming and trashing, and the rules they rest on
[PlayFixture]
public class CraftingFarmingTests
{
    // a new shop buys the piece (Buy menu: tab, entry), places it where it appears in front of the player and walks up to it
    static T NewShopWith<T>(int tab, int entry) where T : ShopObject
    {
        Play.NewShop();
        // Action4 opens the radial, and its third button opens the Buy menu.
        Host.Pad("Action4");
        Host.Click("RadialButton(Clone)#3");
        // Tabs count from 1 here, so tab 1 needs no bumper press.
        for (int i = 1; i < tab; i++) Host.Pad("RightBumper");
        Host.Click("MenuOptionEntry(Clone)#" + entry);
        Host.Frames(30);
        // The bought piece is carried, so this press sets it down.
        Host.Pad("Action1");
        Host.Pad("LeftStickDown", 20);
        return Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// TryGetValue gives 0 for an id the shop has never held, instead of throwing.
    /// </summary>
    static int Count(string id) => GameManager.Shop.inventory.TryGetValue(id, out var items) ? items.Count : 0;

    [Test]
    public void Crafts_A_Hammer_At_The_Forge_And_Hammers_It_On_The_Anvil()
    {
        NewShopWith<CraftingStation>(3, 1);
        Host.Pad("Action1");
        Host.Frames(2);
        Assert.AreEqual("<color=#8C8C8C>Hammer</color>", GameManager.GameUI.uiList.OfType<RadialMenu>().Single().label.text);
        Host.Pad("Action1");
        Host.Frames(60);
        Assert.AreEqual(0, Count("hammer"), "the forge hands the hammer to the anvil minigame");
        AnvilGame anvil = GameManager.GameUI.anvilGame;
        // Counts Perfect hits as +1 and Poor hits as -1, to predict the final quality.
        int lucky = Host.Screen().Contains("Item upgraded") ? 1 : 0, net = 0; // the 4% lucky craft raises it first
        for (int hit = 1; hit <= 3; hit++)
        {
            Host.Pad("Action1");
            StringAssert.EndsWith(hit + "/3", anvil.label.text);
            net += anvil.label.text.StartsWith("Perfect") ? 1 : anvil.label.text.StartsWith("Poor") ? -1 : 0;
            Host.Frames(7);
        }
        // Only one step up or down is possible however the hits go. For example, Perfect, Perfect,
        // Poor gives net 1, so the hammer ends at Poor + lucky + 1.
        Assert.AreEqual(Shopkeeper.Quality.Poor + lucky + Mathf.Clamp(net, -1, 1), GameManager.Shop.inventory["hammer"].Single().quality);
        // The hammer cost one wood and one iron.
        Assert.AreEqual(3, Count("wood"));
        Assert.AreEqual(1, Count("iron"));
        Assert.AreEqual(1, GameManager.Game.Items["hammer"].experience);
        Assert.AreEqual(1, GameManager.GameUI.uiList.Count, "the crafting radial stays open");
    }

    [Test]
    public void Plants_Waters_And_Harvests_Grain()
    {
        // The finally block clears this flag so F6 does not carry into later tests.
        Engine.developmentBuild = true; // F6: next day
        try
        {
            FarmingStation planter = NewShopWith<FarmingStation>(3, 2);
            Host.Pad("Action1");
            Host.Pad("Action1");
            Host.Frames(70);
            // Planting used one of the two starting seeds.
            Assert.AreEqual(1, Count("grainSeeds"));
            for (int day = 0; day < 2; day++)
            {
                Host.Key("F6");
                // Each new day lowers the water to 1, and watering raises it back to 2.
                Assert.AreEqual(1, planter.GetWaterLevel());
                Host.Pad("Action1");
                Host.Frames(70);
                Assert.AreEqual(2, planter.GetWaterLevel());
            }
            Host.Key("F6");
            Assert.AreEqual(Farming.State.Final, planter.farmingslots[0].farming.state);
            Host.Pad("Action1");
            Host.Frames(100);
            // Harvested out of season on day 1, so it yields the base 2 grain.
            Assert.AreEqual(2, Count("grain"));
            Assert.IsNull(planter.farmingslots[0].farming);
        }
        finally
        {
            Engine.developmentBuild = false;
        }
    }

    [Test]
    public void Trashes_An_Iron()
    {
        NewShopWith<TrashBin>(6, 1);
        Host.Pad("Action1");
        Host.Click("RadialButton(Clone)#2");
        Host.Frames(2);
        Assert.AreEqual(1, Count("iron"));
        Assert.AreEqual(4, Count("wood"));
    }

    [Test]
    public void Crafting_Is_Refused_Without_Resources_Or_Capacity()
    {
        NewShopWith<CraftingStation>(3, 1);
        Host.Pad("Action1");
        // Both irons are removed so the craft lacks resources.
        GameManager.Shop.RemoveItem("iron");
        GameManager.Shop.RemoveItem("iron");
        Host.Click("RadialButton(Clone)");
        Host.Frames(60);
        StringAssert.Contains("You do not have the resources to craft this.", Host.Screen());
        GameManager.Shop.AddItem("iron");
        while (GameManager.Shop.inventory.Values.Sum(items => items.Count) <= GameManager.Shop.capacity) GameManager.Shop.AddItem("bread");
        Host.Click("RadialButton(Clone)");
        Host.Frames(60);
        StringAssert.Contains("You do not have enough storage capacity.", Host.Screen());
        // Neither refusal consumes anything, so the wood stays at its starting 4.
        Assert.AreEqual(0, Count("hammer"));
        Assert.AreEqual(4, Count("wood"));
    }

    [Test]
    public void Crafted_Quality_Rises_At_Squared_Experience_Thresholds()
    {
        Play.NewShop();
        Item hammer = GameManager.Game.Items["hammer"]; // first level after 2 crafts
        // The thresholds fit 2·n² crafts per level (2, 8, 18, 32, 50, 72). Level 6 is reached at
        // 72, and 500 still gives 6.
        int[] experience = { 0, 1, 2, 7, 8, 18, 72, 500 };
        int[] quality = { 0, 0, 1, 1, 2, 3, 6, 6 };
        for (int i = 0; i < experience.Length; i++)
        {
            hammer.experience = experience[i];
            Assert.AreEqual((Shopkeeper.Quality)quality[i], GameManager.Shop.GetCraftableQuality(hammer), "experience " + experience[i]);
        }
    }

    [Test]
    public void Anvil_Closed_Before_The_Last_Hit_Stocks_The_Item_As_It_Is()
    {
        NewShopWith<CraftingStation>(3, 1);
        Host.Pad("Action1");
        Host.Pad("Action1");
        Host.Frames(60);
        // Closing before any hit still stocks the forged hammer.
        Host.Click("closeAllButton");
        Host.Frames(10);
        Assert.AreEqual(1, Count("hammer"));
    }

    [Test]
    public void Anvil_Grades_Hits_And_Moves_The_Quality_One_Step_At_Most()
    {
        Play.NewShop();
        var bounds = new Vector2(-0.5f, 0.5f);
        var mixed = new AnvilGameLogic(1f, 3, bounds, new Item("hammer", Shopkeeper.Quality.Normal));
        mixed.Start();
        // Hits at 0.1, 0.5 and 0.9 grade Poor, Good and Perfect. The net of 0 stocks the first
        // hammer as Normal.
        float[] hits = { 0.1f, 0.5f, 0.9f };
        var grades = new[] { AnvilGameLogic.Result.Poor, AnvilGameLogic.Result.Good, AnvilGameLogic.Result.Perfect };
        for (int i = 0; i < hits.Length; i++)
        {
            mixed.value = hits[i];
            mixed.Action();
            Assert.AreEqual(grades[i], mixed.hitResult);
        }
        Assert.AreEqual(MinigameBase.State.Done, mixed.state);
        var perfect = new AnvilGameLogic(1f, 3, bounds, new Item("hammer", Shopkeeper.Quality.Normal));
        perfect.Start();
        // Three Perfect hits raise Normal only to Decent, so the inventory ends with one Normal
        // and one Decent hammer.
        for (int i = 0; i < 3; i++)
        {
            perfect.value = 0.95f;
            perfect.Action();
        }
        CollectionAssert.AreEqual(new[] { Shopkeeper.Quality.Normal, Shopkeeper.Quality.Decent }, GameManager.Shop.inventory["hammer"].Select(h => h.quality));
    }

    [Test]
    public void A_Dry_Planter_Withers_Its_Plant_On_The_Third_Day_A_Ripe_Crop_Days_Later()
    {
        FarmingStation planter = NewShopWith<FarmingStation>(3, 2);
        FarmingSlot slot = planter.farmingslots[0];
        slot.farming = new Farming("grainSeeds", slot.transform);
        // A planter that is never watered keeps the plant Mid for two days, then withers it on the
        // third.
        var states = new[] { Farming.State.Mid, Farming.State.Mid, Farming.State.Withered };
        foreach (Farming.State state in states)
        {
            planter.ProcessDay();
            Assert.AreEqual(state, slot.farming.state);
        }
        Host.Frames(2);
        StringAssert.Contains("A plant withered", Host.Screen());
        var ripe = new Farming("grainSeeds", slot.transform);
        for (int day = 1; day <= 6; day++)
        {
            // The crop is watered (1) on days 1 to 3 and dry (-1) after. It is Mid on days 1 and
            // 2, Final on days 3 to 5, and Withered on day 6.
            ripe.ProcessDay(day <= 3 ? 1 : -1);
            Assert.AreEqual(day < 3 ? Farming.State.Mid : day < 6 ? Farming.State.Final : Farming.State.Withered, ripe.state, "day " + day);
        }
    }

    [Test]
    public void Harvest_Gives_One_More_In_Season()
    {
        Play.NewShop();
        var slot = new GameObject("slot").transform;
        foreach (int day in new[] { 1, 26 })
        { // grain's season is summer (days 26-50)
            GameManager.Game.day = day;
            int before = Count("grain");
            var grain = new Farming("grainSeeds", slot);
            // Three watered days ripen the crop before the harvest.
            for (int d = 0; d < 3; d++) grain.ProcessDay(1);
            grain.Harvest();
            // Day 1 yields 2 grain, and day 26, in season, yields 3.
            Assert.AreEqual(day == 1 ? 2 : 3, Count("grain") - before);
        }
    }

    [Test]
    public void Trash_Takes_The_Chosen_Quality_And_Breaks_The_No_Waste_Streak()
    {
        NewShopWith<TrashBin>(6, 1);
        GameManager.Shop.AddItem(new Item("hammer", Shopkeeper.Quality.Terrible)); // an anvil game missed on a Poor hammer
        GameManager.Shop.AddItem(new Item("hammer", Shopkeeper.Quality.Decent));
        ObjectiveManager.StartObjective("streak1");
        // Two day starts build the streak before the trash breaks it on the third.
        ObjectiveManager.HandleTrigger("daystart");
        ObjectiveManager.HandleTrigger("daystart");
        Host.Pad("Action1");
        Host.Click("RadialButton(Clone)#7"); // wood, iron, bread, apple, seeds, then hammer by quality (Terrible = -1 last)
        ObjectiveManager.HandleTrigger("daystart");
        // Only the Terrible hammer was trashed, leaving the Decent one.
        Assert.AreEqual(Shopkeeper.Quality.Decent, GameManager.Shop.inventory["hammer"].Single().quality);
        Assert.IsFalse(((Objective)GameManager.Game.objectives["streak1"]).completed);
    }
}
