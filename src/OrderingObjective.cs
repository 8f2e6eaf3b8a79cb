/*
 * Unlocks the player's ordering, layout editing, shop and menu permissions when the objective
 * starts or is loaded, and completes on the first "delivered" event.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class OrderingObjective : Objective
{
    public override void Start(bool showgui = true)
    {
        // Ordering is enabled before base.Start runs, and the other permissions are set after it.
        GameManager.Player.canOrderItems = true;
        base.Start(showgui);

        UnlockMenu();
    }

    public override void CheckProgress(string e, int value)
    {
        if (e == "delivered")
            Done();
    }

    public override void InitFromLoad()
    {
        base.InitFromLoad();
        // Sets the permission flags again after loading, so a resumed objective grants the same
        // access as a fresh start.
        UnlockMenu();
    }

    private void UnlockMenu()
    {
        GameManager.Player.canAccessRadialMenu = true;
        GameManager.Player.canEditShopLayout = true;
        GameManager.Player.canOrderItems = true;
        GameManager.Player.canOpenShop = true;
        GameManager.Player.canOpenOverview = true;
        GameManager.Player.canCancelFurniturePlacement = true;
        GameManager.Player.canOpenUnlockMenu = true;
    }

    public override void Done()
    {
        // The unlock is applied once more before completing.
        UnlockMenu();
        base.Done();
    }
}
