/*
 * Fill bar for the current in-game day. StartDay fills the image in step with the day's elapsed
 * time and restores the color cached in Start. CompleteDay fades the bar out over half a second
 * and then empties it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GUIDayTimer : MonoBehaviour
{
    #region Inspector Variables

    [Header("References")]
    public Image progressGraphic;

    #endregion

    #region Private Variables

    Color graphicColor;

    #endregion

    #region Mono

    void Start()
    {
        graphicColor = progressGraphic.color;
    }

    #endregion

    #region Public Methods

    public void StartDay()
    {
        StartCoroutine(ProgressRoutine());
    }
    public void CompleteDay()
    {
        StartCoroutine(CompleteDayRoutine());
    }

    #endregion

    #region Private Methods

    IEnumerator ProgressRoutine()
    {
        progressGraphic.fillAmount = 0;
        progressGraphic.color = graphicColor;

        float duration = GameManager.Game.timeperday;
        float t = 0;

        while (t < 1)
        {
            progressGraphic.fillAmount = t;
            // Elapsed fraction of the day. For example, timeperday 120 and timeleft 30 give (120 -
            // 30) / 120 = 0.75. The loop ends once timeleft reaches 0, which makes t = 1.
            t = (duration - GameManager.Game.timeleft) / duration;
            yield return null;
        }
        progressGraphic.fillAmount = 1;
    }
    IEnumerator CompleteDayRoutine()
    {
        progressGraphic.fillAmount = 1;
        float t = 0;

        Color fadeTo = new Color(graphicColor.r, graphicColor.g, graphicColor.b, 0);
        while(t < 1)
        {
            // The fade starts from white, not from the cached color, and ends at that color with
            // alpha 0.
            progressGraphic.color = Color.Lerp(Color.white, fadeTo, t);
            // Dividing deltaTime by 0.5 makes t reach 1 after half a second.
            t += Time.deltaTime / 0.5f;
            yield return null;
        }
        progressGraphic.fillAmount = 0;
        progressGraphic.color = fadeTo;
    }

    #endregion
}
