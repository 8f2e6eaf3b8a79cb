/*
 * Keeps one icon per event id in the HUD row, created on demand and destroyed on removal.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// HUD row with an icon per active event (seasons, random events)
public class EventsHUD : MonoBehaviour
{
    public Image eventPrefab;

    public Dictionary<string, Image> events = new Dictionary<string, Image>();

    public Image CreateEvent(string id)
    {
        // A repeated id returns the icon already shown, so an event never gets two icons.
        if (events.ContainsKey(id))
        {
            return events[id];
        }

        Image icon = Instantiate(eventPrefab, transform);
        icon.sprite = ProjectUtility.ToIcon(id);
        icon.gameObject.SetActive(true);
        events.Add(id, icon);
        return icon;
    }

    public void RemoveEvent(string id)
    {
        // Removing an id with no icon does nothing.
        if (events.ContainsKey(id))
        {
            Destroy(events[id].gameObject);
            events.Remove(id);
        }
    }
}
