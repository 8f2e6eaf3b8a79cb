using UnityEngine;

/// <summary>
/// Used to hold data about bounds to use when rendering a prefab into a 2d image/texture
/// </summary>
public class PreviewBounds : MonoBehaviour
{
    [Tooltip("Bounds for the preview camera to use when previewing a prefab")]
    public Bounds bounds;
    
    void Reset () {
        if (GetComponent<Collider>())
        {
            bounds = GetComponent<Collider>().bounds;
            // Collider bounds are in world space; subtracting the position stores the centre
            // relative to this object, and the gizmo adds it back.
            bounds.center -= transform.position;
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.black;
        Gizmos.DrawWireCube(transform.position + bounds.center, bounds.size);
    }
}
