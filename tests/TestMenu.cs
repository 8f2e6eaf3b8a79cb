/*
 * Play-mode tests for the menu UI built through GameManager.GameUI. Each test starts from the
 * empty scene through SetUp, loads TestMenu, waits one frame and opens the menu named Menu, then
 * adds tabs, option lists, previews or entries and checks that they were created. The entry tests
 * replace GameManager.Game with a new Game and construct a LoadManager with null before reading
 * the item or furniture collections, so the entries come from whatever that construction fills in.
 */
using System.Collections;
using System.Collections.Generic;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestMenu
{
    [SetUp]
    public void Setup() { SceneManager.LoadScene("TestEmpty"); }

    [UnityTest]
    public IEnumerator Can_Load_Open_Menu()
    {
        Debug.Log("Can_Load_Open_Menu");
        
        SceneManager.LoadScene("TestMenu");
        // One frame lets the scene load before GameUI is used.
        yield return null;
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        Assert.IsNotNull(menu);
    }
    
    [UnityTest]
    public IEnumerator Has_Info_Section()
    {
        Debug.Log("Has_Info_Section");
        
        SceneManager.LoadScene("TestMenu");
        yield return null;
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        Assert.IsNotNull(menu.infoGroup);
    }
    
    [UnityTest]
    public IEnumerator Can_Add_3_Tabs()
    {
        Debug.Log("Can_Add_3_Tabs");
        
        SceneManager.LoadScene("TestMenu");
        yield return null;
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        
        // Three tabs with the same name are added, and the count check expects each one to be kept
        // as a separate tab.
        MenuTab tab1 = menu.AddTab("Items");
        MenuTab tab2 = menu.AddTab("Items");
        MenuTab tab3 = menu.AddTab("Items");

        MenuTab[] tabs = {tab1, tab2, tab3};
        
        Assert.That(tabs, Has.None.Null);
        Assert.That(menu.tabs.Count == 3);
    }
    [UnityTest]
    public IEnumerator Can_Add_Menu_Options()
    {
        Debug.Log("Can_Add_Menu_Options");
        
        SceneManager.LoadScene("TestMenu");
        yield return null;
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        MenuTab tab = menu.AddTab("Items");
        MenuOptions options = tab.AddOptions(false);
        
        Assert.IsNotNull(options);
    }
    
    [UnityTest]
    public IEnumerator Can_Add_Menu_Preview()
    {
        Debug.Log("Can_Add_Menu_Preview");
        
        SceneManager.LoadScene("TestMenu");
        yield return null;
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        MenuTab tab = menu.AddTab("Items");
        MenuPreview preview = tab.AddPreview();
        
        Assert.IsNotNull(preview);
    }

    [UnityTest]
    public IEnumerator Can_Add_Items()
    {
        Debug.Log("Can_Add_Items");
        
        SceneManager.LoadScene("TestMenu");
        // Wait for scene to be loaded
        yield return null;
        // The fresh Game replaces the global one, and the LoadManager instance is discarded, so
        // only what its constructor does takes effect.
        GameManager.Game = new Game();
        new LoadManager(null);
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        MenuTab tab = menu.AddTab("Items");
        MenuOptions options = tab.AddOptions(false);
        
        foreach(Item item in GameManager.Game.items) {
            options.AddEntry(item, false);
        }
        
        // Passes when at least one entry was added, which requires the loaded item list to be
        // non-empty.
        Assert.Greater(options.entries.Count, 0);
    }

    [UnityTest]
    public IEnumerator Can_Add_Furniture()
    {
        Debug.Log("Can_Add_Furniture");
        
        SceneManager.LoadScene("TestMenu");
        // Wait for scene to be loaded
        yield return null;
        GameManager.Game = new Game();
        new LoadManager(null);
        Menu menu = GameManager.GameUI.OpenMenu("Menu", false);
        MenuTab tab = menu.AddTab("Items");
        MenuOptions options = tab.AddOptions(false);
        
        // Same flow as the item test, but iterating Game.furniture and adding each piece as an
        // entry.
        foreach(Furniture furniture in GameManager.Game.furniture) {
            options.AddEntry(furniture, false);
        }
        
        Assert.Greater(options.entries.Count, 0);
    }
}
