using UnityEngine;

// A cell of the shop-builder grid: node (x, y) stands at world (x/2, 0, y/2); odd/odd = floor tile, odd/even or even/odd = wall edge, even/even = pillar corner
public abstract class Node
{
    public string id;
    public bool bought;
    public bool candestroy = true;
    public GameObject prefab;
    public GameObject instantiated;

    protected Node(string id, GameObject prefab)
    {
        this.id = id;
        this.prefab = prefab;
    }

    protected void Spawn(int x, int y, Quaternion rotation, Vector3 offset)
    {
        instantiated = GameObject.Instantiate(prefab, new Vector3(x / 2f, 0f, y / 2f) + offset, rotation);
    }

    // An edge with an even x runs along z, one with an odd x along x
    protected static Quaternion EdgeRotation(int x)
    {
        return x % 2 == 0 ? Quaternion.Euler(0, 90, 0) : Quaternion.identity;
    }

    // Removes the instance only: the node keeps its data (Layout.Revert rebuilds from it)
    public void Destroy()
    {
        GameObject.Destroy(instantiated);
    }
}
