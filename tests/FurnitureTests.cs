using System.Linq;
using System.Reflection;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.UI;

// Walking, buying, unlocking, stocking and storing furniture and the options radial, played in a new shop (room x 3..7, z 0..3; the player at (5.5, 0, 2); stick down = toward the entrance)
[PlayFixture]
public class FurnitureTests
{
    /// <summary>
    /// Read from GameManager on every use, so each test sees whatever shop and player it holds at
    /// that moment.
    /// </summary>
    static Player player => GameManager.Player;
    static Shop shop => GameManager.Shop;

    // Tab, then a button of the options radial: 1 shop builder, 2 overview, 3 buy, 4 unlock
    static void Radial(int button) { Host.Key("Tab"); Host.Frames(5); Host.Click("RadialButton(Clone)#" + button); Host.Frames(5); }

    // Buy menu tab (0 counter, 1 display, 2 work, 3 storage, ...), its first entry: the piece is carried
    static ShopObject Buy(int tab)
    {
        Radial(3);
        // Each E steps one tab to the right, so tab 1 takes one press.
        for (int i = 0; i < tab; i++) Host.Key("E");
        Host.Key("Return");
        Host.Frames(5);
        // Buying does not charge yet; the piece only costs money once it is placed.
        return player.objectToPlace;
    }

    // moves the carried piece with the stick and presses A (with `press` e.g. "LeftBumper+Action1")
    static void Place(string stick = "LeftStickDown", int frames = 20, string press = "Action1")
    {
        // By default the stick moves the piece 20 frames toward the entrance, so it is not set
        // down on the player.
        Host.Pad(stick, frames);
        Host.Pad(press);
        Host.Frames(30);
    }

    static void Walk(string stick, int frames) { Host.Pad(stick, frames); Host.Frames(5); }

    [Test]
    public void Walk_Aware_Highlight_SelectionLabel()
    {
        Play.NewShop();
        Vector3 start = player.transform.position;
        // A walks along -x; stick down walks along -z, toward the entrance.
        Host.Key("A", 30);
        Assert.Less(player.transform.position.x, start.x - 0.2f, "keys walk");
        Walk("LeftStickDown", 40);
        Assert.Less(player.transform.position.z, start.z - 0.5f, "the stick walks");
        Interactable entrance = shop.entrance.interactable;
        Assert.AreEqual(entrance, player.awareness.preferred, "aware of the entrance");
        Assert.IsTrue(entrance.selectedState, "highlighted");
        StringAssert.Contains("Open shop", Host.Screen(), "selection label");
    }

    // D-pad left held, the pointer moved over nothing (mouse mode: no closest), then let go: the last in range, no exception
    [Test]
    public void DPad_Left_Let_Go_In_Mouse_Mode_Selects_The_Last()
    {
        Play.NewShop();
        // Both pieces sit within reach of the player at (5.5, 0, 2), so two are in range.
        Play.Place<Counter>("counter", new Vector3(5.5f, 0, 2.8f));
        Play.Place<Display>("table", new Vector3(6.3f, 0, 2f));
        Host.Frames(5);
        Assert.AreEqual(2, player.awareness.inRange.Count);
        CollectionAssert.IsEmpty(Play.Errors(() =>
        {
            Device.controls.Add("DPadLeft");
            Host.Frames(2);
            // Lower left corner of the screen: the pointer is over no piece.
            Host.Point(20, 20);
            Device.controls.Remove("DPadLeft");
            Host.Frames(1);
        }));
        // Index 1 is the last of the two in range.
        Assert.IsTrue(player.awareness.inRange[1].selectedState);
    }

    [Test]
    public void Buy_By_Category_Place_Rotate_Clone_Move_Sell()
    {
        Play.NewShop();
        ShopObject table = Buy(1);
        Assert.AreEqual("table", table.furniture.id);
        StringAssert.Contains("costIndicator/label: 26", Host.Screen());
        Host.Pad("LeftStickDown", 20);
        Host.Pad("RightStickRight", 10);
        // A freshly bought piece faces 180 degrees.
        Assert.AreNotEqual(180f, table.transform.eulerAngles.y, "rotated");
        // The bumper with A places the piece and keeps a clone carried; one frame keeps it near
        // the first spot.
        Place(frames: 1, press: "LeftBumper+Action1");
        // 500 - 26 for the table.
        Assert.AreEqual(474, shop.money);
        ShopObject clone = player.objectToPlace;
        Assert.IsTrue(clone.isClone, "the clone follows");
        Place("LeftStickLeft", 15);
        // 474 - 26 for the clone.
        Assert.AreEqual(448, shop.money);
        Assert.AreEqual(2, shop.displays.Count);
        // pick up the nearest, move it, put it down: no cost
        Walk("LeftStickDown", 15);
        Interactable picked = player.awareness.preferred;
        Vector3 was = picked.transform.position;
        // X picks up the preferred piece.
        Host.Pad("Action3");
        Assert.IsTrue(player.isPlacingAnObject);
        Place("LeftStickRight", 10);
        Assert.AreNotEqual(was, picked.transform.position);
        Assert.AreEqual(448, shop.money);
        // pick it up again and tap X: sold back for its price
        Host.Pad("Action3");
        // The first X picks the piece up and the second sells it: 448 + 26.
        Host.Pad("Action3");
        Host.Frames(5);
        Assert.AreEqual(474, shop.money);
        Assert.AreEqual(1, shop.displays.Count);
    }

    // keyboard and mouse: the carried piece goes where the pointer points on the floor (pixels from the lower left of 1920x1080)
    [Test]
    public void Mouse_Places_Where_Pointed_Wheel_Zooms()
    {
        Play.NewShop();
        float height = player.playModeTransposer.m_HeightOffset;
        // Scrolling down zooms out.
        Host.Scroll(-1);
        Host.Frames(60);
        Assert.Greater(player.playModeTransposer.m_HeightOffset, height + 1f, "the wheel zooms out");
        // Zoom back in, because the pixel positions below assume the starting height.
        Host.Scroll(1);
        Host.Frames(60);
        ShopObject table = Buy(1);
        Host.Point(960, 764); // the floor at (5.5, 3.5), past the back wall
        Host.Frames(5);
        // Button 0 is the left mouse button.
        Host.Hold(Device.mouseButtons, 0);
        Assert.AreEqual(500, shop.money, "refused outside the room");
        Host.Point(1194, 355); // the floor at (6.5, 1)
        Host.Frames(5);
        Host.Hold(Device.mouseButtons, 0);
        Assert.AreEqual(474, shop.money);
        Assert.AreEqual(6.5f, table.transform.position.x, 0.05f);
        Assert.AreEqual(1f, table.transform.position.z, 0.05f);
    }

    // a pad press while the piece carried with keys sits on the player gave the player a NaN push: the next piece never placed
    [Test]
    public void Pad_Cancel_Then_Buy_Again()
    {
        Play.NewShop();
        Buy(1);
        // B cancels the carried piece.
        Host.Pad("Action2");
        Buy(1);
        Place();
        // 500 - 26: the second table was placed.
        Assert.AreEqual(474, shop.money);
    }

    [Test]
    public void Stock_Display_Pin_Remove_Restock_Upgrade()
    {
        Play.NewShop();
        Display table = (Display)Buy(1);
        Place();
        // Stand by the table so that A opens it.
        Walk("LeftStickDown", 15);
        Host.Pad("Action1");
        Assert.IsTrue(GameManager.GameUI.furnitureGUI.isActive, "the display's panel");
        // Two steps right reach wood.
        Host.Pad("DPadRight");
        Host.Pad("DPadRight");
        Host.Pad("Action1");
        Assert.AreEqual("wood", table.items[0].item.id);
        // The private hold bar of the wood entry in the panel.
        Image hold = (Image)typeof(GUIFurnitureItem).GetField("_holdProgress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameManager.GameUI.furnitureGUI.inventoryGUI._items["wood"]);
        Assert.AreEqual(0f, hold.fillAmount, "a press let go before the hold completes leaves its bar empty");
        // One of the four wood went onto the table.
        Assert.AreEqual(3, shop.inventory["wood"].Count);
        StringAssert.Contains("_itemLabel: Wood", Host.Screen());
        Host.Pad("RightStickButton");
        Assert.AreEqual("wood", table.pinned[0].id, "pinned");
        Host.Pad("LeftStickButton");
        Assert.IsNull(table.items[0], "removed");
        Assert.AreEqual(4, shop.inventory["wood"].Count);
        Host.Pad("Action3");
        Assert.AreEqual("wood", table.items[0].item.id, "restocked from the pin");
        // a second item on a second table
        shop.maxlevel = 2; // as an unlocked set does
        int money = shop.money, appeal = shop.appeal;
        Host.Pad("Action4");
        Host.Pad("Action1");
        Assert.AreEqual(2, table.furniture.level, "upgraded once");
        StringAssert.DoesNotContain("_upgrade: ", Host.Screen(), "at the highest level the label goes with its button");
        // The charge is the price difference between level 2 and level 1.
        Assert.AreEqual(money - table.furniture.GetCostDifference(2, 1), shop.money);
        Assert.Greater(shop.appeal, appeal);
    }

    [Test]
    public void Unlock_Menu_Sets_And_Furniture()
    {
        Play.NewShop();
        shop.shoplevel = GameManager.Game.ShopLevels[2]; // level 2 makes its furniture unlockable
        CollectionAssert.Contains(GameManager.Game.unlockablefurniture["wall"], "kit1_wall0");
        Assert.IsFalse(GameManager.Game.Furniture["wall"]["kit1_wall0"].unlocked);
        Radial(4);
        StringAssert.Contains("label: Stone Wall set", Host.Screen());
        Host.Key("Return"); // the set kit1 for 500
        // 500 - 500 for the set.
        Assert.AreEqual(0, shop.money);
        Assert.AreEqual(2, shop.maxlevel);
        Assert.IsTrue(GameManager.Game.Furniture["wall"]["kit1_wall3"].unlocked, "the whole set");
        Host.Key("E");
        StringAssert.Contains("label: Cupboard", Host.Screen(), "pieces of later levels, locked");
        Host.Key("Return"); // the tailoring table, free
        Assert.IsTrue(GameManager.Game.Furniture["furniture"]["tailoring"].unlocked);
        StringAssert.Contains("quantityLabel: Unlocked", Host.Screen());
    }

    [Test]
    public void Storage_Capacity_StockHUD_Overburdened()
    {
        Play.NewShop();
        StringAssert.Contains("capacityLabel: Stock: 12/30", Host.Screen(), "from the start");
        // 12 matches the 12 in the capacity label.
        Assert.AreEqual(12, GameManager.GameUI.stock.items.Values.Sum(i => i.count), "the items counted once");
        ShopObject chest = Buy(3);
        Assert.AreEqual("chest", chest.furniture.id);
        Place();
        // The chest adds 10 to the base 30.
        Assert.AreEqual(40, shop.capacity);
        StringAssert.Contains("Stock: 12/40", Host.Screen());
        // 12 + 20 = 32 items, still within 40.
        for (int i = 0; i < 20; i++) shop.AddItem("wood");
        Host.Frames(5);
        Walk("LeftStickDown", 15);
        Host.Pad("Action3");
        Host.Pad("Action3"); // sold: 32 items over 30
        Host.Frames(5);
        // With the chest sold, 32 items are over the base 30.
        Assert.AreEqual(30, shop.capacity);
        StringAssert.Contains("You are overburdened", Host.Screen());
    }

    [Test]
    public void Options_Radial_And_Overview()
    {
        Play.NewShop();
        Host.Key("Tab");
        Host.Frames(5);
        RadialMenu radial = GameManager.GameUI.uiList.OfType<RadialMenu>().Single();
        // Four buttons, matching the numbers Radial takes.
        Assert.AreEqual(4, radial.buttons.Count);
        Host.Click("RadialButton(Clone)#2");
        string screen = Host.Screen();
        StringAssert.Contains("title: Overview", screen);
        foreach (string tab in new[] { "Items", "Objectives", "Events" }) StringAssert.Contains("label: " + tab, screen);
        StringAssert.Contains("label: Wood", screen);
        Host.Key("E");
        StringAssert.Contains("label: Rent", Host.Screen());
        Host.Key("E");
        StringAssert.Contains("label: Spring", Host.Screen());
        Host.Key("Escape");
        Host.Frames(10);
        // Escape closes the overview only; the radial stays the single open UI.
        Assert.IsInstanceOf<RadialMenu>(GameManager.GameUI.uiList.Single(), "back to the options radial");
    }

    // menus with nothing to list still open: the overview with no objective started or done, the inventory with no items but furniture
    [Test]
    public void Overview_And_Inventory_Open_With_Nothing_To_List()
    {
        Play.NewShop();
        GameManager.Game.activeobjectives.Clear();
        Radial(2);
        StringAssert.Contains("label: Events", Host.Screen(), "every tab built");
        Host.Key("Escape");
        shop.AddFurniture(GameManager.Game.Furniture["furniture"]["table"].DeepCopy());
        shop.inventory = null;
        Assert.IsNotNull(GameManager.GameUI.OpenInventory());
    }

    // rules the tests above rest on

    [Test]
    public void Menu_Lists_Walk_Row_To_Row()
    {
        Play.NewShop();
        Radial(2);
        Host.Pad("DPadDown");
        // One step down from wood lands on iron, whose buy price is 10.
        StringAssert.Contains("info: Buy: 10", Host.Screen(), "Items: Wood, then Iron");
        Host.Key("E");
        Host.Pad("DPadDown");
        StringAssert.Contains("info: Walk around your shop", Host.Screen(), "Objectives: the second row, not the first row's buttons");
    }

    [Test]
    public void Placement_Invalid_Outside_The_Room_Or_On_The_Player_Costs_Nothing()
    {
        Play.NewShop();
        ShopObject table = Buy(1);
        // A right after buying tries to set the piece down on the player.
        Host.Pad("Action1"); // on the player
        Place("LeftStickUp", 40); // out of the back of the room
        Assert.IsTrue(player.isPlacingAnObject, "still carried");
        Assert.IsFalse(table.interactable.isValid, "shown invalid");
        Assert.AreEqual(500, shop.money);
        Host.Pad("Action2"); // cancel: nothing bought
        Assert.IsFalse(player.isPlacingAnObject);
        Assert.AreEqual(0, shop.shopobjects.Count);
    }

    [Test]
    public void Selling_A_Display_Refunds_And_Returns_Its_Items()
    {
        Play.NewShop();
        Display table = (Display)Buy(1);
        Place();
        Item bread = shop.inventory["bread"][0];
        // AddItem returns the action to run; slot 0 is the table's first slot.
        table.AddItem(0, shop.inventory["wood"][0], false).Invoke();
        table.AddItem(0, bread, false).Invoke(); // replaces: the wood goes back
        // The wood replaced by bread is back, so there are four again.
        Assert.AreEqual(4, shop.inventory["wood"].Count);
        Assert.AreEqual(1, shop.inventory["bread"].Count);
        table.RemoveItem(0).Invoke();
        table.RemoveItem(0).Invoke(); // empty slot: nothing
        // With the slot empty, the starting 12 are all back.
        Assert.AreEqual(12, shop.InventoryCount);
        table.AddItem(0, bread, false).Invoke();
        table.ReturnItemsToInventory(); // as the shop builder sells it
        table.SellFurniture();
        // 474 + 26 refunded.
        Assert.AreEqual(500, shop.money);
        Assert.AreEqual(12, shop.InventoryCount);
        Assert.AreEqual(0, shop.displays.Count);
        Assert.AreEqual(0, shop.appeal);
    }

    [Test]
    public void Unlock_Needs_The_Price_And_Lists_A_Piece_Once()
    {
        Play.NewShop();
        shop.shoplevel = GameManager.Game.ShopLevels[2];
        // The level's unlock runs again here, yet kit1_wall0 must still be listed once.
        GameManager.Game.ShopLevels[2].DoUnlock();
        Assert.AreEqual(1, GameManager.Game.unlockablefurniture["wall"].Count(id => id == "kit1_wall0"));
        // 499 is one short of the 500 the set costs.
        shop.ModMoney(-1, false);
        Radial(4);
        Host.Key("Return");
        Assert.IsFalse(GameManager.Game.Furniture["wall"]["kit1_wall0"].unlocked);
        Assert.AreEqual(499, shop.money);
        Assert.AreEqual(1, shop.maxlevel);
        Assert.IsNotNull(GameManager.GameUI.confirmation, "not enough money");
    }
}
