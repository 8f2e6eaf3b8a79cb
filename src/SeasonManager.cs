using System;
using UnityEngine;
using Shopkeeper;

// Scene dressing per season: of the children named after a season only the current one is shown
public class SeasonManager : MonoBehaviour
{
    public void UpdateSeasonAppearance()
    {
        string season = GameManager.Game.season.ToString();
        foreach (Transform child in transform)
        {
            if (Enum.IsDefined(typeof(Season), child.name))
            {
                child.gameObject.SetActive(child.name == season);
            }
        }
    }
}
