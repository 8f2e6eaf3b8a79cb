using System.Collections.Generic;
using Newtonsoft.Json;

public static class Translator
{
    static Dictionary<string, string> table;

    public static void Init()
    {
        string json = IO.ReadFromFile(IO.DATAPATH + "english");
        table = json == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
    }

    // Text for the key, or the key itself when there is no translation
    public static string Translate(string key)
    {
        if (table == null) Init();
        if (key != null && table.TryGetValue(key, out string text)) return text;
        return key;
    }
}
