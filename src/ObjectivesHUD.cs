/*
 * Lists active objectives keyed by text id and keeps at most five rows visible. CreateObjective
 * instantiates a GUIObjective, stores it and translates it. It moves the row's spacer under this
 * HUD, clips, and fades the row in if it is still active. RemoveObjective only drops the
 * dictionary entry; the GUIObjective destroys its own objects later and calls Clip again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TMPro;

public class ObjectivesHUD : MonoBehaviour
{
    public GUIObjective objectivePrefab;
    public Transform objectiveLocation;
    public TMP_Text objectivesHeader;
    string objectivesHeaderPrefix = "objectives";

    public Dictionary<string, GUIObjective> objectives = new Dictionary<string, GUIObjective>();

    public GUIObjective CreateObjective(string id = "")
    {
        // A duplicate id logs an error and returns the existing row. The default id "" is an
        // ordinary key.
        if (objectives.ContainsKey(id))
        {
            Debug.LogError("Game tried to start objective **" + id + "** twice");
            return objectives[id];
        }

        var obj = Instantiate(objectivePrefab, transform);

        objectives.Add(id, obj);
        obj.textID = id;
        obj.Translate();
        // Reparented so the spacer becomes a sibling row between objectives instead of a child of
        // the objective.
        obj.spacer.transform.SetParent(transform, false);

        Clip();

        // Clip may have hidden the new row, in which case no fade-in is triggered.
        if (obj.gameObject.activeSelf)
        {
            obj.animator.SetTrigger(obj.fadeInID);
        }

        return obj;
    }

    public void RemoveObjective(string id)
    {
        // Removing an id that is not present does nothing.
        objectives.Remove(id);
        Clip();
    }

    public void Clip()
    {
        // Rows are counted in dictionary enumeration order. "payment" is always shown and moved to
        // sibling index 1, with its spacer at 2, but it still counts toward the five.
        int maxInView = 5;
        int count = 0;

        foreach (string key in objectives.Keys)
        {
            count++;
            if (key == "payment")
            {
                objectives[key].gameObject.transform.SetSiblingIndex(1);
                objectives[key].spacer.gameObject.transform.SetSiblingIndex(2);

                objectives[key].gameObject.SetActive(true);
                objectives[key].spacer.gameObject.SetActive(true);
            }
            else
            {
                objectives[key].gameObject.SetActive(count <= maxInView);
                objectives[key].spacer.gameObject.SetActive(count <= maxInView);
            }
        }

        // Shows visible over total: seven objectives without "payment" give ": 5/7".
        objectivesHeader.text = Translator.Translate(objectivesHeaderPrefix) + ": " + objectives.Count(kv => kv.Value.gameObject.activeSelf == true).ToString() + "/" + objectives.Count;
    }

    public void Translate()
    {
        foreach (GUIObjective objective in objectives.Values)
        {
            objective.Translate();
        }

        objectivesHeader.text = Translator.Translate(objectivesHeaderPrefix) + ": " + objectives.Count(kv => kv.Value.gameObject.activeSelf == true).ToString() + "/" + objectives.Count;
    }
}
