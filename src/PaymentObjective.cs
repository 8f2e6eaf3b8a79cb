/*
 * Counts day ends. When a week's worth is reached, it resets the count, takes the rounded rent
 * from the shop's money and sends a notification with the week number. Progress shows the share of
 * the current week that has passed.
 */
using System;
using UnityEngine;

// Weekly rent: every week at day end the amount (times the difficulty multiplier) is paid. Never completes.
[Serializable]
public class PaymentObjective : Objective
{
    public float multiplier = 1f;
    public int week = 0;
    public int daysthisweek = 0;

    public int Payment
    {
        // Rounds with Mathf.RoundToInt, where halves go to the even number: an amount of 10 with a
        // multiplier of 0.25 gives 2.5, so the payment is 2.
        get { return Mathf.RoundToInt(amount * multiplier); }
    }

    public override void ShouldStart() { }

    public override void Start(bool showgui = true)
    {
        base.Start(showgui);
    }

    public void SetMultiplier(float multiplier)
    {
        this.multiplier = multiplier;
    }

    public override string Description
    {
        get { return Translator.Translate(description).Replace("[AMOUNT]", Payment.ToString()); }
    }

    public override void CheckProgress(string e, int value)
    {
        if (e == "dayend")
        {
            daysthisweek++;
            if (daysthisweek >= Game.DAYSPERWEEK)
            {
                daysthisweek = 0;
                week++;
                GameManager.Shop.ModMoney(-Payment);
                GameManager.GameUI.notification.PaidDebt(week);
            }
        }
        // Runs for every event, not only "dayend"; right after a payment the count is 0, so
        // progress reads 0.
        UpdateProgress((float)daysthisweek / Game.DAYSPERWEEK);
    }
}
