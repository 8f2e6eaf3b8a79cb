/*
 * Displays one task line under an objective. It drives the line's animator and animates the label
 * margin and the shared spacer height. Done and FadeOut store a callback that
 * CompletedDoneAnimation or CompleteFadeOutAnimation fires once and then clears.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

public class GUITask : MonoBehaviour
{
    public string textID;
    public TMP_Text label;
    public Image graphic;
    public Animator animator;
    UnityAction done_cb;
    UnityAction fadeout_cb;

    [HideInInspector]
    public LayoutElement spacer;

    [HideInInspector]
    public int doneID = Animator.StringToHash("Done");
    [HideInInspector]
    public int fadeInID = Animator.StringToHash("FadeIn");
    [HideInInspector]
    public int fadeOutID = Animator.StringToHash("FadeOut");

    /// <summary>
    /// dir sets the animator's Done bool; cb replaces any callback still pending.
    /// </summary>
    public void Done(bool dir, UnityAction cb)
    {
        animator.SetBool(doneID, dir);
        done_cb = cb;
    }
    public void CompletedDoneAnimation()
    {
        if (done_cb != null)
        {
            done_cb();
            done_cb = null;
        }
    }
    public void FadeIn()
    {
        // Unity cannot start a coroutine on an inactive object, so inactive tasks skip both the
        // trigger and the margin animation.
        if (gameObject.activeInHierarchy)
        {
        animator.SetTrigger(fadeInID);
        StartCoroutine(Margins(true));
        }
    }
    public void FadeOut(UnityAction cb)
    {
        animator.SetTrigger(fadeOutID);
        fadeout_cb = cb;
        StartCoroutine(Margins(false));
    }

    public void CompleteFadeOutAnimation()
    {
        if (fadeout_cb != null)
        {
            fadeout_cb();
            fadeout_cb = null;
        }
    }
    public IEnumerator Margins(bool dir)
    {
        // TMP margin order is left, top, right, bottom; fading in goes from zero margins to
        // (0,1,0,4), and fading out goes the other way.
        Vector4 marginStart = dir ? new Vector4(0,0,0,0) : new Vector4(0,1,0,4);
        Vector4 marginEnd = !dir ? new Vector4(0,0,0,0) : new Vector4(0,1,0,4);
        // Progress is label.fontSize / 12. With fontSize 6 while fading in, t is 0.5, the margin
        // is (0,0.5,0,2) and the spacer height is 1. Fading out loops until fontSize reaches 0.
        while((dir ? label.fontSize/12 : 1 - label.fontSize/12) < 1)
        {
            label.margin = Vector4.Lerp(marginStart, marginEnd, dir ? label.fontSize/12 : 1 - label.fontSize/12);
            spacer.minHeight = label.fontSize/12 * 2;
            yield return null;
        }
        label.margin = marginEnd;
        spacer.minHeight = (dir ? 1 : 0) * 2;
        // Stops every coroutine on this component, including any other Margins run.
        StopAllCoroutines();
    }
}
