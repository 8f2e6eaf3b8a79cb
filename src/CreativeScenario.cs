/*
 * Creative mode turns off the payment objective before loading. After loading it sets every
 * furniture buy price to 0 and unlocks each piece in every furniture category.
 */
using UnityEngine;

public class CreativeScenario : Scenario
{
    public override void PreLoad()
    {
        DisableObjectives("payment");
    }

    public override void PostLoad()
    {
        foreach (var furniture in GameManager.Game.furniture)
            furniture.buyprice = 0;

        foreach (var category in GameManager.Game.Furniture.Keys)
        {
            foreach (var furniture in GameManager.Game.Furniture[category].Keys)
                GameManager.Game.UnlockFurniture(category, furniture);
        }
    }

    public override void Start()
    {
        base.Start();
    }
}
