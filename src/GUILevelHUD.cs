/*
 * Shows a level label and an animated two-layer progress bar for either the shop level or the
 * appeal level. UpdateProgress converts XP values into fractional levels using the tiers array,
 * and then animates the bar and the label over lerpDuration seconds. Only one animation runs at a
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GUILevelHUD : MonoBehaviour
{
    /// <summary>
    /// Keeps the untranslated id from the inspector, so Translate can re-translate it after
    /// labelPrefix is overwritten with display text.
    /// </summary>
    [TooltipAttribute("Enter translation ID")]
    string _labelPrefix;
    /// <summary>
    /// Set in the inspector to a translation id; after Start it holds the translated text followed
    /// by ": ".
    /// </summary>
    public string labelPrefix;

    [Header("References")]
    public TMP_Text label;
    [TooltipAttribute("This is the colored bar that interpolates")]
    public Image progressLerp;
    [TooltipAttribute("This is the white bar that shows where to interpolate to")]
    public Image progressActual;
    public AnimationCurve lerpCurve;

    Coroutine routine;

    [Header("Lerp Variables")]
    public float lerpDuration = 2.0f;

    private void Start()
    {
        _labelPrefix = labelPrefix;
        Translate();
    }

    public void Translate()
    {
        labelPrefix = Translator.Translate(_labelPrefix) + ": ";

        if (GameManager.shopIsValid)
        {
            // The id "level" selects the shop level; any other id shows the appeal level.
            label.text = labelPrefix + ((_labelPrefix == "level") ? GameManager.Shop.shoplevel.level : GameManager.Shop.appeallevel.level).ToString();
        }
    }

    public void UpdateProgress(int from, int to, int[] tiers)
    {
        // Stops any running animation so two routines never write the bar at once.
        if (routine != null) { StopCoroutine(routine); }

        // Unity cannot start a coroutine on an inactive object, so the update is skipped while
        // hidden.
        if (gameObject.activeSelf == false) { return; }
        routine = StartCoroutine(ProgressRoutine(from, to, tiers));
    }

    IEnumerator ProgressRoutine(int from, int to, int[] tiers)
    {
        int fromlevel = Level(from, tiers); 
        int toLevel = Level(to, tiers);

        // Converts XP to a level index plus the fraction of the way to the next tier, e.g. tiers
        // {0,100,250} and from 50 give 0.5, and to 120 gives 1 + 20/150 ≈ 1.13. At the last tier
        // the value is the bare level index.
        float f = fromlevel >= tiers.Length - 1 ? fromlevel : (from - tiers[fromlevel]) / (float)(tiers[fromlevel + 1] - tiers[fromlevel]) + (fromlevel);
        float t = toLevel >= tiers.Length - 1 ? toLevel : (to - tiers[toLevel]) / (float)(tiers[toLevel + 1] - tiers[toLevel]) + (toLevel);

        // Set progress bar to the final progress
        progressActual.fillAmount = t;

        float timeElasped = 0;
        // Runs for lerpDuration seconds, because elapsed time is scaled by 1/lerpDuration each
        // frame.
        while (timeElasped <= 1)
        {
            // Display fill amount
            float val = Mathf.LerpUnclamped(f, t, lerpCurve.Evaluate(timeElasped));
            // The coloured bar shows only the fractional part, so it wraps to empty each time a
            // level is crossed, and the white bar is lowered by one for every whole level already
            // passed.
            progressLerp.fillAmount = val % 1;
            progressActual.fillAmount = t - Mathf.Max(0, Mathf.Floor(val));

            //Display level number

            int xpLerp = Mathf.FloorToInt(Mathf.Lerp(from, to, lerpCurve.Evaluate(timeElasped)));
            string level = (Level(xpLerp, tiers) + 1).ToString();
            label.text = labelPrefix + level;

            timeElasped += Time.deltaTime / lerpDuration;
            yield return null;
        }

        // Final fill amount
        progressActual.fillAmount = toLevel >= tiers.Length - 1 ? 1 : t % 1;
        progressLerp.fillAmount = toLevel >= tiers.Length - 1 ? 1 : t % 1;
        // Mathf.Lerp clamps its factor to 0..1, so even though elapsed time is now past 1 the
        // label shows a level between fromlevel and toLevel, plus one.
        label.text = labelPrefix + Mathf.FloorToInt(Mathf.Lerp(fromlevel, toLevel, lerpCurve.Evaluate(timeElasped)) + 1).ToString();

        routine = null;
    }

    /// <summary>
    /// Walks the tiers, taking away each gap between neighbouring tiers while the XP covers it. For
    /// example, tiers {0,100,250} and xp 120: 120 ≥ 100 leaves 20 at level 1, and 20 &lt; 150
    /// stops, giving 1. The result is never above tiers.Length - 1.
    /// </summary>
    int Level(int xp, int[] tiers)
    {
        int level = 0;
        while (level < tiers.Length - 1 && xp >= tiers[level+1] - tiers[level])
        {
            xp -= tiers[level + 1] - tiers[level];
            level++;
        };

        return level;
    }
}
