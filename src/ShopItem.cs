using UnityEngine;

// An item model standing on a display slot
public class ShopItem : MonoBehaviour
{
    public Item item { get; set; }
}
