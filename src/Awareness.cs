/*
 * Tracks interactables inside this object's sphere trigger and picks one to act on. Trigger
 * events, Consider and RangeCheck move entries from the candidate list all into inRange. Each
 * Update then chooses either the interactable under the mouse (cursor) or the nearest one
 * (closest), and the d-pad can override that by cycling dpadSelect, which is read through
 * preferred. Highlight changes highlight state and fires cursor events, and SwitchBinding,
 * subscribed in Start, turns mouse selection on or off as the input type changes.
 */
using System.Collections.Generic;
using UnityEngine;
using InControl;
using StOpenNS;
using System;
using System.Linq;

[RequireComponent(typeof(SphereCollider))]

public class Awareness : MonoBehaviour
{
    [Header("References")]
    public SphereCollider col;
    public MouseSelection mouseSelection;
    /// <summary>
    /// Target last highlighted by Update. Comparing closest against it detects a change, so
    /// clearing it forces a fresh highlight.
    /// </summary>
    public Interactable prevClosest; // the previous closest
    public int dpadSelect;

    [Header("Awareness Settings")]
    public bool useDistanceToCollider = true;
        // use the closest distance to an interactables colliders

    [Header("References (pre-assigned)")]
    
    public List<Interactable> all = new List<Interactable>();
    
    public List<Interactable> inRange = new List<Interactable>();

    private Interactable _closest; // entity
    // aka, closest_reachable
    public Interactable closest
    {
        get
        {
            // With a device binding and nothing stored, the nearest in-range interactable is
            // computed on each read instead of returning null.
            if (_closest == null && GameManager.Player.input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                return GetClosest(inRange);
            }

            return _closest;
        }
        set { _closest = value; }
    }
    public Interactable preferred
    {
        get
        {
            // The d-pad choice wins only when it is a valid index that differs from closest's
            // index; otherwise closest is returned.
            if (
                dpadSelect >= 0 && dpadSelect < inRange.Count
                && inRange.Contains(closest)
                && inRange.IndexOf(closest) != dpadSelect
            )
            {
                return inRange[Mathf.Min(dpadSelect, inRange.Count - 1)];
            } else
            {
                return closest;
            }
        }
    }
    public Interactable _cursor;
    public Interactable cursor
    {
        // With nothing stored, the interactable under the mouse is looked up on each read.
        get { return _cursor == null ? GetCursor(inRange) : _cursor; }
        set { _cursor = value; }
    }

    private BindingSourceType binding;

    public void Start()
    {
        if (GameManager.shopIsValid) all = GameManager.Shop.interactables;
        App.Input.GetPlayerAction().OnLastInputTypeChanged += SwitchBinding;
    }

    public void OnTriggerEnter(Collider col)
    {
        // Matching is by game object against all. The Contains check keeps a second collider of
        // the same object from adding it twice or firing onAwarenessEnter again.
        if (col.CompareTag("Interactable") || col.CompareTag("Carpet"))
        {
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].gameObject == col.gameObject && !inRange.Contains(all[i]))
                {
                    inRange.Add(all[i]);
                    if (all[i].onAwarenessEnter != null)
                    { all[i].onAwarenessEnter.Invoke(); }
                }
            }
            if (GameManager.GameUI.usePrompts)
            { GameManager.GameUI.Prompts.Refresh(); }
        }
    }

    private void Update()
    {
        if (inRange.Count == 0) return;
    
        if (mouseSelection.enabled)
        {
            // Hovering: the owner of the hit collider becomes cursor and is highlighted, and the
            // rest are unhighlighted. The frame then ends, so the closest and d-pad logic below is
            // skipped.
            if (mouseSelection.hitCollider != null)
            {
                foreach (Interactable i in inRange)
                {
                    foreach (Collider c in i._collider)
                    {
                        if (c == mouseSelection.hitCollider)
                        {
                            Highlight(i, true);
                            cursor = i;
                        }
                    }
                    if (i != cursor)
                    { Highlight(i, false); }
                }
                return;
            } else
            {
                // Nothing hovered: all are unhighlighted, stayInvalid ones are shown invalid and
                // disable the selection info panel, and cursor is cleared.
                foreach (Interactable i in inRange)
                {
                    if (i.stayInvalid)
                    {
                        i.AppearInvalid(true, true);
                        Highlight(i, false);
                        if (GameManager.gameUIIsValid)
                        { GameManager.GameUI.selectionInfo.Disable(); }
                    } else
                    {
                        Highlight(i, false);
                    }
                }
                cursor = null;
            }
        }
        else
        {
            // Mouse selection is off but a cursor is still stored. Clear its highlights and reset
            // prevClosest and dpadSelect so the nearest one is lit fresh below.
            if (cursor != null)
            {
                foreach (Interactable i in inRange)
                {
                    Highlight(i, false);
                }
                cursor = null;
                prevClosest = null;
                dpadSelect = -1;
            }

            closest = GetClosest(inRange);
        }

     
        // Highlights are redrawn only when the target changes, so a d-pad pick stays lit until the
        // nearest interactable changes and cancels it.
        if (closest != prevClosest)
        {
            inRange.ForEach(i => Highlight(i, false));
            prevClosest = closest;
            Highlight(closest, true);
            dpadSelect = -1;
        }

        if (!GameManager.GameUI.furnitureGUI.isActive)
        {
            // Steps backward with wraparound. With 3 entries and closest at index 0, dpadSelect
            // goes from -1 to 0, wraps to 3, then becomes 2, lighting the last entry. If closest
            // is not listed, IndexOf gives -1 and the step also lands on the last entry.
            if (App.Input.DPadLeft_Up() || App.Input.DPadDown_Down())
            {
                if (inRange.Count > 1)
                {
                    inRange.ForEach(i => Highlight(i, false));
                    if (dpadSelect == -1)
                    {
                        dpadSelect = inRange.IndexOf(closest);
                    }
                    if (dpadSelect <= 0) { dpadSelect = inRange.Count; }
                    dpadSelect -= 1;
                    Highlight(inRange[dpadSelect], true);
                }
            }
            else if (App.Input.DPadRight_Up() || App.Input.DPadUp_Up())
            {
                // Steps forward with wraparound: from index 2 of 3, 2 + 1 = 3 and 3 % 3 = 0, the
                // first entry.
                if (inRange.Count > 1)
                {
                    inRange.ForEach(i => Highlight(i, false));
                    if (dpadSelect == -1)
                    {
                        dpadSelect = inRange.IndexOf(closest);
                    }
                    dpadSelect += 1;
                    dpadSelect %= inRange.Count;
                    Highlight(inRange[dpadSelect], true);
                }
            }
        }
    }

    public void OnTriggerExit(Collider col)
    {
        if (col.CompareTag("Interactable") || col.CompareTag("Carpet"))
        {
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].gameObject == col.gameObject && inRange.Contains(all[i]))
                {
                    inRange.Remove(all[i]);
                    if (all[i] == cursor)
                    { Highlight(cursor, false); }
 
                    if (all[i].onAwarenessExit != null)
                    { all[i].onAwarenessExit.Invoke(); }
                }
            }
            // Once empty, every selection field is reset so the next entry starts from a clean
            // state.
            if (inRange.Count == 0)
            {
                if (prevClosest != null)
                {
                    Highlight(prevClosest, false);
                } else if (cursor != null)
                {
                    Highlight(cursor, false);
                }

                closest = null;
                prevClosest = null;
                cursor = null;
                dpadSelect = -1;
                if (GameManager.GameUI.usePrompts)
                { GameManager.GameUI.Prompts.Refresh(); }
            }
        }
    }

    /// <summary>
    /// Linear scan for the smallest distance; ties keep the earlier entry, and a null or empty list
    /// gives null. With useDistanceToCollider the nearest collider point is measured, so a large
    /// object with a near edge beats a small one with a nearer centre.
    /// </summary>
    public Interactable GetClosest(List<Interactable> interactables)
    {
        Interactable closestInteractable = null;
        if (interactables != null && interactables.Count > 0)
        {
            float distance = float.PositiveInfinity;
            foreach (Interactable i in interactables)
            {
                Vector3 closestPoint = useDistanceToCollider
                    ? i.ClosestPointOnColliders(transform.position)
                    : i.transform.position;
                float curDist = Vector3.Distance(transform.position, closestPoint);
                if (curDist < distance)
                {
                    closestInteractable = i;
                    distance = curDist;
                }
            }
        }

        return closestInteractable;
    }
    
    /// <summary>
    /// Returns the last in-range interactable owning the hit collider. It returns null if mouse
    /// selection is off, nothing is hit or the list is empty. The scan reads inRange itself.
    /// </summary>
    public Interactable GetCursor(List<Interactable> interactables)
    {
        Interactable cursorInteractable = null;
        if (
            interactables != null && interactables.Count > 0
            && mouseSelection.enabled && mouseSelection.hitCollider != null
        )
        {
            foreach (Interactable i in inRange)
            {
                foreach (Collider c in i._collider)
                {
                    if (c == mouseSelection.hitCollider)
                    {
                        cursorInteractable = i;
                    }
                }
            }
        }

        return cursorInteractable;
    }

    /// <summary>
    /// Skipped while editing the layout or for null. Only a real state change sets the highlight
    /// and, in mouse mode for non-muted interactables, fires onCursorEnter or onCursorExit.
    /// Repeating a state fires nothing, though an already lit stayInvalid one is highlighted again.
    /// </summary>
    public void Highlight(Interactable interactable, bool dir)
    {
        if (GameManager.Game.IsEditingLayout) return;

        if (interactable == null) return;
        if (interactable.selectedState != dir)
        {
            interactable.SetHighlight(dir);
            if (mouseSelection.enabled && !interactable.Mute)
            {
                if (dir && interactable.onCursorEnter != null)
                {
                    interactable.onCursorEnter.Invoke();
                } else if (!dir && interactable.onCursorExit != null)
                {
                    interactable.onCursorExit.Invoke();
                }
            }
        } else
        {
            if (interactable.stayInvalid && dir)
            { interactable.SetHighlight(dir); }
        }
    }

#region awareness stuff

    /// <summary>
    /// Adds a candidate once, then rechecks range without firing onAwarenessEnter.
    /// </summary>
    public void Consider(Interactable i)
    {
        if (!all.Contains(i))
        { all.Add(i); }
        RangeCheck();
    }

    /// <summary>
    /// Drops the interactable from every list and reference so no stale target remains. Indices
    /// shift, so the d-pad pick resets.
    /// </summary>
    public void Remove(Interactable i)
    {
        Highlight(i, false);
        all.Remove(i);
        inRange.Remove(i);
        if (closest == i)
        { closest = null; }
        if (prevClosest == i)
        { prevClosest = null; }
        dpadSelect = -1;
    }

    /// <summary>
    /// Adds candidates nearer than the sphere radius and never removes any.
    /// </summary>
    public void RangeCheck()
    {
        foreach (Interactable i in all)
        {
            if (!inRange.Contains(i))
            {
                float radius = col.radius;
                float dist = i.DistanceTo(transform.position);
                if (dist < radius)
                { inRange.Add(i); }
            }
        }
    }

    /// <summary>
    /// Mouse and keyboard count as one mode: switching between them does nothing, and arriving from
    /// any other binding calls SwitchToMouse. A device binding only turns mouse selection off. The
    /// new type is stored for the next comparison.
    /// </summary>
    public void SwitchBinding(BindingSourceType binding)
    {
        switch (binding)
        {
            case BindingSourceType.DeviceBindingSource:

                mouseSelection.enabled = false;
                break;
            case BindingSourceType.MouseBindingSource:
                if (this.binding == BindingSourceType.KeyBindingSource)
                { break; }
                SwitchToMouse();
                break;
            case BindingSourceType.KeyBindingSource:
                if (this.binding == BindingSourceType.MouseBindingSource)
                { break;}
                SwitchToMouse();
                break;
        }

        this.binding = binding;
    }

    private void SwitchToMouse()
    {
        mouseSelection.enabled = true;
        closest = null;
        prevClosest = null;
        dpadSelect = -1;
        // Calls SetHighlight directly, so every in-range one is lit without cursor events or the
        // layout-editing check.
        foreach (Interactable i in inRange)
        {
            i.SetHighlight(true);
        }
    }

    /// <summary>
    /// Editor aid: draws a line to each in-range interactable, cyan for preferred, ending where
    /// distance is measured.
    /// </summary>
    public void OnDrawGizmosSelected()
    {
        for (int i = 0; i < inRange.Count; i++)
        {
            if (preferred == inRange[i]) {
                Gizmos.color = Color.cyan;
            } else {
                Gizmos.color = Color.grey;
            }
            if (useDistanceToCollider) {
                Gizmos.DrawLine(
                    transform.position,
                    inRange[i].ClosestPointOnColliders(transform.position)
                );
            } else {
                Gizmos.DrawLine(transform.position, inRange[i].transform.position);
            }
        }
    }
#endregion

}
