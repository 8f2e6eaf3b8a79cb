/*
 * Plays the shop builder end to end through simulated input and checks the shop grid, money and
 * view mode after each step. Every test starts from EditMode, which makes a new shop and opens the
 * builder through the Tab radial. Pad and the mouse then buy, sell or build, while Radial and
 * Swatch switch mode or pick a material. All helpers act on the same grid of GameManager.Shop, and
 * Layout turns that grid into a string so a whole layout can be compared before and after a
 * revert.
 */
using System.Linq;
using NUnit.Framework;
using UnityEngine;

// The shop builder, driven as a player drives it (Tab opens the radial, the pad moves the selector and buys, the mouse places walls).
[PlayFixture]
public class ShopBuilderTests
{
    /// <summary>
    /// Read anew on each use, so it always follows the shop that the latest Play.NewShop created.
    /// </summary>
    static Layout Grid => GameManager.Shop.Grid;

    // n-th button of the radial Tab opens: play mode 1 shop builder; edit mode 1 apply, 2 cancel, 3 options
    static void Radial(int n, int frames = 60)
    {
        Host.Key("Tab");
        // The number after # picks the n-th cloned radial button. The frames argument sets the
        // wait: the default 60 after switching mode, and 3 or 5 when a dialog click follows at
        // once.
        Host.Click("RadialButton(Clone)#" + n);
        Host.Frames(frames);
    }

    // a new shop in edit mode; the selector starts on tile (5,1), the mouse (screen centre) on the edge (11,4) inside the shop
    static void EditMode()
    {
        Play.NewShop();
        // In play mode, radial button 1 opens the builder, and the default 60 frames let edit mode
        // settle before the first pad input.
        Radial(1);
    }

    static void Pad(params string[] names)
    {
        foreach (string name in names) Host.Pad(name);
        // The two frames run once after the whole sequence, so the last press has taken effect
        // before a test asserts.
        Host.Frames(2);
    }

    // shop-builder menu: tab (1 floor, 2 wall, 3 entrance), its n-th entry, close
    static void Swatch(int tab, int n)
    {
        // In edit mode, radial button 3 opens the options menu. Only 5 frames are waited because
        // the menu clicks follow directly.
        Radial(3, 5);
        Host.Click("toggle#" + tab);
        Host.Click("MenuOptionEntry(Clone)#" + n);
        // Cancel closes the menu but keeps the chosen swatch, which the swatch test then reads
        // from selectedfloor and selectedwall.
        Host.Click("cancel");
        Host.Frames(5);
    }

    static string Layout()
    {
        // Cast<Node> flattens the 2D array in row-major order. Each cell becomes "." when empty,
        // or type:id:bought, for example WallNode:id:True. A node shared by two cells, such as the
        // entrance, appears twice.
        return string.Join(" ", Grid.nodes.Cast<Node>().Select(n => n == null ? "." : n.GetType().Name + ":" + n.id + ":" + n.bought));
    }

    [Test]
    public void ShopBuilder_BuyTilesAndWall_AcceptPaysShownCost_RevertRestores()
    {
        EditMode();
        Assert.AreEqual(Shopkeeper.ViewMode.Edit, GameManager.Player.viewMode);
        int money = GameManager.Shop.money;
        // Tile (x,y) maps to node [2x+1, 2y+1]. Two DPadRight from (5,1) reach (7,1), which is
        // nodes[15,3], and buy it; one more reaches (8,1), which is nodes[17,3]. Walls and pillars
        // sit on the even indices between tiles.
        Pad("DPadRight", "DPadRight", "Action1", "DPadRight", "Action1");
        // Holding the left mouse button while the mouse is on edge (11,4) builds the wall checked
        // below.
        Host.Hold(Device.mouseButtons, 0);
        Assert.IsTrue(Grid.nodes[15, 3].bought && Grid.nodes[17, 3].bought);
        Assert.IsInstanceOf<WallNode>(Grid.nodes[11, 4]);
        Assert.IsFalse(Object.FindObjectsOfType<Transform>().Any(t => t.name == "BuyableTile(Clone)" && t.position.z == 1.5f && t.position.x >= 7.5f && t.position.x <= 8.5f), "bought tiles leave no buyable tile behind");
        // In edit mode the label shows the pending Grid.totalCost. It is saved in shown so it can
        // be compared with the charge after applying.
        StringAssert.Contains("Cost: " + Grid.totalCost, Host.Screen());
        int shown = Grid.totalCost;
        Assert.Greater(shown, 0);

        // In edit mode, radial button 1 applies the changes: the shop returns to play mode and
        // pays the shown cost.
        Radial(1, 5);
        Assert.AreEqual(Shopkeeper.ViewMode.Play, GameManager.Player.viewMode);
        Assert.AreEqual(money - shown, GameManager.Shop.money);

        Radial(1);
        string before = Layout();
        Pad("DPadRight", "DPadRight", "DPadRight", "DPadRight", "Action1");
        Host.Hold(Device.mouseButtons, 0);
        // These edits only exist to be thrown away. Radial button 2 cancels, and accept confirms
        // the discard, so layout and money must match the values from before this session.
        Assert.AreNotEqual(before, Layout());
        Radial(2, 3);
        Host.Click("accept");
        Host.Frames(5);
        Assert.AreEqual(Shopkeeper.ViewMode.Play, GameManager.Player.viewMode);
        Assert.AreEqual(before, Layout());
        Assert.AreEqual(money - shown, GameManager.Shop.money);

        // both tiles sold back with the mouse: refunded what they cost
        Radial(1);
        foreach (int x in new[] { 15, 17 })
        {
            // Selling with the mouse: each tile's world position is projected to screen pixels so
            // that Host.Point lands on it before the click.
            Vector3 tile = Camera.main.WorldToScreenPoint(Grid.nodes[x, 3].instantiated.transform.position);
            Host.Point((int)tile.x, (int)tile.y);
            Host.Hold(Device.mouseButtons, 0);
        }
        Assert.IsFalse(Grid.nodes[15, 3].bought || Grid.nodes[17, 3].bought);
        Radial(1, 5);
        // After applying, money is back at its value before the first purchase, so selling refunds
        // exactly what buying cost.
        Assert.AreEqual(money, GameManager.Shop.money);
    }

    // a tile sold with the pad, then the mouse moved onto another tile: that tile is left as it is
    [Test]
    public void Pad_Sell_Then_Mouse_Moved_Leaves_The_Tile_Under_It()
    {
        EditMode();
        // From (5,1) this buys (7,1) and (8,1), and a second Action1 on (8,1) sells it again.
        Pad("DPadRight", "DPadRight", "Action1", "DPadRight", "Action1", "Action1");
        Assert.IsFalse(Grid.nodes[17, 3].bought);
        Vector3 tile = Camera.main.WorldToScreenPoint(Grid.nodes[15, 3].instantiated.transform.position);
        Host.Point((int)tile.x, (int)tile.y);
        // Tab is pressed with the mouse over nodes[15,3], and that tile must not be sold or
        // otherwise changed by this.
        Host.Key("Tab");
        Assert.IsTrue(Grid.nodes[15, 3].bought);
    }

    static bool FenceShown(float x, float z)
    {
        // Single throws unless exactly one Fence clone sits at (x,0,z). The fence counts as shown
        // when its first child is active.
        return Object.FindObjectsOfType<Transform>().Single(t => t.name == "Fence(Clone)" && t.position == new Vector3(x, 0, z)).GetChild(0).gameObject.activeSelf;
    }

    [Test]
    public void UpdateWalls_BuyAndSellCornerTile_WallsPillarsAndFencesFollow()
    {
        EditMode();
        // Five DPadLeft and one DPadDown move the selector from (5,1) to corner tile (0,0), which
        // is nodes[1,1], and Action1 buys it.
        Pad("DPadLeft", "DPadLeft", "DPadLeft", "DPadLeft", "DPadLeft", "DPadDown", "Action1");
        Position tile = new Position(1, 1);
        foreach (Position edge in new[] { tile.Left, tile.Right, tile.Up, tile.Down }) Assert.IsInstanceOf<WallNode>(Grid.GetNode(edge));
        // Buying the corner tile walls all four of its edges, puts a pillar on corner node [0,0]
        // and hides both fences at that corner.
        Assert.IsInstanceOf<PillarNode>(Grid.nodes[0, 0]);
        Assert.IsFalse(FenceShown(0, 0) || FenceShown(0, 1));

        // controller: hold Alternate and the d-pad toggles the wall on that side
        Device.controls.Add("Action3");
        // While Action3 is held, the first DPadRight removes the right wall at [2,1] and the
        // second puts it back.
        Pad("DPadRight");
        Assert.IsNull(Grid.nodes[2, 1]);
        Pad("DPadRight");
        Device.controls.Remove("Action3");
        Assert.IsInstanceOf<WallNode>(Grid.nodes[2, 1]);

        // Selling the tile again removes its walls and pillar and shows the fences. totalCost
        // falls to 0 because every change in this session has been undone.
        Pad("Action1");
        Assert.IsFalse(Grid.nodes[1, 1].bought);
        foreach (Position edge in new[] { tile.Left, tile.Right, tile.Up, tile.Down }) Assert.IsNull(Grid.GetNode(edge));
        Assert.IsNull(Grid.nodes[0, 0]);
        Assert.IsTrue(FenceShown(0, 0) && FenceShown(0, 1));
        Assert.AreEqual(0, Grid.totalCost);
    }

    [Test]
    public void EntranceTile_CannotBeSold_AlsoAfterRevertingANewFloorOnIt()
    {
        EditMode();
        // DPadDown from (5,1) reaches (5,0), which is nodes[11,1], the entrance tile. It is
        // already bought when the shop starts.
        Pad("DPadDown", "Action1");
        Assert.IsTrue(Grid.nodes[11, 1].bought);
        Swatch(1, 2);
        // With the second floor swatch selected, Action1 on the entrance tile repaints it rather
        // than selling it.
        Pad("DPadDown", "Action1");
        Assert.AreEqual("kit0_floor1", Grid.nodes[11, 1].id);
        Radial(2, 3);
        Host.Click("accept");
        Host.Frames(5);
        // Cancelling restores kit0_floor0 on the entrance tile.
        Assert.AreEqual("kit0_floor0", Grid.nodes[11, 1].id);

        Radial(1);
        Swatch(1, 1);
        // With the first swatch selected again, Action1 on the entrance tile would sell any other
        // tile, but this one stays bought.
        Pad("DPadDown", "Action1");
        Assert.IsTrue(Grid.nodes[11, 1].bought);
    }

    [Test]
    public void Swatches_FloorWallEntrance_FromShopBuilderMenu_RevertRestoresTilesEntranceAndCost()
    {
        EditMode();
        // The kit1 entrance is unlocked so that it can be picked as the second entry of the
        // entrance tab.
        GameManager.Game.Furniture["wall"]["kit1_entrance"].Unlock();
        string before = Layout();
        Swatch(1, 2);
        Swatch(2, 2);
        Swatch(3, 2);
        Assert.AreEqual("kit0_floor1", Grid.selectedfloor.id);
        Assert.AreEqual("kit0_wallwindow", Grid.selectedwall.id);
        Assert.AreEqual("kit1_entrance", Grid.nodes[9, 0].id);
        // Choosing an entrance swaps it in at once, and [9,0] and [11,0] hold the same node
        // object.
        Assert.AreSame(Grid.nodes[9, 0], Grid.nodes[11, 0]);
        // This buys (7,1) with the selected floor, which also walls [16,3] with the selected
        // window wall. Four DPadLeft and one DPadUp then reach (3,2), which is nodes[7,5], and buy
        // it.
        Pad("DPadRight", "DPadRight", "Action1", "DPadLeft", "DPadLeft", "DPadLeft", "DPadLeft", "DPadUp", "Action1");
        Assert.AreEqual("kit0_floor1", Grid.nodes[15, 3].id);
        Assert.AreEqual("kit0_wallwindow", Grid.nodes[16, 3].id);
        Assert.AreEqual("kit0_floor1", Grid.nodes[7, 5].id);
        Assert.AreNotEqual(0, Grid.totalCost);

        Radial(2, 3);
        Host.Click("accept");
        Host.Frames(5);
        // Cancelling undoes the tiles, the walls and the entrance swap, and selectedentrance
        // returns to kit0_entrance.
        Assert.AreEqual(before, Layout());
        Assert.AreEqual(0, Grid.totalCost);
        Assert.AreEqual("kit0_entrance", Grid.selectedentrance);
    }

    [Test]
    public void Accept_MoneyShort_RefusedAndStaysInEditMode()
    {
        EditMode();
        // Adding the negative of the current money plus 10 leaves exactly 10 gold.
        GameManager.Shop.ModMoney(-GameManager.Shop.money + 10);
        Pad("DPadRight", "DPadRight", "Action1");
        // Applying without enough money shows the notEnoughMoney text, keeps edit mode and charges
        // nothing.
        Radial(1, 5);
        StringAssert.Contains(Translator.Translate("notEnoughMoney"), Host.Screen());
        Assert.AreEqual(Shopkeeper.ViewMode.Edit, GameManager.Player.viewMode);
        Assert.AreEqual(10, GameManager.Shop.money);
    }

    [Test]
    public void Accept_SellsFurnitureLeftOutside()
    {
        EditMode();
        Pad("DPadRight", "DPadRight", "Action1");
        Radial(1, 5);
        // The table is placed on the bought tile in play mode, and the tile is then sold from
        // under it.
        ShopObject table = Play.Place<Display>("table", Grid.nodes[15, 3].instantiated.transform.position);
        Host.Frames(2);
        int money = GameManager.Shop.money;

        Radial(1);
        // DPadMove moves the selector straight to (7,1), which is nodes[15,3], without pad steps.
        Grid.Selector.DPadMove(new Position(7, 1));
        Pad("Action1");
        Assert.IsFalse(Grid.nodes[15, 3].bought);
        Radial(1, 5);
        Host.Click("accept");
        Host.Frames(5);
        // Unity's overloaded == reports the destroyed table as null, but the C# reference still
        // allows reading furniture.buyprice. The expected money is the earlier money minus
        // totalCost plus the table's price.
        Assert.IsTrue(table == null);
        Assert.AreEqual(money - Grid.totalCost + table.furniture.buyprice, GameManager.Shop.money);
    }
}
