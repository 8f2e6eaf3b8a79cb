using UnityEngine;

// A planting spot of a farming station; the plant model grows under its transform
public class FarmingSlot : MonoBehaviour
{
    public Farming farming { get; set; }
}
