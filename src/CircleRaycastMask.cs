/*
 * Limits UI raycast hits on this rectangle to a circle of `radius` around the rect's center. It
 * also draws that circle as a cyan gizmo, scaled by the parent canvas scaler, while the object is
 * selected in the editor.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class CircleRaycastMask : MonoBehaviour, ICanvasRaycastFilter
{
    public float radius;
    public RectTransform rectTransform;

    private void Reset()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
    {
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, screenPoint, eventCamera, out local);

        Vector2 pivotOffset = rectTransform.pivot - new Vector2(.5f, .5f);
        // The local point is measured from the pivot, so the pivot's offset from center is added
        // back. For example, a 100x100 rect with pivot (0,0) gives delta (-50,-50), and its center
        // point (50,50) becomes (0,0).
        Vector2 delta = Vector2.Scale(rectTransform.rect.size, pivotOffset);

        return ((local + delta).magnitude < radius);
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(transform.position, radius * GetComponentInParent<UnityEngine.UI.CanvasScaler>().scaleFactor);
    }
}
