/*
 * Loads the floor and wall tables into lists keyed by the lowercased table name, floor and wall,
 * and wraps each kept row in a Structure whose category is that key. Rows with id "-" or disable
 * "x" are skipped. A repeated id within one table is logged and dropped, so the first row wins,
 * while the same id may appear in both tables.
 */
using UnityEngine;
using UnityEngine.AI;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

public class StructureManager : LoadManagerRuntime, ILoadManager
{
    public StructureManager()
    {
    }

    public Dictionary<string, List<Furniture>> furniture { get; set; }

    public void LoadData(Scenario scenario = null)
    {
        furniture = new Dictionary<string, List<Furniture>>();
        tables = new string[2] { "Floor", "Wall" };
        propertyname = "furniture";
        foreach (string table in tables)
        {
            string t = table.ToLower();
            furniture[t] = new List<Furniture>();
            string file = LoadFile(t);
            List<JSONStructure> jsonArray = JsonConvert.DeserializeObject<List<JSONStructure>>(file);
            foreach (JSONFurniture json in jsonArray)
            {
                if (json.id == "-" || json.disable == "x")
                {
                    continue;
                }
                if (furniture[t].Any(n => n.id == json.id))
                {
                    Debug.LogError("<color=red>DUPLICATE KEY FOUND:</color> " + json.id);
                    continue;
                }
                furniture[t].Add(new Structure(json, t));
            }
        }
    }
}
