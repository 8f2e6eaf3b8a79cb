/*
 * Deserializes the whole Levels table into JSONLevel rows without skipping or duplicate checks,
 * passing the table name unlowercased, unlike the other loaders.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

public class LevelManager : LoadManagerRuntime, ILoadManager
{
    public List<JSONLevel> levels { get; set; }

    public void LoadData(Scenario scenario = null)
    {
        levels = new List<JSONLevel>();
        tables = new string[1] { "Levels" };
        propertyname = "levels";

        string _json = LoadFile(tables[0]);
        levels = JsonConvert.DeserializeObject<List<JSONLevel>>(_json);
    }
}
