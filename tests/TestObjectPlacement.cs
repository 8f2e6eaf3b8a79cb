/*
 * Drives the furniture placement flow in play mode, one coroutine test per behaviour: choosing a
 * table from the asset menu, cancelling, placing, picking it up again, moving, rotating, and being
 * marked invalid when hemmed in. Every test loads the TestObjectPlacement scene and waits before
 * looking anything up, so the load can take effect. All but the last test then swap the player's
 * input for an NSubstitute substitute, open the asset menu and click the table entry. Input is
 * scripted by changing what the substitute returns between yields, so each value is seen by the
 * frames that follow. Those six end by calling CancelObjectPlacement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TestTools;
using NUnit.Framework;
using UnityEngine.SceneManagement;
using NSubstitute;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using InControl;

[TestFixture]
public class TestObjectPlacement
{
    /// <summary>
    /// Runs before each test and loads the empty scene; the LoadScene inside each test then
    /// replaces it.
    /// </summary>
    [SetUp]
    public void Setup()
    {
        SceneManager.LoadScene("TestEmpty");
    }

    [UnityTest]
    public IEnumerator Start_Placing_A_Table()
    {
        Debug.Log("Start_Placing_A_Table");
        // LoadScene takes effect on the next frame, which is why a yield comes before
        // FindObjectOfType.
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        var player = GameObject.FindObjectOfType<Player>();
        // Until a member is configured, the substitute returns false, zero or the enum's default,
        // so the player starts with no input. It is also handed to movement through SetInput, by
        // reference to the player's field.
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        // Finds the Furniture tab, then contents whose runtime type is exactly MenuOptions (a
        // subclass fails the GetType test), then every entry whose label matches, and clicks each
        // match. If nothing matches, nothing is clicked.
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            // Labels hold translated text, so the table's id goes through
                            // Translator before the comparison.
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        // Gives the click one frame to take effect before the check.
        yield return null;
        // Instantiate appends "(Clone)" to the prefab name. If the prefab is named Table, the held
        // object must be named Table(Clone).
        Assert.IsTrue(player.objectToPlace.name == GameManager.Game.Furniture["furniture"]["table"].prefab.name + "(Clone)");
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Cancel_Placing_A_Table()
    {
        Debug.Log("Cancel_Placing_A_Table");
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        var player = GameObject.FindObjectOfType<Player>();
        player.canCancelFurniturePlacement = true;
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        yield return null;
        // Cancel_Up reports true on every later frame, not just one; after the next frame the
        // player must hold nothing.
        player.input.Cancel_Up().Returns(true);
        yield return null;
        Assert.IsTrue(player.objectToPlace == null);
        // Called even after a cancel, so this test ends the same way as the others.
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Placing_A_Table()
    {
        Debug.Log("Placing_A_Table");
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        var player = GameObject.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        yield return null;
        // Sets the table half a unit along world z from the player before confirming; a player at
        // (2,0,3) puts it at (2,0,3.5).
        player.objectToPlace.transform.position = player.transform.position + new Vector3(0, 0, 0.5f);
        // With Interact_Up true, one frame later the held reference must be null and a table clone
        // must exist.
        player.input.Interact_Up().Returns(true);
        yield return null;
        // GameObject.Find matches active objects by name, so the placed clone must be active to be
        // found.
        Assert.IsTrue(player.objectToPlace == null && GameObject.Find(GameManager.Game.Furniture["furniture"]["table"].prefab.name + "(Clone)") != null);
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Pick_Up_Table_After_Placing()
    {
        Debug.Log("Pick_Up_Table_After_Placing");
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        var player = GameObject.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        yield return null;
        // Reports the input as an InControl device binding before any press is scripted.
        player.input.InputType().Returns(BindingSourceType.DeviceBindingSource);
        // Interact_Up is true for exactly one frame to place the table, then reset so the next
        // read is false.
        player.input.Interact_Up().Returns(true);
        yield return null;
        player.input.Interact_Up().Returns(false);
        // Leaves 0.2 s between the place press and the pick-up press.
        yield return new WaitForSeconds(0.2f);
        // Alternate_Up and Alternate_Tapped are true together for one frame, then cleared. The
        // pick-up shows as the table clone being held again after another 0.2 s.
        player.input.Alternate_Up().Returns(true);
        player.input.Alternate_Tapped().Returns(true);
        yield return null;
        player.input.Alternate_Up().Returns(false);
        player.input.Alternate_Tapped().Returns(false);
        yield return new WaitForSeconds(0.2f);
        Assert.IsTrue(player.objectToPlace.name == GameManager.Game.Furniture["furniture"]["table"].prefab.name + "(Clone)");
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Pick_Table_From_Menu_And_Position_It()
    {
        Debug.Log("Pick_Table_From_Menu_And_Position_It");
        SceneManager.LoadScene("TestObjectPlacement");
        // Waits 0.1 s, not a single frame, before looking up the player.
        yield return new WaitForSeconds(0.1f);
        var player = GameObject.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        yield return new WaitForSeconds(0.1f);
        player.input.InputType().Returns(BindingSourceType.DeviceBindingSource);
        var cachedPos = player.objectToPlace.transform.position;
        // Holds the left stick at -1 until the table is at least one unit from where it started.
        // Moving straight along x from x=0, the loop ends once x reaches -1.
        while (Vector3.Distance(cachedPos, player.objectToPlace.transform.position) < 1)
        {
            player.input.LeftStickX().Returns(-1);
            yield return null;
        }
        // Resets the stick so it no longer drives the object during cleanup.
        player.input.LeftStickX().Returns(0);
        Assert.IsTrue(cachedPos != player.objectToPlace.transform.position);
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Pick_Table_From_Menu_And_Rotate_It()
    {
        Debug.Log("Pick_Table_From_Menu_And_Rotate_It");
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        var player = GameObject.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);
        var menu = GameManager.GameUI.OpenAssetMenu();
        foreach (var tab in menu.tabs)
        {
            if (tab.label.text == "Furniture")
            {
                foreach (var content in tab.contents)
                {
                    if (content.GetType() == typeof(MenuOptions))
                    {
                        var options = (MenuOptions)content;
                        foreach (var entry in options.entries)
                        {
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id))
                            {
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }
        yield return null;
        player.input.InputType().Returns(BindingSourceType.DeviceBindingSource);
        var cachedEuler = player.objectToPlace.transform.eulerAngles;
        // Loops until yaw has grown by at least 5 degrees; a cached 90 ends at 95 or more.
        // eulerAngles.y already lies in 0 to 360, so Abs leaves it unchanged. RightStickX is set
        // after the first yield, so the first frame runs with the stick at 0.
        while (Mathf.Abs(player.objectToPlace.transform.eulerAngles.y) < cachedEuler.y + 5)
        {
            yield return null;
            player.input.RightStickX().Returns(1);
        }
        Assert.IsTrue(cachedEuler.y < player.objectToPlace.transform.eulerAngles.y);
        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Display_Invalid_When_Surrounded()
    {
        Debug.Log("Display_Invalid_When_Surrounded");
        SceneManager.LoadScene("TestObjectPlacement");
        yield return null;
        // Turns on every direct child of the scene's Objects root.
        var objects = GameObject.Find("Objects");
        for (int i = 0; i < objects.transform.childCount; i++)
        {
            objects.transform.GetChild(i).gameObject.SetActive(true);
        }
        yield return null;
        // FindObjectsOfType returns only active objects, so this lookup has to come after the
        // activation above.
        var shopObjects = GameObject.FindObjectsOfType<ShopObject>();
        foreach (var shopObject in shopObjects)
        {
            // Each shop object registers its listeners and fires onPlaced. Every one not named
            // like the table prefab is then switched off, so the table stands alone. Scene objects
            // carry no "(Clone)" suffix, so the bare prefab name matches.
            shopObject.AddListeners();
            shopObject.interactable.onPlaced.Invoke();
            if (shopObject.name != GameManager.Game.Furniture["furniture"]["table"].prefab.name)
            {
                shopObject.gameObject.SetActive(false);
            }
        }
        yield return null;
        Display table = null;
        // Searches only active displays, which leaves the table; table stays null if no name
        // matches.
        foreach (var display in GameObject.FindObjectsOfType<Display>())
        {
            if (display.name == GameManager.Game.Furniture["furniture"]["table"].prefab.name)
            {
                table = display;
            }
        }
        // A table standing alone should be valid. Here an invalid one only logs an error; the
        // assertion comes later.
        if (!table.interactable.isValid)
        {
            Debug.LogError("Table is invalid when it should not be invalid");
        }
        // The array found earlier still holds the objects that were switched off, so each can be
        // turned back on around the table.
        foreach (var shopObject in shopObjects)
        {
            shopObject.gameObject.SetActive(true);
        }
        // With its neighbours back, the accessibility check runs; one frame later the table must
        // be flagged invalid.
        table.IsAccessible();
        yield return null;
        Assert.IsTrue(!table.interactable.isValid);
    }

}
