using System;

// A grid node as saved: its kind (class name), structure id, bought/destroyable flags and pillar rotation
[Serializable]
public class SaveNode
{
    public string type;
    public string id;
    public bool bought;
    public bool candestroy;
    public Vector3Serialized rotation;

    public SaveNode(Node node)
    {
        type = node.GetType().Name;
        id = node.id;
        bought = node.bought;
        candestroy = node.candestroy;
        if (node is PillarNode pillar) rotation = new Vector3Serialized(pillar.rotation.eulerAngles);
    }
}
