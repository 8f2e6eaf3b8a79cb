using System.IO;
using UnityEngine;

// Appends every log message to log.txt in the persistent data folder
public static class CustomLog
{
    public static void HandleLog(string condition, string stackTrace, LogType type)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        string line = "[" + type + "] " + condition + "\n";
        if (type == LogType.Error || type == LogType.Exception) line += stackTrace + "\n";
        File.AppendAllText(Path.Combine(Application.persistentDataPath, "log.txt"), line);
    }
}
