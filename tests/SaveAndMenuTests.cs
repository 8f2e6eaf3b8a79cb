/*
 * Plays the title screen and the pause menu through Host clicks and keys, and checks the save
 * files under Engine.dataPath. Restart begins a new run on the same data folder, so the saves and
 * settings written before it are what the next run finds, while Play.Start and Play.NewShop give
 * each test a fresh folder. Snapshot turns the shop state into text, so a full save and load round
 * trip is checked with one string comparison.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using NUnit.Framework;
using UnityEngine;

// Continue, load shop, settings, credits, Discord and exit on the title screen, the pause menu, save and load
[PlayFixture]
public class SaveAndMenuTests
{
    /// <summary>
    /// The Saves folder inside the test's data folder; on a fresh folder it does not exist until
    /// something is saved.
    /// </summary>
    static string Saves => Path.Combine(Engine.dataPath, "Saves");

    // a new shop, once the camera has come to rest (the menu key waits for it)
    static void NewShop()
    {
        Play.NewShop();
        Host.Frames(90);
    }

    // the menu key; the pause menu fills its labels on its first frame
    static void Pause()
    {
        Host.Key("Escape");
        Host.Frames(1);
    }

    static void SaveFromPauseMenu()
    {
        Pause();
        // Click returns false when the button cannot be clicked, so a missing save button fails
        // here.
        Assert.IsTrue(Host.Click("saveShop"));
    }

    // a new run on the same data folder, past the intro
    static void Restart()
    {
        Play.Restart();
        Host.Key("Escape");
    }

    // money, day, grid, placed furniture with their display contents, inventory and objectives, as text
    static string Snapshot()
    {
        var s = new StringBuilder($"{GameManager.Shop.money} day {GameManager.Game.day}\n");
        // Null grid cells are skipped; each node adds its type, id and bought flag.
        foreach (Node node in GameManager.Shop.Grid.nodes) if (node != null) s.Append($"{node.GetType().Name} {node.id} {node.bought};");
        foreach (ShopObject o in GameManager.Shop.shopobjects)
            s.Append($"\n{o.furniture.id} {o.transform.position} " + string.Join(",", o.GetComponent<Display>().items.Select(i => i?.item.id)));
        // Inventory, obtained tags and objective ids are sorted, so the text does not depend on
        // the order they come back in after loading.
        foreach (var kind in GameManager.Shop.inventory.OrderBy(k => k.Key)) s.Append($"\n{kind.Key}: " + string.Join(",", kind.Value.Select(i => i.id + i.quality)));
        foreach (var tag in GameManager.Game.ObtainedItems.OrderBy(t => t.Key)) s.Append($"\n{tag.Key} obtained: " + string.Join(",", tag.Value.OrderBy(id => id)));
        s.Append("\n" + string.Join(",", GameManager.Game.activeobjectives.Select(o => ((Objective)o).id).OrderBy(id => id)));
        s.Append("\n" + string.Join(",", GameManager.Game.objectives.Values.Cast<Objective>().Where(o => o.completed).Select(o => o.id).OrderBy(id => id)));
        return s.ToString();
    }

    [Test]
    public void Load_shop_shows_version_year_and_day_and_loads_each_slot_under_its_difficulty()
    {
        NewShop();
        SaveFromPauseMenu();
        Restart();
        Host.Key("DownArrow");
        Host.Key("Return");
        // The second run picks the next slot down and, after RightArrow, the difficulty one step
        // right of normal, then saves there.
        Host.Key("DownArrow");
        Host.Click("accept");
        Host.Key("RightArrow");
        Host.Click("accept");
        Host.Frames(90);
        SaveFromPauseMenu();
        foreach (string slot in new[] { "100 gold", "130 gold" })
        {
            Restart();
            Host.Click("loadShop");
            // Every saved slot shows the version text followed by its year and day in the footer.
            StringAssert.Contains($"footerLabel: {App.MainMenu.versionFile.text}\tYear 1 Day 1\n", Host.Screen());
            if (slot == "130 gold") Host.Key("DownArrow");
            Host.Click("accept");
            Host.Frames(30);
            StringAssert.Contains("date/label: Day 1, Spring", Host.Screen());
            // The rent text proves each slot loads under its own difficulty: 100 gold for the
            // normal shop and 130 for the one a step right.
            StringAssert.Contains("Pay your rent of " + slot, Host.Screen());
        }
    }

    [Test]
    public void Settings_are_kept_and_in_force_after_a_restart()
    {
        Play.Start();
        Host.Key("Escape");
        Host.Click("settings");
        Host.Click("keyboard");
        Host.Click("snapPosition");
        // The clicks switch the keyboard layout and the snap setting, and cancel closes the panel;
        // after Restart both must still be in effect.
        Host.Click("cancel");
        Restart();
        Host.Click("settings");
        StringAssert.Contains("keyboard/quantityLabel: AZERTY", Host.Screen());
        Assert.IsTrue(App.MainMenu.settingsPanel.snapPosition.isOn);
        // Z is held for a single frame through the device and released before the player action is
        // read.
        Device.keys.Add("Z");
        Host.Frames(1);
        Device.keys.Clear();
        Assert.IsTrue(App.Input.GetPlayerAction().LS_Up.IsPressed, "Z walks forward on AZERTY");
    }

    [Test]
    public void Credits_list_every_credited_name()
    {
        Play.Start();
        Host.Key("Escape");
        Host.Click("credits");
        string credits = Host.Screen();
        GUIMainMenu menu = App.MainMenu;
        // Each list is read from the same credits JSON the menu holds, so every name and title it
        // contains must appear in the screen text.
        foreach (var dev in JsonConvert.DeserializeObject<List<JSONCreditsDevs>>(menu.developerCredits.text)) StringAssert.Contains(dev.firstname + " " + dev.lastname, credits);
        foreach (var font in JsonConvert.DeserializeObject<List<JSONCreditsFont>>(menu.fontCredits.text)) StringAssert.Contains(font.title, credits);
        foreach (var audio in JsonConvert.DeserializeObject<List<JSONCreditsAudio>>(menu.audioCredits.text)) StringAssert.Contains(audio.title, credits);
    }

    [Test]
    public void Discord_opens_its_link_and_exit_asks_then_ends()
    {
        Play.Start();
        Host.Key("Escape");
        var printed = new StringWriter();
        TextWriter console = Console.Out;
        // The opened link is written to the console, so output is captured here, and the finally
        // block restores the console even if a click fails.
        Console.SetOut(printed);
        try
        {
            Host.Click("discord");
            StringAssert.Contains(Translator.Translate("goToDiscord"), Host.Screen());
            Host.Click("accept");
        }
        finally
        {
            Console.SetOut(console);
        }
        StringAssert.Contains("OpenURL: https://", printed.ToString());

        Host.Click("exitGame");
        StringAssert.Contains(Translator.Translate("thisIsASadDayForCommerce"), Host.Screen());
        // Exit only asks at first; the quit is requested once the prompt is accepted.
        Assert.IsFalse(Application.quitRequested);
        Host.Click("accept");
        Assert.IsTrue(Application.quitRequested);
        Engine.Reset();
    }

    [Test]
    public void Pause_menu_continues_saves_and_goes_back_to_the_title()
    {
        NewShop();
        Pause();
        StringAssert.Contains("pauseLabel: " + Translator.Translate("gamePaused"), Host.Screen());
        Host.Click("continue");
        StringAssert.DoesNotContain("pauseLabel", Host.Screen());
        SaveFromPauseMenu();
        // Slot 1 is written as 1.shop in the Saves folder.
        Assert.IsTrue(File.Exists(Path.Combine(Saves, "1.shop")));
        Pause();
        Host.Click("mainMenu");
        Host.Click("accept");
        Host.Frames(5);
        // After accepting the prompt the title screen is back, with its load shop button on the
        // main panel.
        StringAssert.Contains("mainPanel/loadShop/label", Host.Screen());
    }

    [Test]
    public void Save_and_load_restore_grid_furniture_inventory_and_objectives()
    {
        NewShop();
        Shop shop = GameManager.Shop;
        // Money, inventory, obtained items and day are changed so that each differs from a fresh
        // shop.
        shop.ModMoney(-50, false);
        shop.AddItem("iron");
        GameManager.Game.AddItemToObtained(GameManager.Game.Items["axe"]);
        GameManager.Game.day = 4;
        // Finds the first unbought floor cell in row-major order: cell / columns is the row and
        // cell % columns the column, so with 10 columns cell 23 is row 2, column 3.
        int cell = Enumerable.Range(0, shop.Grid.nodes.Length).First(c => shop.Grid.nodes[c / shop.Grid.nodes.GetLength(1), c % shop.Grid.nodes.GetLength(1)] is FloorNode { bought: false });
        // The selector takes half the node row and column, so row 2, column 3 becomes position (1,
        // 1) by integer division.
        shop.Grid.Selector.DPadMove(new Position(cell / shop.Grid.nodes.GetLength(1) / 2, cell % shop.Grid.nodes.GetLength(1) / 2));
        // Edit view, mouse down, interact and accept act on the selected cell through the grid's
        // own path, so the grid part of the snapshot changes.
        GameManager.Player.SwitchViewMode().Invoke();
        shop.Grid.SetMouseDownState();
        shop.Grid.HandleInteract();
        shop.Grid.AcceptChanges(true);
        Furniture table = GameManager.Game.Furniture["furniture"]["tableLarge"];
        // Same steps as Play.Place, but the position is given to Instantiate and paidFor is left
        // unset; the table then gets the first inventory item in display slot 1.
        ShopObject placed = UnityEngine.Object.Instantiate(table.prefab, new Vector3(1.5f, 0f, 1.5f), Quaternion.identity).GetComponent<ShopObject>();
        placed.furniture = table.DeepCopy();
        placed.AddListeners();
        placed.interactable.onPlaced.Invoke();
        placed.GetComponent<Display>().AddItem(1, shop.inventory.Values.First()[0], false).Invoke();
        ((Objective)GameManager.Game.activeobjectives[0]).Done();
        string saved = Snapshot();

        SaveFromPauseMenu();
        // After the save there is exactly one save file, named 1.
        CollectionAssert.AreEqual(new[] { "1" }, App.SaveManager.GetAllSaveFiles());
        Restart();
        Host.Click("continueShop");
        Host.Frames(30);
        // The loaded state must match, as text, the state taken before saving.
        Assert.AreEqual(saved, Snapshot());
    }

    [Test]
    public void Without_a_save_continue_is_off_no_file_is_listed_and_empty_slots_cannot_be_loaded()
    {
        Play.Start();
        Host.Key("Escape");
        // On a fresh data folder there is no Saves folder, and no save file is listed.
        Assert.IsFalse(Directory.Exists(Saves));
        Assert.IsEmpty(App.SaveManager.GetAllSaveFiles());
        Assert.IsFalse(App.MainMenu.mainContinueShop.interactable);
        Host.Click("loadShop");
        StringAssert.Contains("slot1/label: " + Translator.Translate("emptySave"), Host.Screen());
        Assert.IsFalse(Host.Click("accept"), "no load prompt on an empty slot");
        // Asking to load the empty slot directly leaves the load shop panel on screen.
        App.SaveManager.StartLoad("1");
        Host.Frames(5);
        StringAssert.Contains("loadShopPanel/slot1", Host.Screen());
    }

    [Test]
    public void Skip_tutorial_is_offered_only_while_a_tutorial_objective_runs()
    {
        NewShop();
        Objective tutorial = (Objective)GameManager.Game.objectives["tutorialcontrols"];
        // Puts the tutorial objective back in the active list if it is not there, so that the
        // pause menu offers the skip.
        if (!GameManager.Game.activeobjectives.Contains(tutorial)) GameManager.Game.activeobjectives.Add(tutorial);
        Pause();
        StringAssert.Contains("skipTutorial/label: " + Translator.Translate("skipTutorialGameMenu"), Host.Screen());
        Host.Click("skipTutorial");
        Assert.IsTrue(tutorial.completed);
        Host.Click("continue");
        Pause();
        // Once the tutorial objective is completed, the pause menu no longer shows the skip
        // button.
        StringAssert.DoesNotContain("skipTutorial", Host.Screen());
    }
}
