/*
 * Places each GUIRadialButton child evenly around a circle of radius `distance`, starting at the
 * top. Children the left stick points toward are pushed outward by `curve`. Positions are
 * recomputed whenever this object is selected. The tracker marks the children's position, pivot
 * and anchors as driven, so editor edits to them are overridden.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RadialLayout : UIBehaviour, ISelectHandler, IDeselectHandler
{
    public AnimationCurve curve;
    public float distance = 88;
    DrivenRectTransformTracker tracker;

    public void OnSelect(BaseEventData eventData)
    {
        CalculateRadial();
    }

    public void OnDeselect(BaseEventData eventData)
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void CalculateRadial()
    {
        tracker.Clear();

        if (transform.childCount == 0)
            return;
        
        // The step counts every child, including non-button ones, so 4 children give 90° slots.
        float step = 360f / (transform.childCount);
        float axisOffset = 90f;
        
        // Children are visited last to first, starting at 90° (top) and increasing the angle, so
        // they go counter-clockwise.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            GUIRadialButton child = transform.GetChild(i).GetComponent<GUIRadialButton>();
            if(child != null)
            {
                tracker.Add(this, child.rectTransform, DrivenTransformProperties.AnchoredPosition | DrivenTransformProperties.Pivot | DrivenTransformProperties.Anchors);
                Vector3 dir = new Vector3(Mathf.Cos(axisOffset * Mathf.Deg2Rad), Mathf.Sin(axisOffset * Mathf.Deg2Rad), 0f);

                // The stick angle is snapped to the nearest slot, then its distance to this slot
                // is measured. A slot directly under the stick gives 0.
                float angleDist = Mathf.Abs(Mathf.DeltaAngle(-(Mathf.Round(App.Input.LeftStick_Angle() / step) * step), axisOffset + 90)); // 0 - 180
                // This maps 0-180° onto 0-1; for example, 90° gives t = 0.5.
                float t = angleDist / 360f * 2;
                // With the stick at rest the magnitude is 0, so the scale is 1 and buttons sit
                // exactly at `distance`.
                float distScale = 1f + curve.Evaluate(t) * App.Input.LeftStick_Value().magnitude;
                
                child.rectTransform.localPosition = dir * distance * distScale;
                child.rectTransform.pivot = child.rectTransform.anchorMax = child.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);

                axisOffset += step;
            }
        }
    }
}
