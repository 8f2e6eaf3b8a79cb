/*
 * Builds the crop template dictionary from the farming data file at load, and drives each day's
 * growth by forwarding to every farming station in the shop.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class FarmingManager : LoadManagerRuntime, ILoadManager
{
    public Dictionary<string, Farming> farming { get; set; }

    public FarmingManager() { }

    public void LoadData(Scenario scenario = null)
    {
        // Rebuilt on each call, so reloading replaces all templates.
        farming = new Dictionary<string, Farming>();

        tables = new string[] { "Farming" };
        propertyname = "farming";
        foreach (string tableName in tables)
        {
            string tblName = tableName.ToLower();

            string fileContent = LoadFile(tblName);

            List<JSONFarming> allFarming = JsonConvert.DeserializeObject<List<JSONFarming>>(fileContent);
            foreach (JSONFarming f in allFarming)
            {
                // Rows with id "-" are skipped, and a repeated id overwrites the earlier template.
                if (f.id == "-") continue;
                farming[f.id] = new Farming(f);
            }
        }
    }

    /// <summary>
    /// Updates farming for a day progression
    /// </summary>
    public static void ProcessDay()
    {
        foreach (ShopObject so in GameManager.Shop.shopobjects)
        {
            if (so is FarmingStation)
            {
                FarmingStation station = (FarmingStation)so;
                station.ProcessDay();
            }
        }
    }
}
