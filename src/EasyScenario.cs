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

        foreach (var bloke in GameManager.Game.items)
        {
            bloke.buyprice = (int)(bloke.buyprice * 0.8f);
            bloke.orderprice = (int)(bloke.orderprice * 0.8f);

            if (bloke.craftingtime != 0)
                bloke.craftingtime = bloke.craftingtime * 0.8f;
        }

        foreach (var bloke in GameManager.Game.furniture)
        {
            if (bloke.capacity != 0)
                bloke.capacity = (int)((float)bloke.capacity * 1.25);
        }

        GameManager.Game.basetimeperday = (int)(GameManager.Game.basetimeperday * 1.25f);
    }

    public override void Start()
    {
        base.Start();
    }
}
