/*
 * Snapshots a placed ShopObject for saving. Furniture identity, transform, payment flag and level
 * are always kept. Display contents are kept only when a Display component is present, and water
 * level and plantings only when a FarmingStation is present; otherwise those fields stay at their
 * defaults.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// A placed piece of furniture as saved: where it stands, display contents and level, farming state
[Serializable]
public class SaveShopObject
{
    public string category;
    public string id;
    public Vector3Serialized position;
    public QuaternionSerialized rotation;
    public bool paidfor;
    public int level;
    public List<SaveItem> items;
    public SaveItem[] pinned;
    public int waterlevel;
    public List<SaveFarming> farming;

    public SaveShopObject(ShopObject shopObject)
    {
        category = shopObject.furniture.category;
        id = shopObject.furniture.id;
        position = new Vector3Serialized(shopObject.transform.position);
        rotation = new QuaternionSerialized(shopObject.transform.rotation);
        paidfor = shopObject.paidFor;
        level = shopObject.furniture.level;

        Display display = shopObject.GetComponent<Display>();
        if (display != null)
        {
            items = new List<SaveItem>();
            foreach (ShopItem shopItem in display.items)
                items.Add(shopItem != null && shopItem.item != null ? new SaveItem(shopItem.item) : null);
            if (display.pinned != null)
            {
                // The pinned array keeps the display's length, and unpinned slots stay null.
                pinned = new SaveItem[display.pinned.Length];
                for (int i = 0; i < display.pinned.Length; i++)
                    if (display.pinned[i] != null) pinned[i] = new SaveItem(display.pinned[i]);
            }
        }

        FarmingStation farm = shopObject.GetComponent<FarmingStation>();
        if (farm != null)
        {
            // The water level is saved even when no slot is planted.
            waterlevel = farm.GetWaterLevel();
            // only planted slots, in slot order (the loader restores them from the first slot on)
            farming = new List<SaveFarming>();
            foreach (FarmingSlot slot in farm.farmingslots)
                if (slot != null && slot.farming != null) farming.Add(new SaveFarming(slot.farming));
        }
    }
}
