/*
 * Drives the game through Play and Host as a player would, then checks objectives, events,
 * scenarios, the HUD, input prompts and debug keys by reading the Host.Screen() text and
 * GameManager state. Many tests use DevShop, which turns on Engine.developmentBuild before a new
 * shop so that F6 and P can advance days, and the TearDown turns the flag back off. Price effects
 * are measured with PriceWithout, which takes an event out of the active list for a moment and
 * reads the price without it. The PlayFixture attribute resets the engine and the device after
 * each test.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

// Objectives, events, scenarios, the HUD, input prompts, the development build
[PlayFixture]
public class ProgressionTests
{
    /// <summary>
    /// Runs after every test, so the development flag set by DevShop cannot carry into a later test
    /// such as Debug_Keys_Do_Nothing_In_A_Normal_Build.
    /// </summary>
    [TearDown]
    public void Restore()
    {
        Engine.developmentBuild = false;
    }

    static void DevShop(int right = 0)
    {
        // Set before the new shop is made, so the flag is in place for the whole run; right is
        // passed on as difficulty steps, and -3 gives the creative shop.
        Engine.developmentBuild = true;
        Play.NewShop(right);
    }

    static void Days(int count)
    {
        // In a development build each F6 press ends one day, so Days(7) from Day 1 reaches Day 8;
        // the 30 frames after the last press let the HUD catch up before the caller reads the
        // screen.
        for (int i = 0; i < count; i++) Host.Key("F6");
        Host.Frames(30);
    }

    /// <summary>
    /// Matches by id in the active list; the cast treats every entry of activeobjectives as an
    /// Objective.
    /// </summary>
    static bool Active(string id) => GameManager.Game.activeobjectives.Any(o => ((Objective)o).id == id);

    /// <summary>
    /// Removes the event, reads sellprice, then adds the event back, so the result is the price the
    /// item would have without that event; this works because sellprice reflects the events active
    /// at the moment it is read.
    /// </summary>
    static int PriceWithout(Item item, GameEvent e)
    {
        GameManager.Game.activeevents.Remove(e);
        int price = item.sellprice;
        GameManager.Game.activeevents.Add(e);
        return price;
    }

    // a day ends with enough gold: "Savings" completes, gives its items and starts the next one; the HUD follows
    [Test]
    public void Finished_Objective_Rewards_And_Starts_The_Next()
    {
        DevShop(-3); // creative: 5000 gold
        // Counts iron across all inventory lists before the day ends, so the reward check below is
        // relative to what the new shop already holds.
        int iron = GameManager.Shop.inventory.Values.Sum(l => l.Count(i => i.id == "iron"));
        Days(1);
        string screen = Host.Screen();
        StringAssert.Contains("header: Task completed", screen);
        StringAssert.Contains("label: Savings", screen);
        Assert.IsFalse(Active("cashonhand1"));
        Assert.IsTrue(Active("cashonhand2"));
        Assert.IsTrue(GameManager.GameUI.objectivesHUD.objectives.ContainsKey("cashonhand2"));
        Assert.IsFalse(GameManager.GameUI.objectivesHUD.objectives.ContainsKey("cashonhand1"));
        // The Savings reward adds exactly two iron to the count taken before the day ended.
        Assert.AreEqual(iron + 2, GameManager.Shop.inventory.Values.Sum(l => l.Count(i => i.id == "iron")));
    }

    // after 25 days spring ends and summer starts on the events HUD, raising resource prices
    [Test]
    public void Season_Change_Shows_And_Changes_A_Price()
    {
        DevShop();
        // 25 day ends from Day 1 reach Day 26, the first day shown as Summer.
        Days(25);
        StringAssert.Contains("date/label: Day 26, Summer", Host.Screen());
        var events = GameManager.GameUI.eventsHUD.events;
        Assert.IsTrue(events.ContainsKey("summer"));
        Assert.IsFalse(events.ContainsKey("spring"));
        GameEvent summer = GameManager.Game.activeevents.Single(e => e.id == "summer");
        Item wood = GameManager.Game.Items["wood"];
        // The summer price is compared with the same item's price without summer, so the check
        // holds whatever the base price of wood is.
        Assert.Greater(wood.sellprice, PriceWithout(wood, summer));
    }

    // the scenario setting "marketplace" starts its level objectives and summer at day 27; its item tags count each item once
    [Test]
    public void Marketplace_Scenario_Starts_Its_Objectives_And_Event()
    {
        Play.Start();
        // The scenario is stored in the options and the Game scene is then loaded directly,
        // without going through a new shop from the title screen.
        App.Options.SaveString("scenario", "marketplace");
        SceneManager.LoadScene("Game");
        Host.Frames(30);
        string screen = Host.Screen();
        StringAssert.Contains("label: Marketplace", screen);
        StringAssert.Contains("money/label: 1000", screen);
        StringAssert.Contains("date/label: Day 27, Summer", screen);
        // The second argument puts the missing id in the failure message.
        foreach (string id in new[] { "netvalue3", "sell4", "cashonhand3", "marketplace", "innovation" }) Assert.IsTrue(Active(id), id);
        Assert.IsFalse(Active("cashonhand1"));
        Assert.IsTrue(GameManager.GameUI.eventsHUD.events.ContainsKey("summer"));
        Assert.IsFalse(GameManager.Player.canEditShopLayout);
        GameManager.Shop.AddItem("linen");
        // A single linen must not meet the cloth cost of a tunic, which needs two.
        Assert.IsFalse(GameManager.Shop.HasResource(GameManager.Game.Items["tunic"].craftingcost), "one linen is not the two cloth of a tunic");
        // Every shop level from 1 to 5 must carry the amount modifiers 5 and 7; the level number
        // is added to the failure message.
        for (int level = 1; level <= 5; level++) CollectionAssert.AreEqual(new[] { 5, 7 }, GameManager.Game.ShopLevels[level].amountmodifier, "level " + level);
    }

    // a week ends: the rent is paid, shown as a transaction, a notification, the money and the date
    [Test]
    public void Weekly_Rent_Shows_On_The_HUD()
    {
        DevShop();
        Days(7);
        string screen = Host.Screen();
        // On the default difficulty the weekly rent of 100 shows as a red negative transaction.
        StringAssert.Contains("MoneyTransaction(Clone)/label: <color=red>-100</color>", screen);
        StringAssert.Contains("date/label: Day 8, Spring", screen);
        // Polls up to 60 times, 20 frames apart, because the rent notification may wait behind
        // others; if it never shows, the assert below fails.
        for (int i = 0; i < 60 && !Host.Screen().Contains("header: Rent paid"); i++) Host.Frames(20); // after any other notification
        screen = Host.Screen();
        StringAssert.Contains("header: Rent paid", screen);
        StringAssert.Contains("label: Week 1", screen);
        // Waits for the animated money label to settle, then compares it with the shop's actual
        // money.
        Host.Frames(120);
        StringAssert.Contains("money/label: " + GameManager.Shop.money, Host.Screen());
    }

    // the menu prompts show controller buttons after a controller was used, plain labels after the keyboard
    [Test]
    public void Prompts_Follow_The_Last_Device()
    {
        Play.Start();
        // Same first key presses as Play.NewShop, stopping on the panel that shows the accept
        // prompt.
        Host.Key("Return");
        Host.Key("DownArrow");
        Host.Key("Return");
        StringAssert.Contains("prompts/accept/label: Proceed", Host.Screen());
        // A gamepad press switches the prompt to a button sprite, and the keyboard press after it
        // switches the prompt back to plain text.
        Host.Pad("DPadDown");
        StringAssert.Contains("prompts/accept/label: <sprite=0> Proceed", Host.Screen());
        Host.Key("UpArrow");
        StringAssert.Contains("prompts/accept/label: Proceed", Host.Screen());
    }

    // on AZERTY Q is left and A the left bumper (Q on QWERTY): in the buy menu Q keeps the tab, A goes a tab left
    [Test]
    public void Azerty_Q_Is_Left_And_A_The_Left_Bumper()
    {
        Play.NewShop();
        Host.Key("Escape");
        // From the pause menu, the keyboard setting is switched to AZERTY and the panel is closed
        // again.
        Host.Click("gameSettings");
        Host.Click("keyboard");
        Host.Click("cancel");
        Host.Key("Escape");
        Host.Key("Tab");
        // Tab opens the radial menu, and button #3 opens the buy menu whose tabs are checked
        // below.
        Host.Click("RadialButton(Clone)#3");
        Host.Frames(5);
        // On AZERTY Q moves left, so the tab showing Counter stays; A then acts as the left bumper
        // and changes the tab.
        Host.Key("Q");
        StringAssert.Contains("MenuOptionEntry(Clone)/label: Counter", Host.Screen());
        Host.Key("A");
        StringAssert.Contains("MenuOptionEntry(Clone)/label: Trash Bin", Host.Screen());
    }

    // in a development build F6 ends the day, P a whole season
    [Test]
    public void Development_Build_Debug_Keys_Advance_Days()
    {
        DevShop();
        Host.Key("F6");
        StringAssert.Contains("date/label: Day 2, Spring", Host.Screen());
        // P advances a whole season, so from Day 2 it reaches Day 27, Summer.
        Host.Key("P");
        StringAssert.Contains("date/label: Day 27, Summer", Host.Screen());
    }

    // the debug radial (Tab, [DEBUG] Options) starts the fire event; its buy menu shows the wood price it raised
    [Test]
    public void Debug_Radial_Starts_An_Event_Seen_In_The_Prices()
    {
        DevShop();
        Host.Key("Tab");
        Host.Click("RadialButton(Clone)#5"); // [DEBUG] Options
        Host.Click("RadialButton(Clone)#13"); // Trigger Event
        Host.Click("RadialButton(Clone)#7"); // fire: wood +20
        Assert.IsTrue(GameManager.GameUI.eventsHUD.events.ContainsKey("fire"));
        Host.Key("Tab");
        Host.Click("RadialButton(Clone)#5");
        Host.Click("RadialButton(Clone)#12"); // Buy Items Menu
        // The change label is a percentage of the base price: +20 on 5 is 20 / 5 = 400%.
        StringAssert.Contains("changeLabel: <color=#ff0000>+400%</color>", Host.Screen()); // wood 5 -> 25
    }

    // rules

    [Test]
    public void F4_Hides_And_Shows_The_HUD_In_A_Normal_Build()
    {
        Play.NewShop();
        Host.Key("F4");
        // With the HUD hidden, the screen dump holds only the selection line.
        Assert.AreEqual("selected: none", Host.Screen().Trim());
        Host.Key("F4");
        StringAssert.Contains("date/label: Day 1, Spring", Host.Screen());
    }

    [Test]
    public void Random_Events_Start_With_The_Days_And_Change_Prices()
    {
        DevShop();
        GameEvent random = null;
        // Ends up to 60 days until a random event that modifies a category is active; a run of 60
        // days without one fails the assert below.
        for (int day = 0; day < 60 && random == null; day++)
        {
            Host.Key("F6");
            random = GameManager.Game.activeevents.FirstOrDefault(e => e.IsRandom && e.state == GameEvent.State.Active && e.categorymodifier.Count > 0);
        }
        Assert.IsNotNull(random);
        Assert.IsTrue(GameManager.GameUI.eventsHUD.events.ContainsKey(random.id));
        // Uses the first modified category and the first item in it; First throws if no item
        // belongs to that category.
        string category = random.categorymodifier.Keys.First();
        Item item = GameManager.Game.Items.Values.First(i => i.category == category);
        // Only checks that the price differs, not which way it moved.
        Assert.AreNotEqual(PriceWithout(item, random), item.sellprice);
    }

    [Test]
    public void Debug_Keys_Do_Nothing_In_A_Normal_Build()
    {
        Play.NewShop();
        Host.Key("F6");
        Host.Key("P");
        // F6 and P are ignored in a normal build, so the shop stays on day 1.
        Assert.AreEqual(1, GameManager.Game.day);
    }

    [Test]
    public void Objectives_Count_Only_Their_Own_Trigger()
    {
        Play.NewShop();
        // One watering and two crafts leave craft1 active, because the watering does not count
        // toward the crafting objective; the third craft completes it.
        ObjectiveManager.HandleTrigger("watering");
        ObjectiveManager.HandleTrigger("craft");
        ObjectiveManager.HandleTrigger("craft");
        Assert.IsTrue(Active("craft1"));
        Assert.IsTrue(Active("water1"));
        ObjectiveManager.HandleTrigger("craft");
        Assert.IsFalse(Active("craft1"));
        Assert.IsTrue(Active("craft2"));
        // The finished objective keeps its entry in the objectives table with completed set, while
        // craft2 takes its place in the active list.
        Assert.IsTrue(((Objective)GameManager.Game.objectives["craft1"]).completed);
    }

    [Test]
    public void Skip_Tutorial_Completes_The_Tutorial_Chain()
    {
        Play.NewShop();
        Assert.IsTrue(Active("tutorialcontrols"));
        int money = GameManager.Shop.money;
        Host.Key("Escape");
        Host.Frames(5);
        Host.Click("skipTutorial");
        Assert.IsFalse(GameManager.Game.activeobjectives.Any(o => ((Objective)o).id.Contains("tutorial")));
        Assert.IsTrue(((Objective)GameManager.Game.objectives["tutorialopenshop"]).completed);
        // Money is compared with the amount read just before the skip.
        Assert.AreEqual(money + 50, GameManager.Shop.money);
    }

    [Test]
    public void Difficulty_Sets_Rent_And_Gold()
    {
        // Each NewShop call starts over on a fresh data folder: one step left gives rent 80 and
        // one step right gives 130.
        Play.NewShop(-1);
        StringAssert.Contains("Pay your rent of 80 gold", Host.Screen());
        Play.NewShop(1);
        StringAssert.Contains("Pay your rent of 130 gold", Host.Screen());
        Play.NewShop(-3);
        // Creative (three steps left) has no payment objective and starts with 5000 gold.
        Assert.IsFalse(GameManager.Game.objectives.ContainsKey("payment"));
        Assert.AreEqual(5000, GameManager.Shop.money);
        Assert.IsTrue(GameManager.Game.furniture.All(f => f.unlocked && (f.IsDisplay || f.buyprice == 0)), "creative: all unlocked, free but displays");
    }

    [Test]
    public void Event_Goes_Through_Leadup_Active_And_Falloff()
    {
        Play.NewShop();
        GameEvent war = GameManager.Game.events.Single(e => e.id == "war"); // leadup 2, duration 10, falloff 2, iron +171
        Item iron = GameManager.Game.Items["iron"];
        int before = iron.sellprice;
        war.Start();
        Assert.AreEqual(GameEvent.State.Leadup, war.state);
        Assert.IsTrue(GameManager.GameUI.eventsHUD.events.ContainsKey("war"));
        // Start puts the event in Leadup, and three day ends take it past its 2 leadup days into
        // Active.
        for (int i = 0; i < 3; i++) war.ProcessDayEnd();
        Assert.AreEqual(GameEvent.State.Active, war.state);
        Assert.AreEqual(before + 171 + 15, iron.sellprice); // item +171, category resource +15
        // Nine more day ends keep it Active; the next one, the 13th overall, starts the falloff.
        for (int i = 0; i < 9; i++) war.ProcessDayEnd();
        Assert.AreEqual(GameEvent.State.Active, war.state, "active for its 10 days, not counting the leadup");
        war.ProcessDayEnd();
        Assert.AreEqual(GameEvent.State.Falloff, war.state);
        Assert.Greater(iron.sellprice, before, "the falloff eases the price back");
        // The 14th and 15th day ends keep it in the list, and the 16th removes it and restores the
        // price it had before Start.
        for (int i = 0; i < 2; i++) war.ProcessDayEnd();
        Assert.IsTrue(GameManager.Game.activeevents.Contains(war), "falloff lasts its days");
        war.ProcessDayEnd();
        Assert.IsFalse(GameManager.Game.activeevents.Contains(war));
        Assert.IsFalse(GameManager.GameUI.eventsHUD.events.ContainsKey("war"));
        Assert.AreEqual(before, iron.sellprice);
    }

    [Test]
    public void Annual_Event_Starts_Its_Leadup_Days_Before_Its_Day()
    {
        DevShop();
        // Day 10 less 2 leadup days is Day 8: six day ends reach Day 7 with the event not started,
        // and the seventh reaches Day 8 and starts its leadup.
        GameEvent fair = new GameEvent(new JSONEvent { id = "fair", type = "annual", season = 0, day = 10, leadup = 2, duration = 3 });
        GameManager.Game.events.Add(fair);
        Days(6);
        Assert.IsFalse(GameManager.Game.activeevents.Contains(fair));
        Days(1);
        StringAssert.Contains("date/label: Day 8, Spring", Host.Screen());
        Assert.IsTrue(GameManager.Game.activeevents.Contains(fair));
        Assert.AreEqual(GameEvent.State.Leadup, fair.state);
    }
}
