/*
 * Makes the game harder after loading. The payment multiplier rises to 1.3, item and furniture
 * prices go up, and craftable items take twice as long. Furniture holds less, and each day is cut
 * to three quarters.
 */
using Shopkeeper;

public class HardScenario : Scenario
{
    public override void PreLoad()
    {
    }

    public override void PostLoad()
    {
        if (GameManager.Game.objectives.ContainsKey("payment"))
        {
            var p = (PaymentObjective)GameManager.Game.objectives["payment"];
            p.SetMultiplier(1.3f);
            p.UpdateHUD();
        }

        // Set to 5, against 0.2 in the easy scenario.
        GameManager.Game.PERCENTAGE_BONUS_PER_QUALITY = 5f;

        foreach (var item in GameManager.Game.items)
        {
            item.buyprice = (int)(item.buyprice * 1.1f);
            item.orderprice = (int)(item.orderprice * 1.3f);
            // Only items with a crafting time get the doubled time and doubled firstlevelamount.
            if (item.craftingtime != 0)
            {
                item.craftingtime = item.craftingtime * 2f;
                item.firstlevelamount = (int)(item.firstlevelamount * 2f);
            }
        }

        foreach (var furniture in GameManager.Game.furniture)
        {
            // Sell price comes from the unscaled buy price, so this must run before the next line
            // raises buyprice. A buyprice of 100 gives a sellprice of 80 and a new buyprice of
            // 120.
            furniture.sellprice = (int)(furniture.buyprice * 0.8f);
            furniture.buyprice = (int)(furniture.buyprice * 1.2f);

            if (furniture.capacity != 0)
                furniture.capacity = (int)(furniture.capacity * 0.75);
        }

        GameManager.Game.basetimeperday = (int)(GameManager.Game.basetimeperday * .75f);
    }

    public override void Start()
    {
        base.Start();
    }
}
