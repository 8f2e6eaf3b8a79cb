using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

// The title screen, a new shop and how a new shop starts, and the loading, translation and scenario rules under them.
[PlayFixture]
public class TitleTests
{
    /// <summary>
    /// Returns null when nothing is selected. EventSystem.current itself must exist.
    /// </summary>
    static string Selected() => EventSystem.current.currentSelectedGameObject?.name;

    // the intro ends on its own and selects the first entry; the entries, version and navigation
    [Test]
    public void TitleScreen_ShowsEntriesAndVersion_IntroEndsOnFirstEntry()
    {
        Play.Start();
        // 60 frames let the intro end on its own, without input.
        Host.Frames(60);
        string screen = Host.Screen();
        StringAssert.Contains("newShop/label: New shop", screen);
        StringAssert.Contains("exitGame/label: Exit game", screen);
        StringAssert.Contains("versionLabel: 1.0.0", screen);
        // The first entry gets the selection even though it is not interactable, as the next line
        // checks.
        Assert.AreEqual("continueShop", Selected());
        Assert.IsFalse(GameObject.Find("continueShop").GetComponent<MenuOptionEntry>().interactable, "no shop to continue yet");
        Host.Pad("DPadDown");
        Assert.AreEqual("newShop", Selected());
    }

    // a saved slot asks before a new shop overwrites it; the new shop starts with the chosen difficulty
    [Test]
    public void NewShop_OnOccupiedSlot_AsksThenStarts()
    {
        Play.NewShop();
        // Autosaving makes slot 1 occupied before the test returns to the title scene.
        App.SaveManager.AutoSave();
        SceneManager.LoadScene("Main");
        Host.Frames(60);
        // Down moves from continueShop to newShop, and Return opens the slot list.
        Host.Key("DownArrow");
        Host.Key("Return");
        StringAssert.Contains("slot1/label: Shop 1", Host.Screen());
        Host.Click("accept");
        // RightArrow changes the difficulty before accepting.
        Host.Key("RightArrow");
        Host.Click("accept");
        StringAssert.Contains("A shop is already saved in this slot", Host.Screen());
        // The first Escape closes the overwrite prompt. The second leaves the difficulty step and
        // returns to slot choice.
        Host.Key("Escape");
        Host.Key("Escape");
        StringAssert.Contains("footerLabel: Select a slot to begin", Host.Screen(), "Escape leaves the difficulty after a declined overwrite");
        Host.Click("accept");
        Host.Key("RightArrow");
        Host.Click("accept");
        Host.Click("yes");
        // 30 frames let the Game scene finish loading.
        Host.Frames(30);
        Assert.AreEqual("Game", SceneManager.GetActiveScene().name);
    }

    // money, date, payment objective, level bars, the spring event and the starting items of the base setup
    [Test]
    public void NewShop_Starts_WithBaseSetup()
    {
        // Play.Errors collects errors logged during NewShop, so any error fails the test.
        CollectionAssert.IsEmpty(Play.Errors(() => Play.NewShop()));
        string screen = Host.Screen();
        StringAssert.Contains("money/label: 500", screen);
        StringAssert.Contains("Day 1, Spring", screen);
        StringAssert.Contains("Pay your rent of 100 gold every week", screen);
        StringAssert.Contains("shopLevel/label: Level: 1", screen);
        StringAssert.Contains("appealLevel/label: Appeal: 1", screen);
        Assert.IsTrue(GameManager.Game.activeevents.Any(e => e.id == "spring"));
        // Each setup item must end up as exactly one inventory entry.
        Assert.AreEqual(GameManager.Game.currentsetup.items.Length, GameManager.Shop.InventoryCount);
    }

    [Test]
    public void Translator_FallsBackToTheKey()
    {
        // Unknown keys come back unchanged, and empty and null pass through as they are.
        Assert.AreEqual("Furniture", Translator.Translate("furniture"));
        Assert.AreEqual("noSuchKey", Translator.Translate("noSuchKey"));
        Assert.AreEqual("", Translator.Translate(string.Empty));
        Assert.IsNull(Translator.Translate(null));
    }

    // items before furniture and structures; unknown ids are dropped
    [Test]
    public void StringToUnlocks_ClassifiesItemsAndFurniture()
    {
        Play.Start("TestEmpty");
        GameManager.Game = new Game();
        // The constructor fills GameManager.Game with no scenario. StringToUnlocks needs that data
        // to classify ids.
        new LoadManager(null);
        // Spaces around commas are tolerated, and the unknown id is dropped.
        List<Unlock> unlocks = ProjectUtility.StringToUnlocks("wood, table,kit0_floor1, nothing");
        Assert.AreEqual(new[] { "wood", "table", "kit0_floor1" }, unlocks.Select(u => u.id).ToArray());
        Assert.AreEqual(Unlock.Type.Item, unlocks[0].type);
        Assert.AreEqual(new[] { "furniture", "floor" }, unlocks.Skip(1).Select(u => u.category).ToArray());
    }

    // scenario-only rows load only with their scenario; its disabled rows are left out
    [Test]
    public void LoadManager_FiltersRowsByScenario()
    {
        Play.Start("TestEmpty");
        GameManager.Game = new Game();
        new LoadManager(null);
        Assert.IsTrue(GameManager.Game.events.Any(e => e.id == "spring"));
        Assert.IsFalse(GameManager.Game.events.Any(e => e.id == "shoppingNightMarketplace"));
        // A fresh Game keeps the first load's events from carrying over into the scenario load.
        GameManager.Game = new Game();
        new LoadManager(new MarketplaceScenario());
        Assert.IsFalse(GameManager.Game.events.Any(e => e.id == "spring"));
        Assert.IsTrue(GameManager.Game.events.Any(e => e.id == "shoppingNightMarketplace"));
        // Under this scenario, rows disabled for it are left out.
        Assert.IsFalse(GameManager.Game.Items.ContainsKey("hammer"));
    }
}
