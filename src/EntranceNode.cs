using UnityEngine;

// The double-wide entrance: one node (and one instance, standing at its first cell) kept in two edge cells, position and position + 2
public class EntranceNode : Node
{
    public Position position;

    public EntranceNode(string id, int x, int y, GameObject prefab, Layout layout) : base(id, prefab)
    {
        position = new Position(x, y);
        Spawn(x, y, EdgeRotation(x), Vector3.zero);
        layout.selectedentrance = id;
    }
}
