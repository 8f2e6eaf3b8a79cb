/*
 * Loads the items table into one list stored under the key items, skipping disabled,
 * scenario-excluded and duplicate rows as the furniture loader does.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

public class ItemManager : LoadManagerRuntime, ILoadManager
{
    public Dictionary<string, List<Item>> items { get; set; }

    public void LoadData(Scenario scenario = null)
    {
        items = new Dictionary<string, List<Item>>();
        tables = new string[1] { "Items" };
        propertyname = "items";

        items[propertyname] = new List<Item>();

        foreach (var table in tables)
        {
            // items[id] resolves only because the lowercased table name equals propertyname, the
            // key created above.
            string id = table.ToLower();
            string _json = LoadFile(id);
            List<JSONItem> jsonArray = JsonConvert.DeserializeObject<List<JSONItem>>(_json);

            foreach (var json in jsonArray)
            {
                if (json.id == "-" || json.disable == "x") continue;
                // The scenario can disable items by id or by whole category.
                if (scenario != null && (scenario.items_disabled.Contains(json.id) || scenario.itemcategories_disabled.Contains(json.category))) continue;
                if (items[id].Any(n => n.id == json.id)) {
                    Debug.LogError("<color=red>DUPLICATE KEY FOUND:</color> " + json.id);
                    continue;
                }
                items[id].Add(new Item(json));
            }
        }
    }
}
