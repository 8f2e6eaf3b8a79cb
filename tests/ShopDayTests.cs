/*
 * Plays whole shop days: setting up a counter and a display, buying goods at the counter, opening
 * through the entrance, and letting customers and the day clock run frame by frame.
 * NewShopWithStock and OpenShop build and open the shop, and RunUntil steps frames until a
 * condition holds or a frame limit runs out. Entry finds a counter menu row by its label. Several
 * tests shorten the day or set timeleft directly so that the day end arrives within the wait.
 */
using System.IO;
using System.Linq;
using NUnit.Framework;
using UnityEngine;

// The counter (goods straight into the stock while closed, an order the smith delivers while open) and opening the shop (customers, day end)
[PlayFixture]
public class ShopDayTests
{
    // a new shop with a counter at the back and a table holding one bread, as a player sets it up
    static Display NewShopWithStock()
    {
        Play.NewShop();
        Play.Place<Counter>("counter", new Vector3(5.5f, 0, 2.5f));
        Display table = Play.Place<Display>("table", new Vector3(6.5f, 0, 1.2f));
        // Invoke runs what AddItem returns, which puts the first bread of the stock into slot 0 of
        // the table.
        table.AddItem(0, GameManager.Shop.inventory["bread"][0]).Invoke();
        Host.Frames(2);
        return table;
    }

    static void OpenShop()
    {
        // Interacting with the entrance opens the shop only when a display and a counter exist, as
        // the entrance test checks.
        GameManager.Shop.entrance.interactable.Interact();
        Host.Frames(1);
    }

    static bool RunUntil(System.Func<bool> done, int frames)
    {
        // The loop stops early once done holds. done is checked once more afterwards so the result
        // also covers the last frame; with frames set to 1500, the wait is at most 1500 frames.
        for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
        return done();
    }

    static int Entry(string label)
    {
        var entries = Object.FindObjectsOfType<MenuOptionEntry>().ToList();
        // The result is 1-based to match the #n suffix used with Host.Click. A missing label gives
        // FindIndex −1, so the result is 0.
        return entries.FindIndex(e => e.label.text == label) + 1;
    }

    [Test]
    public void The_Counter_Sells_Into_The_Stock_While_Closed_And_The_Smith_Brings_An_Order_While_Open()
    {
        Play.NewShop();
        Counter counter = Play.Place<Counter>("counter", new Vector3(5.5f, 0, 2.5f));
        Play.Place<Display>("table", new Vector3(6.5f, 0, 1.2f));
        // Bread count, money and order price are read before buying, so each later check is a
        // difference from these values.
        int bread = GameManager.Shop.inventory["bread"].Count, money = GameManager.Shop.money, price = GameManager.Game.Items["bread"].orderprice;

        // While the shop is closed, the counter menu buys straight into the stock: money falls by
        // one order price and one bread appears at once.
        counter.interactable.Interact();
        Host.Frames(5);
        StringAssert.Contains(Translator.Translate("buyItems"), Host.Screen());
        Host.Click("addButton#" + Entry("Bread"));
        Host.Click("accept");
        Host.Frames(5);
        Assert.AreEqual(money - price, GameManager.Shop.money);
        Assert.AreEqual(bread + 1, GameManager.Shop.inventory["bread"].Count, "in the stock at once");

        OpenShop();
        counter.interactable.Interact();
        Host.Frames(5);
        // Once the shop is open, the same menu places an order instead. DPadDown is pressed
        // Entry−1 times to move down to the bread row.
        for (int i = 1; i < Entry("Bread"); i++) Host.Pad("DPadDown");
        StringAssert.EndsWith("MenuOptionEntry(Clone)", Host.Screen().Trim(), "down: the next row, not the add button");
        // Two DPadRight raise the amount to 2, so the cost reads 2 × price.
        Host.Pad("DPadRight");
        Host.Pad("DPadRight");
        StringAssert.Contains("Cost: " + 2 * price, Host.Screen());
        Host.Click("accept");
        Host.Frames(1);
        // Money is paid at accept, 3 × price in total with the first bread, but the stock stays
        // unchanged until the smith delivers.
        Assert.AreEqual(money - 3 * price, GameManager.Shop.money);
        Assert.AreEqual(bread + 1, GameManager.Shop.inventory["bread"].Count, "an order is delivered");
        Assert.IsNotNull(Counter.agent, "the smith comes at once");
        Assert.IsTrue(Counter.agent.transform.Cast<Transform>().Any(t => t.name.StartsWith("DeliveryPouch") && t.gameObject.activeSelf), "with his pouch");
        Assert.IsTrue(RunUntil(() => Counter.agent == null, 1500), "the smith delivers and leaves");
        // After the smith leaves, the stock holds the first bread plus the two ordered, which is
        // bread + 3.
        Assert.AreEqual(bread + 3, GameManager.Shop.inventory["bread"].Count);
    }

    [Test]
    public void Open_The_Shop_Customers_Pay_And_The_Day_Ends()
    {
        NewShopWithStock();
        // A short basetimeperday makes the day end within the 3000-frame wait below.
        GameManager.Game.basetimeperday = 25;
        int money = GameManager.Shop.money, price = GameManager.Game.Items["bread"].sellprice, day = GameManager.Game.day;

        OpenShop();
        Assert.IsTrue(GameManager.Shop.IsOpen);
        Assert.IsTrue(RunUntil(() => GameManager.Shop.customershelped > 0, 1500), "a customer paid");
        // The only stocked item is one bread, so the single sale raises money by exactly its sell
        // price.
        Assert.AreEqual(money + price, GameManager.Shop.money);
        Assert.IsTrue(RunUntil(() => GameManager.Shop.IsClosed, 3000), "the day ends");
        Assert.AreEqual(1, GameManager.Shop.customershelped);
        Assert.AreEqual(day + 1, GameManager.Game.day);
        string screen = Host.Screen();
        StringAssert.Contains("Day " + (day + 1) + " ended", screen);
        StringAssert.Contains("Shop value: +", screen);
        // The day end autosaves, so the Saves folder under Engine.dataPath holds at least one
        // file.
        Assert.IsTrue(Directory.GetFiles(Path.Combine(Engine.dataPath, "Saves")).Length > 0, "autosaved");
    }

    [Test]
    public void The_Sun_Keeps_Its_Heading_Past_Midday()
    {
        NewShopWithStock();
        OpenShop();
        // With 40% of the day left, more than half has passed. The sun's right vector must stay at
        // x = 1 over the next three frames.
        GameManager.Game.timeleft = GameManager.Game.timeperday * 0.4f;
        for (int i = 0; i < 3; i++)
        {
            Host.Frames(1);
            Assert.AreEqual(1f, GameManager.Lighting.sun.right.x, 0.001f, "frame " + i);
        }
    }

    [Test]
    public void The_Entrance_Opens_Only_With_A_Display_And_A_Counter()
    {
        Play.NewShop();
        OpenShop();
        Assert.IsTrue(GameManager.Shop.IsClosed, "no display, no counter");
        Play.Place<Display>("table", new Vector3(6.5f, 0, 1.2f));
        OpenShop();
        Assert.IsTrue(GameManager.Shop.IsClosed, "no counter");
        Play.Place<Counter>("counter", new Vector3(5.5f, 0, 2.5f));
        OpenShop();
        Assert.IsTrue(GameManager.Shop.IsOpen);
        Assert.IsFalse(GameManager.Shop.entrance.interactable.enabled, "the door is busy while open");
    }

    [Test]
    public void Buying_At_The_Counter_Needs_Money_And_Room_In_Stock()
    {
        Play.NewShop();
        Counter counter = Play.Place<Counter>("counter", new Vector3(5.5f, 0, 2.5f));
        // With 0 money, every add button is disabled.
        GameManager.Shop.money = 0;
        counter.interactable.Interact();
        Host.Frames(5);
        Assert.IsTrue(Object.FindObjectsOfType<MenuOptionEntry>().All(e => !e.addButton.interactable), "no money");
        Host.Click("cancel");
        Host.Frames(5);

        GameManager.Shop.money = 500;
        // With 500 money but capacity set equal to the current stock count, the add buttons are
        // disabled again because nothing more fits.
        GameManager.Shop.capacity = GameManager.Shop.InventoryCount;
        counter.interactable.Interact();
        Host.Frames(5);
        Assert.IsTrue(Object.FindObjectsOfType<MenuOptionEntry>().All(e => !e.addButton.interactable), "no room");
    }

    [Test]
    public void Customers_Take_Only_Affordable_Unreserved_Items()
    {
        Display table = NewShopWithStock();
        Item bread = table.items[0].item;
        // enter builds a customer by hand: a Villager_Male agent at the spawn point, a HUD, a food
        // list and the given budget. It is added to AgentManager.customers so that RunUntil can
        // wait for that list to empty.
        System.Func<int, Customer> enter = budget =>
        {
            Customer c = new Customer();
            c.SetMonoAgent(Object.Instantiate(Resources.Load<MonoAgent>("Prefabs/NPC/Villager_Male"), GameManager.AgentManager.spawnpoint, Quaternion.identity));
            c.identity = new Identity { firstName = "Tom" };
            c.hud = GameManager.GameUI.customerUI.AssignUI(c);
            c.Enter(ProjectUtility.StringToList("food"), null, budget, 1);
            GameManager.AgentManager.customers.Add(c);
            return c;
        };
        // With a budget one below the sell price, the customer leaves and the bread stays on the
        // table.
        enter(bread.sellprice - 1);
        Assert.IsTrue(RunUntil(() => GameManager.AgentManager.customers.Count == 0, 1500));
        Assert.AreEqual(bread, table.items[0].item, "too dear");

        // While any other agent has it reserved, the bread is skipped even with a budget of 100.
        bread.reserved = new Agent();
        enter(100);
        Assert.IsTrue(RunUntil(() => GameManager.AgentManager.customers.Count == 0, 1500));
        Assert.AreEqual(bread, table.items[0].item, "reserved by another");

        bread.reserved = null;
        Customer buyer = enter(100);
        // The buyer first reserves the bread it walks to, then takes it off slot 0.
        Assert.IsTrue(RunUntil(() => bread.reserved == buyer, 300), "reserves what it walks to");
        Assert.IsTrue(RunUntil(() => table.items[0] == null, 600), "takes it");
    }

    [Test]
    public void Closing_Sends_Customers_Home_And_Closes_When_The_Last_Leaves()
    {
        NewShopWithStock();
        GameManager.Game.basetimeperday = 25; // every customer arrives within the wait below
        OpenShop();
        Assert.IsTrue(RunUntil(() => GameManager.AgentManager.customers.Count > 0, 1500));
        // Setting timeleft to 0 while customers are inside puts the shop into its closing state
        // with the entrance usable again. The shop closes only once the customers list is empty.
        GameManager.Game.timeleft = 0;
        Host.Frames(1);
        Assert.IsTrue(GameManager.Shop.IsClosing, "customers still inside");
        Assert.IsTrue(GameManager.Shop.entrance.interactable.enabled);
        Assert.IsTrue(RunUntil(() => GameManager.Shop.IsClosed, 1500), "closed once the last one left");
        Assert.AreEqual(0, GameManager.AgentManager.customers.Count);
        Assert.AreEqual(0, Object.FindObjectsOfType<MonoAgent>().Length, "all gone home");
    }
}
