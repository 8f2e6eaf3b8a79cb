/*
 * Shared base for data loaders. LoadFile remembers the table name and reads that file from
 * DATAPATH. Callback writes the first returned JSON string to the remembered file and then
 * unsubscribes itself from the cloud connector's response event.
 */
using System.Collections.Generic;
using UnityEngine.Events;

public class LoadManagerRuntime : IO
{
    public string[] tables;
    public string propertyname;
    public string filename;

    public string LoadFile(string filename)
    {
        this.filename = filename;
        var path = DATAPATH + filename;
        return ReadFromFile(path);
    }

    public void DownloadRuntime()
    {
    }

    public void Callback(CloudConnectorCore.QueryType query, List<string> objTypeNames, List<string> jsonData)
    {
        WriteToFile(DATAPATH + filename, jsonData[0]);

        CloudConnectorCore.processedResponseCallback.RemoveListener(Callback);
    }
}
