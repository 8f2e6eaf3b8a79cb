/*
 * Opens the shop from the door's interactable when the player may open it and the shop is closed;
 * Close puts the door back where it stood at Awake and stops its motion. The interactable's label
 * switches between opening the shop and plain entrance text.
 */
using UnityEngine;

// The shop's door: interacting opens the shop for the day; at day end the door is shut again
public class Entrance : MonoBehaviour
{
    public Interactable interactable;

    Door door;
    Vector3 doorposition;
    Quaternion doorrotation;

    void Awake()
    {
        // Registers itself with the shop so the shop can reach the door.
        if (GameManager.shopIsValid) GameManager.Shop.entrance = this;
        door = GetComponentInChildren<Door>();
        if (door != null)
        {
            // The door's starting local pose, restored by Close.
            doorposition = door.transform.localPosition;
            doorrotation = door.transform.localRotation;
        }
        UpdateLabel();
    }

    // Persistent onInteract listener of the entrance prefab
    public void OpenShop()
    {
        // All three must hold; otherwise the invalid sound plays and an enabled hint is
        // highlighted.
        if (GameManager.Player.canOpenShop && GameManager.Shop.IsClosed && GameManager.Shop.CanOpen())
        {
            // Disabled so the door cannot open the shop a second time that day.
            interactable.enabled = false;
            GameManager.Shop.SwitchState(Shop.State.Open);
            UpdateLabel();
        }
        else
        {
            App.Audio.Invalid();
            if (GameManager.GameUI.hint.enabled) GameManager.GameUI.hint.DrawAttention();
        }
    }

    public void Close()
    {
        if (door != null)
        {
            // Velocities are cleared so the reset door does not keep swinging from its last push.
            door.rb.velocity = Vector3.zero;
            door.rb.angularVelocity = Vector3.zero;
            door.transform.localPosition = doorposition;
            door.transform.localRotation = doorrotation;
        }
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        // While the shop is open or closing the label reads entrance; when closed, or with no
        // shop, it offers to open the shop.
        interactable.label = Translator.Translate(GameManager.shopIsValid && !GameManager.Shop.IsClosed ? "entrance" : "openShop");
    }
}
