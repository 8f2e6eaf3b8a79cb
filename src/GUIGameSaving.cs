using System.Collections;
using UnityEngine;
using TMPro;

// "Saving..." indicator: shown when the game saves, hides itself after a moment (also while the game is paused)
public class GUIGameSaving : MonoBehaviour
{
    public TMP_Text label;
    public float duration = 2f;

    void OnEnable()
    {
        label.text = Translator.Translate("saving");
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSecondsRealtime(duration);
        gameObject.SetActive(false);
    }
}
