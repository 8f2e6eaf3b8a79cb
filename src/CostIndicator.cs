/*
 * Shows a money change as a coloured label at a screen point, then either fades it out and hides
 * it or flashes it in the invalid colour. Both effects run as one coroutine at a time, each
 * restoring the label's colour when done.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using Shopkeeper;

// Price label in the world: follows furniture being placed (through its GUIOnObject) or stands at a spot and fades out
public class CostIndicator : MonoBehaviour
{
    public GUIOnObject gUIOnObject;
    public TMP_Text label;
    public float fadeDuration = 1f;
    public float pulseDuration = 0.4f;

    Coroutine routine;

    public void SetPosition(Vector3 position)
    {
        // The label lives on screen, so the world point plus the follower's offset is projected
        // through the output camera.
        transform.position = GameManager.Camera.OutputCamera.WorldToScreenPoint(position + gUIOnObject.offset);
    }

    // A money change: negative costs, positive refunds
    public void SetCost(int cost)
    {
        // -50 shows "-50" in the invalid colour, 20 shows "+20" in green and 0 shows "0" in white.
        label.text = (cost > 0 ? "+" : string.Empty) + cost.ToString() + InlineGraphic.coin;
        label.color = cost < 0 ? ColorPalette.invalid : cost > 0 ? Color.green : Color.white;
    }

    public void FadeOut()
    {
        // A running fade or pulse is stopped first so two coroutines never write the colour at
        // once.
        if (routine != null) StopCoroutine(routine);
        routine = StartCoroutine(Fade());
    }

    public void PulseRed()
    {
        if (routine != null) StopCoroutine(routine);
        routine = StartCoroutine(Pulse());
    }

    IEnumerator Fade()
    {
        Color color = label.color;
        // Unscaled time keeps the fade running while the game is paused; t goes from 0 to 1 in
        // fadeDuration seconds.
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime / fadeDuration)
        {
            label.color = ProjectUtility.ColorAlpha(color, 1 - t);
            yield return null;
        }
        // The full colour is restored before hiding so the next show starts opaque.
        label.color = color;
        routine = null;
        gameObject.SetActive(false);
    }

    IEnumerator Pulse()
    {
        Color color = label.color;
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime / pulseDuration)
        {
            // Starts fully in the invalid colour and blends back to the label's own colour over
            // pulseDuration.
            label.color = Color.Lerp(ColorPalette.invalid, color, t);
            yield return null;
        }
        label.color = color;
        routine = null;
    }
}
