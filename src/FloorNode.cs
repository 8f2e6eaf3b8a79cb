using UnityEngine;

// A floor tile of the grid; "buyable" with the BuyableTile prefab is a tile not yet bought
public class FloorNode : Node
{
    int x, y;

    public FloorNode(string id, int x, int y, GameObject prefab, bool bought, bool candestroy) : base(id, prefab)
    {
        this.x = x;
        this.y = y;
        this.bought = bought;
        this.candestroy = candestroy;
        Spawn(x, y, Quaternion.identity, Vector3.zero);
    }

    // An edge of this tile holds a wall when exactly one of its two tiles is bought (outside the grid counts as not bought)
    public void UpdateWalls()
    {
        Layout layout = GameManager.Shop.Grid;
        Position tile = new Position(x, y);
        foreach (Position edge in new Position[] { tile.Left, tile.Right, tile.Up, tile.Down })
        {
            Node neighbour = layout.GetNode(new Position(2 * edge.x - x, 2 * edge.y - y));
            bool needswall = bought != (neighbour != null && neighbour.bought);
            Node current = layout.nodes[edge.x, edge.y];
            if (needswall && current == null)
            {
                layout.nodes[edge.x, edge.y] = new WallNode(layout.selectedwall.id, edge.x, edge.y, layout.selectedwall.obj);
            }
            else if (!needswall && current is WallNode)
            {
                layout.DestroyNode(edge);
            }
        }
    }
}
