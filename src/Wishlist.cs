// One line of a buy or order list: item id, amount and the price per piece
public class Wishlist
{
    public string id;
    public int amount;
    public int price;

    public Wishlist(string id, int amount, bool isOrder = false)
    {
        this.id = id;
        this.amount = amount;
        price = isOrder ? GameManager.Game.Items[id].orderprice : GameManager.Game.Items[id].buyprice;
    }
}
