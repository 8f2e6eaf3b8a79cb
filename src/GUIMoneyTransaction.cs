/*
 * One entry in the money change list: it starts fully transparent in Awake and, from Start, fades
 * its label and background to opaque white over 0.3 seconds of unscaled time along fadeCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GUIMoneyTransaction : MonoBehaviour
{
    [Header("For transactions")]
    public TMP_Text label;
    public UnityEngine.UI.Image graphic;
    public AnimationCurve fadeCurve;
    public RectTransform rectTransform;
    public int mod;

    private void Awake() {
        label.color = new Color(1, 1, 1, 0);
        graphic.color = new Color(1, 1, 1, 0);
    }

    private void Start() {
        StartCoroutine(AppearOverTime(0.3f));
    }

    public IEnumerator AppearOverTime(float duration) {

        float current = 0;
        Color transparentWhite = new Color(1, 1, 1, 0);
        Color fromCol = ProjectUtility.ColorAlpha(Color.white, 0);
        Color toCol = Color.white;

        // The loop can end before the curve reaches its end, so the colours are set to full white
        // after it.
        while (current < duration) {
            float time = fadeCurve.Evaluate(current / duration);
            label.color = Color.Lerp(fromCol, toCol, time);
            graphic.color = Color.Lerp(transparentWhite, Color.white, time);
            current += Time.unscaledDeltaTime;
            yield return null;
        }

        label.color = toCol;
        graphic.color = Color.white;


    }
}
