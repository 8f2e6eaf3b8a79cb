using System.IO;
using UnityEngine;

public class IO
{
    public const string DATAPATH = "DataFiles/";

    // Reads a text asset from Resources (path without extension, e.g. "DataFiles/items")
    public static string ReadFromFile(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        return asset != null ? asset.text : null;
    }

    // Writes a text asset where Resources.Load finds it in the project (Assets/Resources/<path>.json)
    public static void WriteToFile(string path, string content)
    {
        string file = Application.dataPath + "/Resources/" + path + ".json";
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, content);
    }
}
