using System.Collections.Generic;
using UnityEngine;

// A wall on an edge of the grid; its children tagged "MountingPoint" are where wall furniture (shelves) hangs
public class WallNode : Node
{
    readonly bool rotated;
    readonly List<Vector3> mounts = new List<Vector3>();

    public WallNode(string id, int x, int y) : this(id, x, y, GameManager.Game.Furniture["wall"][id].prefab) { }

    public WallNode(string id, int x, int y, GameObject prefab) : base(id, prefab)
    {
        rotated = x % 2 == 0;
        Spawn(x, y, EdgeRotation(x), Vector3.zero);
        foreach (Transform child in instantiated.transform)
        {
            if (child.CompareTag("MountingPoint"))
            {
                mounts.Add(child.position);
            }
        }
        // The node is put into the grid after this constructor: the fence on this edge must hide now
        if (GameManager.Shop.Grid != null)
        {
            GameManager.Shop.Grid.UpdateFence(new Position(x, y), true);
        }
    }

    // Marks the shelves hanging on this wall valid or invalid (positions kept, so it works after the wall is gone)
    public void ValidateShelves(bool dir)
    {
        foreach (Vector3 mount in mounts)
        {
            GameManager.Shop.Grid.ValidateShelves(mount, rotated, dir);
        }
    }
}
