/// <summary>
/// Eases the game after loading. When a payment objective exists, its multiplier is set to 0.8 and
/// its HUD is refreshed. The quality bonus becomes 0.2. Item buy and order prices, and any nonzero
/// crafting time, drop to 80%, truncated to int, so a buyprice of 15 becomes 12. Nonzero furniture
/// capacity rises by a quarter, so 10 becomes 12. basetimeperday grows by 25%, so 400 becomes 500.
/// </summary>
public class EasyScenario : Scenario
{
    public override void PreLoad()
    {
    }

    public override void PostLoad()
    {
        if (GameManager.Game.objectives.ContainsKey("payment"))
        {
            var p = (PaymentObjective)GameManager.Game.objectives["payment"];
            p.SetMultiplier(0.8f);
            p.UpdateHUD();
        }

        GameManager.Game.PERCENTAGE_BONUS_PER_QUALITY = 0.2f;

        foreach (var item in GameManager.Game.items)
        {
            item.buyprice = (int)(item.buyprice * 0.8f);
            item.orderprice = (int)(item.orderprice * 0.8f);

            if (item.craftingtime != 0)
                item.craftingtime = item.craftingtime * 0.8f;
        }

        foreach (var furniture in GameManager.Game.furniture)
        {
            if (furniture.capacity != 0)
                furniture.capacity = (int)(furniture.capacity * 1.25);
        }

        GameManager.Game.basetimeperday = (int)(GameManager.Game.basetimeperday * 1.25f);
    }

    public override void Start()
    {
        base.Start();
    }
}
