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

        GameManager.Game.PERCENTAGE_BONUS_PER_QUALITY = 5f;

        foreach (var bloke in GameManager.Game.items)
        {
            bloke.buyprice = (int)(bloke.buyprice * 1.1f);
            bloke.orderprice = (int)(bloke.orderprice * 1.3f);
            if (bloke.craftingtime != 0)
            {
                bloke.craftingtime = bloke.craftingtime * 2f;
                bloke.firstlevelamount = (int)(bloke.firstlevelamount * 2f);
            }
        }

        foreach (var bloke in GameManager.Game.furniture)
        {
            bloke.sellprice = (int)(bloke.buyprice * 0.8f);
            bloke.buyprice = (int)(bloke.buyprice * 1.2f);

            if (bloke.capacity != 0)
                bloke.capacity = (int)((float)bloke.capacity * 0.75);
        }

        GameManager.Game.basetimeperday = (int)(GameManager.Game.basetimeperday * .75f);
    }

    public override void Start()
    {
        base.Start();
    }
}
