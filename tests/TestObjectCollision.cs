/*
 * Play-mode coroutine tests for placing a table: whether the Player's placement check reports a
 * spot as valid or invalid, and how many items its awareness counts. Each test loads the scene
 * named after this class, waits a frame, finds the Player, clones the table prefab and hands it to
 * PlaceObject. The test then moves the object being placed, or puts an obstacle on it, and lets
 * frames pass. After that it reads checkCollision.IsValid or awareness.inRange. The order of
 * loading, waiting, then placing matters, because the Player only exists once the scene load has
 * finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using NUnit;
using NUnit.Framework;
using NSubstitute;

[TestFixture]
public class TestObjectCollision
{
	/*
	    
        Test list

            - Items placed on the floor are valid.
            - Items placed on another item are not valid.
            - Items placed on a wall are not valid.
            - Items placed in the player are not valid.

            - Awareness script counts placed items.
     */

    [SetUp]
    public void Setup() {
        // Loads an empty scene as a baseline; each test below then replaces it with its own scene.
        SceneManager.LoadScene ( "TestEmpty" );
    }

    [UnityTest]
    public IEnumerator Awareness_Counts_Zero_When_Placing_Object()
    {
        Debug.Log("Awareness_Counts_Zero_When_Placing_Object");
        // The scene name is the class name, TestObjectCollision, so renaming the class needs a
        // scene of the same name.
        SceneManager.LoadScene ( this.GetType().Name );

        // LoadScene finishes on a later frame; without this yield, FindObjectOfType would search
        // the old scene and return null.
        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        // Only starts placement; nothing confirms it here, so no item should count as in range.
        player.PlaceObject(go);

        yield return null;

        // AreEqual takes the expected value first, but the comparison is equal either way.
        Assert.AreEqual(player.awareness.inRange.Count, 0);
    }

    [UnityTest]
    public IEnumerator Awareness_Counts_One_When_Object_Is_Placed()
    {
        Debug.Log("Awareness_Counts_One_When_Object_Is_Placed");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        // Swaps the player's input for an NSubstitute mock so the test can script button presses.
        player.input = Substitute.For<IPlayerInput>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        // The dictionary lookups throw if either key is missing. A DeepCopy is assigned so the
        // placed table does not share data with the game's catalogue entry.
        go.furniture = GameManager.Game.Furniture["furniture"]["table"].DeepCopy();
        player.PlaceObject(go);

        yield return null;

        player.objectToPlace.transform.position = new Vector3(0.0f, 0.0f, 1.5f);
        // Interact_Up is set to return true for one frame and then set back to false, so the press
        // spans a single frame.
        player.input.Interact_Up().Returns(true);

        yield return null;

        player.input.Interact_Up().Returns(false);

        yield return null;
        Assert.AreEqual(player.awareness.inRange.Count, 1);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Valid_When_Not_Obstructed()
    {
        Debug.Log("Table_Placement_Valid_When_Not_Obstructed");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        // Placement goes through GameManager.Player, but the asserts read the Player found above,
        // so the test relies on the two being the same object.
        GameManager.Player.PlaceObject(go);

        yield return null;
        player.objectToPlace.transform.position = new Vector3(0.0f, 0.0f, 1.5f);

        yield return null;

        // One frame after the move, the table should overlap nothing.
        Assert.IsTrue(player.objectToPlace.interactable.checkCollision.IsValid);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Invalid_When_Placed_On_Player()
    {
        Debug.Log("Table_Placement_Invalid_When_Placed_On_Player");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        GameManager.Player.PlaceObject(go);

        yield return null;
        // Puts the table inside the player's own position, so it overlaps the player.
        player.objectToPlace.transform.position = player.transform.position;

        yield return null;

        Assert.IsTrue(!player.objectToPlace.interactable.checkCollision.IsValid);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Invalid_When_Placed_On_Wall()
    {
        Debug.Log("Table_Placement_Invalid_When_Placed_On_Wall");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        GameManager.Player.PlaceObject(go);

        // Waits in real time rather than a single frame, giving physics more than one step to
        // register an overlap.
        yield return new WaitForSeconds(0.1f);
        var wall = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SpreadsheetObjects/Structure/Wall/Kit0_Wall0"));
        // The wall is moved onto the table being placed, so the two overlap.
        wall.transform.position = player.objectToPlace.transform.position;

        yield return new WaitForSeconds(0.1f);

        Assert.IsTrue(!player.objectToPlace.interactable.checkCollision.IsValid);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Invalid_When_Placed_On_Table()
    {
        Debug.Log("Table_Placement_Invalid_When_Placed_On_Table");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        GameManager.Player.PlaceObject(go);

        yield return new WaitForSeconds(0.1f);
        // Loaded as a plain GameObject, this second table acts only as an obstacle and is not
        // handed to the player.
        var table = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));
        table.transform.position = player.objectToPlace.transform.position;

        yield return new WaitForSeconds(0.1f);

        Assert.IsTrue(!player.objectToPlace.interactable.checkCollision.IsValid);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Valid_On_Floor()
    {
        Debug.Log("Table_Placement_Valid_On_Floor");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));

        yield return null;

        GameManager.Player.PlaceObject(go);
        player.objectToPlace.transform.position = new Vector3(0.0f, 0.0f, 2.0f);

        yield return null;

        Assert.IsTrue(player.objectToPlace.interactable.checkCollision.IsValid);
    }

    [UnityTest]
    public IEnumerator Table_Placement_Invalid_Off_Floor()
    {
        Debug.Log("Table_Placement_Invalid_Off_Floor");
        SceneManager.LoadScene ( this.GetType().Name );

        yield return null;

        var player = GameObject.FindObjectOfType<Player>();
        // Translate defaults to the player's local space, so the player moves 20 units along its
        // own forward axis.
        player.transform.Translate(new Vector3(0.0f, 0.0f, 20.0f));
        var go = GameObject.Instantiate(Resources.Load<ShopObject>("Prefabs/SpreadsheetObjects/Furniture/Furniture/Kit0_Table"));

        yield return null;

        GameManager.Player.PlaceObject(go);
        // Puts the table 2 units behind the player along world z.
        go.transform.position = player.transform.position + new Vector3(0.0f, 0.0f, -2.0f);

        yield return null;
        // Sets the position again after the frame; the assert runs in this same frame with no
        // further yield.
        go.transform.position = player.transform.position + new Vector3(0.0f, 0.0f, -2.0f);
        Assert.IsTrue(!player.objectToPlace.interactable.checkCollision.IsValid);
    }
}
