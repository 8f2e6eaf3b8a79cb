using UnityEngine;

// The edit-mode cursor on the grid: the tile under the mouse (or the view centre, or moved tile by tile with the d-pad)
public class Selector
{
    const float EDGE = 0.25f; // the part of a tile near an edge that picks the wall instead of the tile

    static Plane ground = new Plane(Vector3.up, 0);

    public Transform transform;
    public Position position; // tile coordinates
    public Position nodeposition; // node of that tile
    Position gridposition; // node under the cursor: the tile or one of its edges
    GameObject grid;

    public Selector(GameObject grid)
    {
        this.grid = grid;
        transform = new GameObject("Selector").transform;
        transform.gameObject.SetActive(false);
    }

    public Position GetGridPosition()
    {
        return gridposition;
    }

    public void Move(Vector3 screenPos)
    {
        Point(Camera.main.ScreenPointToRay(screenPos), true);
    }

    // The camera pans with the left stick: select the tile at the centre of the view
    public void ControllerMove()
    {
        Transform cam = Camera.main.transform;
        Point(new Ray(cam.position, cam.forward), false);
    }

    public void DPadMove(Position tile)
    {
        Select(tile, false, 0f, 0f);
    }

    public void Toggle(bool show)
    {
        grid.SetActive(show);
        transform.gameObject.SetActive(show);
    }

    void Point(Ray ray, bool edges)
    {
        float enter;
        if (!ground.Raycast(ray, out enter))
        {
            return;
        }
        Vector3 point = ray.GetPoint(enter);
        Position tile = new Position(Mathf.FloorToInt(point.x), Mathf.FloorToInt(point.z));
        Select(tile, edges, point.x - tile.x, point.z - tile.y);
    }

    // left/down: where in the tile the cursor is (0..1 from its left and lower edge)
    void Select(Position tile, bool edges, float left, float down)
    {
        position = tile;
        nodeposition = new Position(tile.x * 2 + 1, tile.y * 2 + 1);
        gridposition = nodeposition;
        float nearest = Mathf.Min(Mathf.Min(left, 1 - left), Mathf.Min(down, 1 - down));
        if (edges && nearest < EDGE)
        {
            if (nearest == left) gridposition = nodeposition.Left;
            else if (nearest == 1 - left) gridposition = nodeposition.Right;
            else if (nearest == down) gridposition = nodeposition.Down;
            else gridposition = nodeposition.Up;
        }
        transform.position = new Vector3(gridposition.x / 2f, 0f, gridposition.y / 2f);
    }
}
