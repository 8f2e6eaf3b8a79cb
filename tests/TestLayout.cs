/*
 * Play-mode tests for the shop grid in the TestLayout scene: they buy a floor tile or toggle walls
 * and then check which node types and pillar prefabs the grid produces. SetUp saves the base setup
 * option before loading the scene, and each test yields frame by frame until GameManager.initdone
 * is true before touching the grid. The tile tests place a bought FloorNode at (11, 11) and call
 * UpdateTile, expecting walls on the four sides and pillars on the four diagonals. The wall tests
 * find the first pillar column in row 0 with FindXOffset, toggle walls around the cell (2+offset,
 * 2) and read the support prefab chosen for it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using NUnit.Framework;
using UnityEngine;
using UnityEngine.TestTools;
using UnityEngine.SceneManagement;

[TestFixture]
public class TestLayout {
    [SetUp]
    public void Setup() {
        // The option is saved before LoadScene, so it is already stored when the new scene
        // initialises.
        App.Options.SaveString("setup", "base");
        SceneManager.LoadScene("TestLayout");
    }

    [UnityTest]
    public IEnumerator BuyTile() {
        Debug.Log("BuyTile");

        // Grid and shop data are used only after initdone becomes true, and the loop checks it
        // once per frame.
        while (!GameManager.initdone)
        {
            yield return null;
        }

        var pos = new Position(11, 11);
        // The node is written straight into the grid array, so UpdateTile must follow for the
        // surrounding nodes to be derived from it.
        GameManager.Shop.Grid.nodes[pos.x, pos.y] = new FloorNode(string.Empty ,pos.x ,pos.y, GameManager.Shop.Grid.selectedfloor.obj, true, true);
        GameManager.Shop.Grid.UpdateTile(pos);

        Assert.IsTrue(GameManager.Shop.Grid.nodes[pos.x, pos.y].bought);
    }

    [UnityTest]
    public IEnumerator AreWallsPlacedAfterBuy() {
        Debug.Log("AreWallsPlacedAfterBuy");

        while (!GameManager.initdone)
        {
            yield return null;
        }
        
        var pos = new Position(11, 11);
        GameManager.Shop.Grid.nodes[pos.x, pos.y] = new FloorNode(string.Empty ,pos.x ,pos.y, GameManager.Shop.Grid.selectedfloor.obj, true, true);
        GameManager.Shop.Grid.UpdateTile(pos);

        // Left, Right, Up and Down are the orthogonal neighbours of (11, 11), and all four must
        // have become walls.
        Assert.IsTrue(GameManager.Shop.Grid.GetNode(pos.Left) is WallNode
                      && GameManager.Shop.Grid.GetNode(pos.Right) is WallNode
                      && GameManager.Shop.Grid.GetNode(pos.Up) is WallNode
                      && GameManager.Shop.Grid.GetNode(pos.Down) is WallNode);
    }

    [UnityTest]
    public IEnumerator ArePillarsPlacedAfterBuy() {
        Debug.Log("ArePillarsPlacedAfterBuy");

        while (!GameManager.initdone)
        {
            yield return null;
        }
        
        var pos = new Position(11, 11);
        GameManager.Shop.Grid.nodes[pos.x, pos.y] = new FloorNode(string.Empty ,pos.x ,pos.y, GameManager.Shop.Grid.selectedfloor.obj, true, true);
        GameManager.Shop.Grid.UpdateTile(pos);

        // The diagonal cells (10,10), (10,12), (12,12) and (12,10) are read directly from the
        // array and must all be pillars.
        Assert.IsTrue(GameManager.Shop.Grid.nodes[pos.x - 1, pos.y - 1] is PillarNode
                      && GameManager.Shop.Grid.nodes[pos.x - 1, pos.y +  1] is PillarNode
                      && GameManager.Shop.Grid.nodes[pos.x + 1, pos.y + 1] is PillarNode
                      && GameManager.Shop.Grid.nodes[pos.x + 1, pos.y - 1] is PillarNode);
    }

    /// <summary>
    /// Scans row 0 across the setup's actual width and returns the column of the first PillarNode,
    /// or 0 when none is found, so wall positions then count from the left edge.
    /// </summary>
    private int FindXOffset() {
        
        Debug.Log("FindXOffset");
        
        Node[,] nodes = GameManager.Shop.Grid.nodes;

        for (var i = 0; i < GameManager.Game.currentsetup.actualwidth; i++) {

            if(nodes[i, 0] != null && nodes[i, 0] is PillarNode) {
                
                return i;
            
            }
        }
        return 0;
    }

    [UnityTest]
    public IEnumerator PlaceWall() {
        Debug.Log("PlaceWall");

        while (!GameManager.initdone)
        {
            yield return null;
        }

        var offset = FindXOffset();

        // The wall sits two columns right of the first pillar, in row 1; with an offset of 4 that
        // is (6, 1), and the nodes reported by Up and Down must be pillars.
        var pos = new Position(2 + offset, 1);
        GameManager.Shop.Grid.ToggleWall(pos, false);

        Assert.IsTrue(GameManager.Shop.Grid.GetNode(pos) is WallNode 
                      && GameManager.Shop.Grid.GetNode(pos.Up) is PillarNode
                      && GameManager.Shop.Grid.GetNode(pos.Down) is PillarNode);
        
    }

    // P indicates Pillar
    // W indicates no Pillar on any present sides
    // T indicates Pillar on any present sides
    // PW

    [UnityTest]
    public IEnumerator IsCornerPillarPlaced() {
        Debug.Log("IsCornerPillarPlaced");

        while (!GameManager.initdone)
        {
            yield return null;
        }

        var offset = FindXOffset();

        // Walls at (2+offset, 1) and (3+offset, 2) neighbour the pillar cell (2+offset, 2) at y-1
        // and x+1, and with these two the pillar's prefab name must contain Support1.
        var pos1 = new Position(2 + offset, 1);
        GameManager.Shop.Grid.ToggleWall(pos1, false);

        var pos2 = new Position(3 + offset, 2);
        GameManager.Shop.Grid.ToggleWall(pos2, false);

        Assert.IsTrue(GameManager.Shop.Grid.nodes[2 + offset, 2].prefab.name.Contains("Support1"));
    }

    //  P
    // PT

    [UnityTest]
    public IEnumerator IsTriplePillarPlaced() {
        Debug.Log("IsTriplePillarPlaced");
        
        while (!GameManager.initdone)
        {
            yield return null;
        }

        var offset = FindXOffset();

        var pos1 = new Position(2 + offset, 1);
        GameManager.Shop.Grid.ToggleWall(pos1, false);

        var pos2 = new Position(3 + offset, 2);
        GameManager.Shop.Grid.ToggleWall(pos2, false);

        // A third wall at x-1 of the same pillar cell moves the expected prefab to Support2.
        var pos3 = new Position(1 + offset, 2);

        GameManager.Shop.Grid.ToggleWall(pos3, false);

        Assert.IsTrue(GameManager.Shop.Grid.nodes[2 + offset, 2].prefab.name.Contains("Support2"));
    }

    //  P
    // PT
    //  P

    [UnityTest]
    public IEnumerator IsQuadPillarPlaced() {
        Debug.Log("IsQuadPillarPlaced");

        while (!GameManager.initdone)
        {
            yield return null;
        }

        var offset = FindXOffset();

        var pos1 = new Position(2 + offset, 1);
        GameManager.Shop.Grid.ToggleWall(pos1, false);

        var pos2 = new Position(3 + offset, 2);
        GameManager.Shop.Grid.ToggleWall(pos2, false);

        var pos3 = new Position(1 + offset, 2);
        GameManager.Shop.Grid.ToggleWall(pos3, false);

        // The fourth wall, at y+1, surrounds the pillar cell on all four sides, and the expected
        // prefab becomes Support3.
        var pos4 = new Position(2 + offset, 3);
        GameManager.Shop.Grid.ToggleWall(pos4, false);

        Assert.IsTrue(GameManager.Shop.Grid.nodes[2 + offset, 2].prefab.name.Contains("Support3"));
    }
}
