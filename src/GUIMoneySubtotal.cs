/*
 * Shows a cost label whose colour flashes green when the cost fell, or red when it rose or stayed
 * the same. It then settles to white if the shop's money covers the new cost and to red otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GUIMoneySubtotal : MonoBehaviour {

    [Header("For subtotals")]
    public RectTransform rectTransform;
    public TMP_Text label;
    public Image graphic;
    public AnimationCurve costColorCurve;
    public Coroutine costColorRoutine;

    int total;

    public void SetCost(int oldCost, int newCost) {
        // Stopping the running flash first keeps one colour animation at a time on the label.
        if (costColorRoutine != null)
            StopCoroutine(costColorRoutine);
        costColorRoutine = StartCoroutine(SetCostRoutine(oldCost, newCost, 0.7f));
    }

    IEnumerator SetCostRoutine(int oldCost, int newCost, float duration) {
        label.text = Translator.Translate("cost") + ": " + newCost.ToString();

        Color positive = new Color(0.1f, 1, 0.1f);
        Color negative = new Color(1.0f, 0, 0);
        Color from = (oldCost - newCost) > 0 ? positive : negative;
        Color to = Color.white;
        to = (GameManager.Shop.money >= newCost ? Color.white : Color.red);

        // Since we want the initial colours to be a 'transaction' colour and flash out, we'll lerp imperceptibly from a transaction colour into white

        float t = 0;
        while (t < 1) {
            label.color = Color.Lerp(from, to, costColorCurve.Evaluate(t));
            // Scaled deltaTime, so this flash pauses with game time, unlike the money entry
            // animations.
            t += Time.deltaTime / duration;
            yield return null;
        }
        label.color = to;
        costColorRoutine = null;
    }
}
