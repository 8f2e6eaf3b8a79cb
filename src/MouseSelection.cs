using UnityEngine;

// Finds the interactable under the mouse cursor: a ray from the main camera through the mouse position, each frame
public class MouseSelection : MonoBehaviour
{
    public Collider hitCollider;
    public bool mute;
    public float maxDistance = 100f;

    void Update()
    {
        hitCollider = null;
        if (mute || Camera.main == null) return;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out RaycastHit hit, maxDistance, 1 << LayerMask.NameToLayer("Interactable")))
        {
            hitCollider = hit.collider;
        }
    }
}
