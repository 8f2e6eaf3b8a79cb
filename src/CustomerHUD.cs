using UnityEngine;
using TMPro;

// Name label shown above an NPC (the GUIOnObject keeps it on the NPC's screen position)
[RequireComponent(typeof(GUIOnObject))]
public class CustomerHUD : MonoBehaviour
{
    public TMP_Text label;

    public void RetireCustomer()
    {
        Destroy(gameObject);
    }
}
