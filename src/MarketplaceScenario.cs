/*
 * Sets up the marketplace scenario. PreLoad switches off the seasonal and disaster events, the
 * hammer, plain tables and some objectives, and switches on this scenario's own objectives and
 * night-shopping event. PostLoad replaces every shop level's rewards and objectives with its own
 * unlock lists, appeal thresholds and customer targets, then locks the layout and replaces the
 * walls before running the base PostLoad. Start moves the calendar 25 days forward, ends any
 * active spring event and starts summer.
 */
using UnityEngine;

public class MarketplaceScenario : Scenario
{
    public override void PreLoad()
    {
        DisableEvents("spring,winter,war,bandits,fire,kingsDay,recession,economicBoom");
        DisableItems("hammer");
        DisableFurniture("table,tableLarge");
        DisableObjectives("netvalue4,netvalue5,surviveevent1");

        EnableObjectives("cashonhand3,innovation,marketplace");
        EnableEvents("shoppingNightMarketplace");
    }

    public override void PostLoad()
    {
        Debug.Log($"Marketplace scenario GO!");

        WipeAllShopLevelRewards();
        WipeAllShopLevelObjectives();

        SetAllAppealLevelThresholds(350, 100);
        SetAllAppealLevelDailyVisitors(10, 2);

        // Only level 1's unlocks are applied at once through DoUnlock; levels 2 to 5 only receive
        // their lists here.
        GetLevel(1)
            .SetUnlocks("table_kit2,tableLarge_kit2,basket,bouquet1,bread,grain,cheese,apple,meat,wood,silk")
            .DoUnlock();

        GetLevel(2)
            .SetUnlocks("cupboard_kit4,crate,barrel,vase,pallet,trashBin");

        GetLevel(3)
            .SetUnlocks("linen,tailoring,dress,tunic,chair,stool,palletLarge");

        GetLevel(4)
            .SetUnlocks("cupboardLarge_kit4,bouquet2,bouquet3");

        GetLevel(5)
            .SetUnlocks("shoes,trousers,clogs");

        UnlockFurniture("table_kit2,tableLarge_kit2,tableLarge_kit2,bouquet1");

        // Tweak customers required to level up to make up for higher customer counts
        GetLevel(1).requiredcustomers = 0; // Starting 
        GetLevel(2).requiredcustomers = 30;
        GetLevel(3).requiredcustomers = 100;
        GetLevel(4).requiredcustomers = 250;
        GetLevel(5).requiredcustomers = 500;
        GetLevel(6).requiredcustomers = 5000; // Maintenance Cap

        // The loop covers levels 1 through 5; level 6 keeps its own amount modifiers.
        for (int i = 1; i != 6; i++)
        {
            GetLevel(i).amountmodifier[0] = 5;
            GetLevel(i).amountmodifier[1] = 7;
        }

        RemoveTag("tunic", "starter");

        // Level 1's objective list repeats the cashonhand3, marketplace and innovation objectives
        // enabled in PreLoad.
        GetLevel(1).SetObjectives("netvalue3,sell4,cashonhand3,marketplace,innovation");

        GameManager.Player.canEditShopLayout = false;

        ReplaceAllWalls("kit1_wall3");

        base.PostLoad();
    }

    public override void Start()
    {
        base.Start();

        // Repeated after base.Start has run, so the layout is still locked once play begins.
        GameManager.Player.canEditShopLayout = false;
        GameManager.Game.day += 25;
        GameManager.Game.StartNextDay();

        // Only events already active are ended; the loop below searches the whole event list for
        // summer.
        foreach (var e in GameManager.Game.activeevents)
        {
            if (e.id == "spring") e.Done();
        }

        foreach (var e in GameManager.Game.events)
        {
            if (e.id == "summer") e.Start(false);
        }
    }
}
