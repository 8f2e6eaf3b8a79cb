using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Furniture that shows items for sale: one slot per item transform; an empty slot is null, a pinned item is what restocking puts back
public class Display : ShopObject
{
    public List<Transform> itemTransforms = new List<Transform>();
    [NonSerialized] public ShopItem[] items;
    [NonSerialized] public Item[] pinned;

    void Awake()
    {
        items = new ShopItem[itemTransforms.Count];
        pinned = new Item[itemTransforms.Count];
    }

    // Takes the item out of the inventory and stands its model on the slot
    public UnityAction AddItem(int slot, Item item, bool playsound = true)
    {
        return () =>
        {
            RemoveItem(slot).Invoke();
            GameManager.Shop.RemoveItem(item);
            GameObject model = Instantiate(item.prefab, itemTransforms[slot], false);
            items[slot] = model.GetComponent<ShopItem>();
            items[slot].item = item;
            if (playsound) App.Audio.PlaceFurniture();
        };
    }

    // Removes the slot's item and its model; the item goes back into the inventory unless a customer takes it
    public UnityAction RemoveItem(int slot, bool toinventory = true)
    {
        return () =>
        {
            if (items[slot] == null) return;
            if (toinventory) GameManager.Shop.AddItem(items[slot].item);
            Destroy(items[slot].gameObject);
            items[slot] = null;
        };
    }

    public void ReturnItemsToInventory()
    {
        for (int i = 0; i < items.Length; i++)
        {
            RemoveItem(i).Invoke();
        }
    }

    protected override void Register()
    {
        base.Register();
        GameManager.Shop.displays.Add(this);
    }

    protected override void Unregister()
    {
        base.Unregister();
        GameManager.Shop.displays.Remove(this);
    }
}
