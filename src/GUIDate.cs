/*
 * Writes the translated in-game date into the label. It shows "day, season" during year 1 and
 * "year, day, season" from year 2 on. The season enum name is lowercased before it is translated.
 */
using UnityEngine;

public class GUIDate : MonoBehaviour
{
    public TMPro.TMP_Text label;

    public void UpdateLabel()
    {
        string year = Translator.Translate("year") + " " + GameManager.Game.year;
        string day = Translator.Translate("day") + " " + GameManager.Game.dayinyear;
        string season = Translator.Translate(GameManager.Game.season.ToString().ToLower());
        if(GameManager.Game.year > 1) label.text = (year + ", " + day + ", " + season);
        else label.text = (day + ", " + season);
    }
}
