/*
 * Loads the furniture and decoration tables into lists keyed by the lowercase table name, which
 * also becomes each Furniture's category.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FurnitureManager : LoadManagerRuntime, ILoadManager
{
    public Dictionary<string, List<Furniture>> furniture { get; set; }

    public void LoadData(Scenario scenario = null)
    {
        furniture = new Dictionary<string, List<Furniture>>();
        tables = new string[2] { "Furniture", "Decoration" };
        propertyname = "furniture";

        foreach (var table in tables)
        {
            var id = table.ToLower();
            furniture[id] = new List<Furniture>();

            string _json = LoadFile(id);
            List<JSONFurniture> jsonArray = JsonConvert.DeserializeObject<List<JSONFurniture>>(_json);

            foreach (var json in jsonArray)
            {
                // Rows with id - or disable x are skipped, as are ids the scenario disables; a
                // repeated id within one table is logged and the first row kept.
                if (json.id == "-" || json.disable == "x") continue;
                if (scenario != null && scenario.furniture_disabled.Contains(json.id)) continue;
                if (furniture[id].Any(n => n.id == json.id))
                {
                    Debug.LogError("<color=red>DUPLICATE KEY FOUND:</color> " + json.id);
                    continue;
                }

                furniture[id].Add(new Furniture(json, id));
            }
        }
    }
}
