/*
 * Creates one name label per customer under this object and points its GUIOnObject at the
 * customer, a fixed height above the head.
 */
using UnityEngine;

// Makes the labels that follow the NPCs on screen
public class CustomerHUDManager : MonoBehaviour
{
    /// <summary>
    /// Height of the label above the customer's position.
    /// </summary>
    static readonly Vector3 ABOVE_HEAD = new Vector3(0f, 2.2f, 0f);

    public CustomerHUD hudPrefab;

    public CustomerHUD AssignUI(Customer customer)
    {
        CustomerHUD hud = Instantiate(hudPrefab, transform);
        hud.gameObject.SetActive(true);
        GUIOnObject follow = hud.GetComponent<GUIOnObject>();
        follow.transformToFollow = customer.transform;
        follow.offset = ABOVE_HEAD;
        return hud;
    }
}
