using UnityEngine;

// Furniture that adds stock capacity; its boxes show how full the shop's storage is
public class Storage : ShopObject
{
    public GameObject[] boxes = new GameObject[0];

    // Capacity comes with the purchase and goes with the sale (a save restores it itself)
    public override void AddListeners()
    {
        base.AddListeners();
        onPaid.AddListener(() =>
        {
            GameManager.Shop.storages.Add(this);
            ChangeCapacity(furniture.capacity);
        });
        onSold.AddListener(() =>
        {
            if (GameManager.Shop.storages.Remove(this)) ChangeCapacity(-furniture.capacity);
        });
    }

    void ChangeCapacity(int mod)
    {
        GameManager.Shop.ModCapacity(mod);
        GameManager.Player.Overburdened(GameManager.Shop.InventoryCount > GameManager.Shop.capacity);
    }

    public void ShowBoxes(float fill)
    {
        int shown = Mathf.CeilToInt(fill * boxes.Length);
        for (int i = 0; i < boxes.Length; i++)
        {
            boxes[i].SetActive(i < shown);
        }
    }
}
