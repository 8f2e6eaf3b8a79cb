/*
 * Builds the summary text of a purchase. SetMoney and SetCapacity each cache their own line and
 * then rewrite both lines of playerStats, so either can be called first; a line not yet set shows
 * as empty. SetTotalCost writes the cost line separately.
 */
using UnityEngine;
using Shopkeeper;
using TMPro;

public class MenuSummary : MonoBehaviour
{
    public TMP_Text itemSummary;
    public TMP_Text playerStats;
    public TMP_Text totalCost;

    string money;

    string capacity;

    public void SetMoney(int money)
    {
        string redText = money <= 0 ? "<color=#ff0000ff>" : "<color=#ffa500ff>";
        // A value of 0 or less shows red. Any other value that differs from the shop's money shows
        // orange; for example, 120 against a shop total of 200 is orange, and 0 is red.
        string value = money != GameManager.Shop.money || money <= 0 ? redText + money.ToString() + "</color>" : money.ToString();

        this.money = Translator.Translate("money") + ": " + value + InlineGraphic.coin;

        playerStats.text = this.money + "\n" + capacity;
    }

    public void SetCapacity(int start, int current, int max)
    {
        // Orange when current differs from start: start 3, current 5, max 10 gives an orange
        // "5/10".
        string value = start != current ? "<color=#ffa500ff>" + current.ToString() + "/" + max.ToString() + "</color>" : current.ToString() + "/" + max.ToString();
        capacity = Translator.Translate("stockCapacity") + ": " + value;

        playerStats.text = money + "\n" + capacity;
    }

    public void SetTotalCost(int totalCost)
    {
        this.totalCost.text = Translator.Translate("cost") + ": " + totalCost.ToString()  + InlineGraphic.coin;
    }

}
