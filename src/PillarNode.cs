using UnityEngine;

// A support on a corner of the grid, chosen and turned by Layout.UpdatePillar after the walls around it
public class PillarNode : Node
{
    public Quaternion rotation;

    public PillarNode(string id, int x, int y, GameObject prefab) : this(id, x, y, prefab, Quaternion.identity, Vector3.zero) { }

    public PillarNode(string id, int x, int y, GameObject prefab, Quaternion rotation) : this(id, x, y, prefab, rotation, Vector3.zero) { }

    public PillarNode(string id, int x, int y, GameObject prefab, Vector3 offset) : this(id, x, y, prefab, Quaternion.identity, offset) { }

    public PillarNode(string id, int x, int y, GameObject prefab, Quaternion rotation, Vector3 offset) : base(id, prefab)
    {
        this.rotation = rotation;
        Spawn(x, y, rotation, offset);
    }
}
