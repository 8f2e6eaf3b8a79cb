/*
 * Runs two play-mode tests that place a table from the asset menu using simulated input. Each test
 * loads the display scene, gives the player an NSubstitute input, and opens the asset menu. It
 * then clicks the Furniture tab entry whose label matches the translated table id. Next it
 * positions the object being placed and reports one interact release. Finally it checks that
 * placement finished and a spawned copy of the prefab exists.
 */
using System;
using UnityEngine;
using UnityEditor;
using UnityEngine.SceneManagement;
using UnityEngine.TestTools;
using UnityEngine.Events;
using UnityEditor.Events;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NSubstitute;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEditor.SceneManagement;
using UnityEditor.Experimental.SceneManagement;

[TestFixture]
public class TestDisplay{
    //Before every test, begin from a new Unity scene
    [SetUp]
    public void Setup()
    {
        //delete all saves
        PlayerPrefs.DeleteAll();
        
        // Setup wipes saved PlayerPrefs and starts from the empty scene; each test then loads the
        // scene it needs itself.
        SceneManager.LoadScene("TestEmpty");
    }

    [UnityTest]
    public IEnumerator Can_Place_1_Slot_Table(){
        UnityEngine.Debug.Log("Can_Place_1_Slot_Table");
        SceneManager.LoadScene("TestDisplay");
        
        // LoadScene only takes effect on a later frame, so waiting one frame lets FindObjectOfType
        // find the new scene's Player.
        yield return null;

        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        // The substitute's methods return false until configured, so nothing reads as pressed
        // until the test says so.
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);

        Menu menu = GameManager.GameUI.OpenAssetMenu();
        
        foreach (MenuTab tab in menu.tabs){
            if (tab.label.text == "Furniture"){
                foreach (MenuContent MC in tab.contents){
                    if (MC.GetType() == typeof(MenuOptions)){
                        MenuOptions MO = (MenuOptions)MC;
                        foreach (MenuOptionEntry entry in MO.entries){
                            UnityEngine.Debug.Log(entry.label.text);
                            // Every entry whose label equals the translated id is clicked; if none
                            // match, objectToPlace stays unset and the position line below fails.
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["table"].id)){
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }

        // One frame passes so the click's result is in place before objectToPlace is dereferenced.
        yield return null;

        player.objectToPlace.transform.position = new Vector3(0f, 0f, 1.5f);
        // Interact_Up returns true for the next frame only, and is switched back after that frame
        // so the release is seen just once.
        player.input.Interact_Up().Returns(true);

        // Wait until next frame
        yield return null;

        player.input.Interact_Up().Returns(false);
 
        // Assert that the table is no longer placing and exists
        Assert.IsTrue( player.objectToPlace == null 
            && GameObject.Find(GameManager.Game.Furniture["furniture"]["table"].prefab.name + "(Clone)") != null
        );

        player.CancelObjectPlacement();
    }

    [UnityTest]
    public IEnumerator Can_Place_2_Slot_Table(){
        UnityEngine.Debug.Log("Can_Place_2_Slot_Table");
        SceneManager.LoadScene("TestDisplay");
        
        yield return null;

        Player player = UnityEngine.Object.FindObjectOfType<Player>();
        player.input = Substitute.For<IPlayerInput>();
        player.movement.SetInput(ref player.input);

        Menu menu = GameManager.GameUI.OpenAssetMenu();
        
        foreach (MenuTab tab in menu.tabs){
            if (tab.label.text == "Furniture"){
                foreach (MenuContent MC in tab.contents){
                    if (MC.GetType() == typeof(MenuOptions)){
                        MenuOptions MO = (MenuOptions)MC;
                        foreach (MenuOptionEntry entry in MO.entries){
                            // Same lookup as the one-slot test, keyed on tableLarge instead of
                            // table.
                            if (entry.label.text == Translator.Translate(GameManager.Game.Furniture["furniture"]["tableLarge"].id)){
                                entry.onClick.Invoke();
                            }
                        }
                    }
                }
            }
        }

        yield return null;

        player.objectToPlace.transform.position = new Vector3(0f, 0f, 1.5f);
        player.input.Interact_Up().Returns(true);

        // Wait until next frame
        yield return null;

        player.input.Interact_Up().Returns(false);
 
        // Assert that the table is no longer placing and exists
        Assert.IsTrue( player.objectToPlace == null 
            && GameObject.Find(GameManager.Game.Furniture["furniture"]["tableLarge"].prefab.name + "(Clone)") != null
        );

        player.CancelObjectPlacement();
    }
}
