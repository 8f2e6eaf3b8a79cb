/*
 * Runs the timed Marketplace scenario, where the target day is fixed at 50. Sales count only on
 * that day. At the end of day 49 the shopping night event starts and the final day is announced.
 * At the end of day 50 the sales total decides win or loss.
 */
using UnityEngine;

//One time goal upon initialization
[System.Serializable]
public class MarketplaceMainObjective : Objective
{
    int progress;
    int goalday;
    public override void ShouldStart()
    {
        Start(true);
    }

    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
        // Start resets the sales total and the goal day every time.
        progress = 0;
        goalday = 50;
    }

    public override void CheckProgress(string e, int value)
    {
        // Sales made before the goal day add nothing.
        if (e == "sale" && GameManager.Game.day == goalday)
            progress += value;
        
        //final day
        if (e == "dayend" && GameManager.Game.day == goalday - 1)
        {
            // Starts every game event with id "shoppingNightMarketplace" without showing its GUI.
            foreach (GameEvent ge in GameManager.Game.events)
            {
                if (ge.id == "shoppingNightMarketplace") //Setup festival
                    ge.Start(false);
            }
            GameManager.GameUI.Confirmation("It's the final day of the scenario!", false);
        
        }
            
        // On the last day's close, a shortfall shows the loss message and does not update
        // progress.
        if (GameManager.Game.day == goalday && e == "dayend")
        {
            if (progress >= amount)
                Done();
            else
                GameManager.GameUI.Confirmation("You lose the Marketplace scenario!", false);
        }
        else
        {
            float percentage = (float)progress / (float)amount;
            UpdateProgress(percentage);
        }
    }

    public override void Done()
    {
        base.Done();
        GameManager.GameUI.Confirmation("You win the Marketplace scenario!", false);
    }
}
