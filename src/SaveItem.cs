/*
 * Serializable snapshot of an Item: its id, quality as an integer, amount, and only whether a
 * reserving agent was set, not the agent itself.
 */
using System;

[System.Serializable]
public class SaveItem
{
    public string id;
    public int quality;
    public int amount;
    public bool reserved;
    public SaveItem()
    {

    }

    public SaveItem(string id, int quality, int amount)
    {
        this.id = id;
        this.quality = quality;
        this.amount = amount;
    }

    public SaveItem(Item item)
    {
        id = item.id;
        quality = (int)item.quality;
        amount = item.amount;
        reserved = item.reserved == null ? false : true;
    }
}
