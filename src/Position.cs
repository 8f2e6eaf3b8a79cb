// A cell of the shop-builder grid (node coordinates, or tile coordinates for the selector); a value, usable as a dictionary key
public struct Position
{
    public int x, y;

    public Position(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public Position Left { get { return new Position(x - 1, y); } }
    public Position Right { get { return new Position(x + 1, y); } }
    public Position Up { get { return new Position(x, y + 1); } }
    public Position Down { get { return new Position(x, y - 1); } }
}
