/*
 * Places a text label over a followed transform through GUIOnObject and shows it only while its
 * text is non-empty. SetText stores the text and a base position. The follow offset is that
 * position plus a zoom-dependent lift, which UpdateLabelOffset recomputes. DrawAttention restarts
 * a short scale pulse.
 */
using System.Collections;
using UnityEngine;
using TMPro;

// A label over an object in the world (selection name, player hint); shown while it has a text and is enabled
public class GUIWorldLabel : MonoBehaviour
{
    public GUIOnObject guiOnObject;
    public TMP_Text label;
    // Offset above the object with the camera zoomed in (0) and out (1)
    public Vector3 nearOffset = new Vector3(0, 1.5f, 0);
    public Vector3 farOffset = new Vector3(0, 2.5f, 0);
    public float attentionScale = 1.3f;
    public float attentionDuration = 0.3f;

    string text = string.Empty;
    Vector3 position;

    void Awake()
    {
        Enable();
    }

    public Vector3 LabelOffset(float zoom)
    {
        return Vector3.Lerp(nearOffset, farOffset, zoom);
    }

    public void SetText(string text, Transform follow, Vector3 offset, Vector3 pos = default)
    {
        this.text = text ?? string.Empty;
        // The base position is kept so that UpdateLabelOffset can rebuild the offset for a new
        // zoom without the caller passing it again.
        position = pos;
        guiOnObject.transformToFollow = follow;
        guiOnObject.offset = pos + offset;
        label.text = this.text;
        Enable();
    }

    public void UpdateLabelOffset(float zoom)
    {
        guiOnObject.offset = position + LabelOffset(zoom);
    }

    public void Enable()
    {
        // A null text was stored as empty, so enabling with no text keeps the label hidden.
        enabled = text != string.Empty;
        label.enabled = enabled;
    }

    public void Disable()
    {
        enabled = false;
        label.enabled = false;
    }

    public void Translate()
    {
        // Translates the stored key each time, so the call can be repeated after a language
        // change.
        label.text = Translator.Translate(text);
    }

    public void DrawAttention()
    {
        // Stopping a running pulse first keeps two pulses from fighting over the scale.
        StopAllCoroutines();
        StartCoroutine(Pulse());
    }

    IEnumerator Pulse()
    {
        // Unscaled time keeps the pulse going while the game is paused; with the defaults, the
        // scale eases from 1.3 down to 1 over about 0.3 seconds.
        for (float t = 0; t < 1; t += Time.unscaledDeltaTime / attentionDuration)
        {
            label.transform.localScale = Vector3.one * Mathf.Lerp(attentionScale, 1f, t);
            yield return null;
        }
        label.transform.localScale = Vector3.one;
    }
}
