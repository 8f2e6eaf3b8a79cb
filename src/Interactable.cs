/*
 * Handles how an interactable object in the shop is highlighted and used. It keeps itself in the
 * shop's interactables list and the player's awareness set as it is enabled, disabled or placed.
 * It tints its renderers' materials through the _Interact shader colour. Highlight and unhighlight
 * are driven by selection through SetHighlight, awareness enter and exit events switch between the
 * in-range colour and the original materials, and AppearInvalid and stayInvalid keep the invalid
 * tint on. AssignOriginalMaterials undoes the tinting by putting the cached shared materials back.
 * Interact and Alternate pass input to the Unity events unless UI or object placement is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.AI;
using Newtonsoft.Json;
using Random=UnityEngine.Random;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;
using TMPro;
using InControl;

 /// <summary>
/// Collection of methods & properties offered as Actions on interactalbe objects
/// </summary>
public class Interactable : MonoBehaviour
{
    /// <summary>Keep track of highlighted state if muted</summary>
    [Tooltip("When muted, keep track of its true state")]
    public bool selectedState;

    /// <summary>Mute the highlight</summary>
    [Tooltip("Mute highlighting feedback")]
    public bool mute;

    public bool isCustomer;

    /// <summary>
    /// When true, unhighlighting repaints the invalid tint and the awareness events leave the
    /// colour alone, so an object that was set down in an invalid spot stays marked.
    /// </summary>
    public bool stayInvalid;

    /// <summary>Name of interactable reveived from the prefab</summary>
    public string label;

    /// <summary>Collider place on the interactable</summary>
    [FormerlySerializedAs("collider")]
    public Collider[] _collider;

    /// <summary>Does the furniture check for collisions when being placed down</summary>
    [HideInInspector, Tooltip("Will be added/removed when placing this object")]
    public PlacementValidation checkCollision;

    /// <summary>Renderers to modify when highlighting</summary>
    public List<Renderer> renderers = new List<Renderer>();

    /// <summary>Materials to reset back to once highlight is turned off</summary>
    public List<Material> originalMaterials = new List<Material>();

    /// <summary>Serializable parameterless Unity event</summary>
    [Serializable] public class Event : UnityEvent { }
    
    /// <summary>Highlight and register input on the primary button use</summary>
    [HeaderAttribute("Events")] 
    public Event onInteract;

    /// <summary> Highlight and register input on the secondary button use</summary>
    public Event onAlternate;

    /// <summary>OnPickup is called when the player takes the item</summary>
    public Event onPickup;
    /// <summary>OnPlace is called when the player presses interact on this item to place it in the world</summary>
    public Event onPlaced;
    
    /// <summary>Highlight event triggered on selected</summary>
    public Event onHighlight;

    /// <summary>Reset 'Highlight' event action</summary>
    public Event onUnhighlight;

    /// <summary>Triggered when the player is entering this interactables awareness area</summary>
    public Event onAwarenessEnter;
    
    /// <summary>Triggered when the player is exiting this interactables awareness area</summary>
    public Event onAwarenessExit;

    /// <summary>
    /// Events raised when the cursor enters or leaves the object.
    /// </summary>
    public Event onCursorEnter;
    public Event onCursorExit;

    /// <summary>This Colliders bounds to use when previewing the colliders appearance in a menu such as the decor menu</summary>
    public PreviewBounds previewBounds;

    /// <summary>Shader int property ID for _Interact so we don't have to look it up often</summary>
    private readonly int _interactId    = Shader.PropertyToID("_Interact");
    /// <summary> Shader int property ID for _FresnelPower so we don't have to look it up often</summary>
    private readonly int _fresnelPowerId= Shader.PropertyToID("_FresnelPower");
    /// <summary>
    /// The running pulse coroutine, kept so a new pulse can stop the one before it.
    /// </summary>
    private Coroutine pulseRoutine;

    /// <summary>
    /// Editor setup: sets the tag and layer, collects the child renderers and colliders, and makes
    /// any rigidbodies kinematic and free of gravity so they are not moved by physics.
    /// </summary>
    private void Reset()
    {
        gameObject.tag                      = "Interactable";
        gameObject.layer                    = LayerMask.NameToLayer("Interactable");

        renderers = new List<Renderer>();
        renderers.AddRange(GetComponentsInChildren<Renderer>());

        // Only colliders on this object are gathered, not those on its children.
        if (GetComponent<Collider>())
            _collider                       = GetComponents<Collider>();

        // Without colliders the rigidbody setup is skipped.
        if (_collider.Length <= 0)
            return;
        
        var rigids = GetComponents<Rigidbody>();
        for (int i = 0; i < rigids.Length; i++)
        {
            rigids[i].useGravity            = false;
            rigids[i].isKinematic           = true;
        }
    }

    /// <summary>
    /// True while the invalid tint is not applied. AppearInvalid reads it so that it only repaints
    /// when the state changes.
    /// </summary>
    [HideInInspector]
    public bool isValid = true;
    /// <summary>
    /// Caches each distinct shared material before any tinting, so AssignOriginalMaterials has
    /// originals to put back.
    /// </summary>
    private void Awake()
    {
        if (Debug.isDebugBuild)
        {
            if (renderers.Count == 0)
                Debug.LogError("Interactable has no renderer assigned to provide highlight feedback");

            foreach (var rend in renderers)
            {
                if (rend == null)
                    Debug.LogError($"Interactable on {gameObject.name} has a renderer array that contains a null");
            }
        }

        foreach (var rend in renderers)
        {
            foreach (var mat in rend.sharedMaterials)
            {
                if (!originalMaterials.Contains(mat))
                    originalMaterials.Add(mat);
            }
        }
        
        // Placing the object adds it to the shop list, unless it is already in the list.
        onPlaced.AddListener(() =>
        {
            if (GameManager.shopIsValid && !GameManager.Shop.interactables.Contains(this))
                GameManager.Shop.interactables.Add(this);
        });
    }

    /// <summary>
    /// Added in Start, so these listeners come after the one from Awake.
    /// </summary>
    public void Start()
    {
        onPlaced.AddListener(() =>
        {
            App.Audio.PlaceFurniture();
        });

        // Entering awareness range tints the object with the in-range colour. Leaving the range
        // restores the materials.
        onAwarenessEnter.AddListener(() =>
        {
            //If dropped down, this will be true.
            if (!stayInvalid)
                HighlightColor(ColorPalette.inRange);
        });

        onAwarenessExit.AddListener(() =>
        {
            if (!stayInvalid)
                AssignOriginalMaterials();
        });
    }
    /// <summary>
    /// Removes the object from both the shop list and the player's awareness. Nothing is done
    /// unless both the shop and the player exist.
    /// </summary>
    public void Destroy()
    {
        if (!GameManager.shopIsValid) {return;}
        if (!GameManager.playerIsValid) {return;}
        if (GameManager.Shop.interactables.Contains(this))
        {
            GameManager.Shop.interactables.Remove(this);
            GameManager.Player.awareness.Remove(this);
        }
    }

    /// <summary>
    /// Registers the object again and asks awareness to recheck ranges, so an object enabled next
    /// to the player is picked up without moving.
    /// </summary>
    public void OnEnable()
    {
        if (!GameManager.shopIsValid) {return;}
        if (!GameManager.playerIsValid) {return;}
        if (!GameManager.Shop.interactables.Contains(this))
        {
            GameManager.Shop.interactables.Add(this);
            // Awareness is only rechecked when the object was not already in the list.
            GameManager.Player.awareness.RangeCheck();
        }
    }

    /// <summary>
    /// Leaves awareness, leaves the shop list and drops any tint, so a disabled object keeps no
    /// highlight.
    /// </summary>
    public void OnDisable()
    {
        if (!GameManager.shopIsValid) {return;}
        if (!GameManager.playerIsValid) {return;}
        if (GameManager.Shop.interactables.Contains(this))
        {
            GameManager.Player.awareness.Remove(this);
            // Reduce checking
            GameManager.Shop.interactables.Remove(this);
            
            // Runs only if the object was in the list.
            AssignOriginalMaterials();
        }
    }

    /// <summary>
    /// Records the selection even when muted, so that setting Mute later can replay it.
    /// </summary>
    public void SetHighlight(bool dir)
    {
        selectedState = dir;

        if (!mute)
        {
            if (dir)
                Highlight();
            else
            {                
                // isValid is set to true first so that AppearInvalid paints the invalid tint
                // again; otherwise its transition check would skip the paint.
                if (stayInvalid)
                {
                    isValid = true;
                    AppearInvalid(true, true);
                }
                else
                    Unhighlight();
            }
        }
        else
        {
            // While muted, selection only clears the tint and hides the selection info.
            AssignOriginalMaterials();
            if (GameManager.gameUIIsValid)
                GameManager.GameUI.selectionInfo.Disable();
        }
    }

    /// <summary>
    /// Highlights only objects that have something to do, then shows the label and refreshes the
    /// prompts.
    /// </summary>
    private void Highlight()
    {
        // Only listeners assigned in the inspector count. Listeners added with AddListener at
        // runtime do not make the object highlightable.
        if (onInteract.GetPersistentEventCount() > 0 || onAlternate.GetPersistentEventCount() > 0)
        {
            // An object that stays invalid is highlighted with the in-range colour, not the
            // interact colour.
            var highlightColor = stayInvalid ? ColorPalette.inRange : ColorPalette.interact;
            HighlightColor(highlightColor);
            
            onHighlight?.Invoke();

            if (GameManager.gameUIIsValid)
            {
                // The selection label is hidden while the player is placing an object.
                if (GameManager.playerIsValid && !GameManager.Player.isPlacingAnObject)
                    ShowSelectionGUI();
                if (GameManager.GameUI.usePrompts) {GameManager.GameUI.Prompts.Refresh(); }
            }
            
            isValid = true;
        }
    }

    /// <summary>
    /// Unhighlight
    /// </summary>
    private void Unhighlight()
    {        
        // An object the player is carrying returns to its plain materials. Otherwise, if it is
        // still in awareness range, the awareness enter event is raised again to bring back the
        // in-range colour.
        if (GameManager.playerIsValid)
        {
            //If we're unselected, and the player is holding an item, reset to the materials of the object IE. Not highlighted
            if (GameManager.Player.objectToPlace != null && GameManager.Player.objectToPlace.interactable == this)
                AssignOriginalMaterials();
            //If we're unselected but the player is within awareness range, reset to highlight color
            else if (GameManager.Player.awareness.inRange.Contains(this))
                onAwarenessEnter.Invoke();
        }

        // The selection info is hidden only if it is following this object, so that another
        // object's label is left alone.
        onUnhighlight?.Invoke();

        if (GameManager.gameUIIsValid)
        {
            if (GameManager.GameUI.selectionInfo.guiOnObject.transformToFollow == transform)
                GameManager.GameUI.selectionInfo.Disable();
            if (GameManager.GameUI.usePrompts) {GameManager.GameUI.Prompts.Refresh(); }
        }

        isValid = true;
    }

    /// <summary>
    /// Blocked while the game UI is active or while an object is being placed.
    /// </summary>
    public void Interact()
    {
        if(onInteract != null && !GameManager.GameUI.IsActive && !GameManager.Player.isPlacingAnObject)
        {
            // With a device binding source, the interaction is also blocked while the furniture
            // GUI is open.
            if (App.Input.InputType() == BindingSourceType.DeviceBindingSource)
            {
                if (!GameManager.GameUI.furnitureGUI.isActive)
                    onInteract.Invoke();
            }
            else
                onInteract.Invoke();
        }
        else if (Debug.isDebugBuild && onInteract == null)
            Debug.Log($"Interact was called on {name} but it contained no action.");
    }
    /// <summary>
    /// Same checks as Interact, without the furniture GUI check.
    /// </summary>
    public void Alternate()
    {
        if(onAlternate != null && !GameManager.GameUI.IsActive && !GameManager.Player.isPlacingAnObject)
            onAlternate.Invoke();
        else if (Debug.isDebugBuild && onAlternate == null)
            Debug.Log($"Alternate was called on {name} but it contained no action.");
    }

    /// <summary>
    /// Setting Mute applies the last recorded selection again under the new mute state.
    /// </summary>
    public bool Mute
    {
        set
        {
            mute = value;
            SetHighlight(selectedState);
        }
        get { return mute; }
    }

    /// <summary>
    /// stayInvalid is overwritten on every call. Paint is applied only when the state flips: valid
    /// to invalid enables the unlit pass with the invalid colour at alpha 1, and invalid to valid
    /// disables it and sets alpha 0.
    /// </summary>
    public void AppearInvalid(bool setinvalid, bool alwaysAppearInvalid = false)
    {
        stayInvalid = alwaysAppearInvalid;

        if (isValid && setinvalid)
        {
            foreach (var rend in renderers)
            {
                // Renderer.materials returns instanced copies, so the tint changes only this
                // object and not the shared assets.
                foreach (var mat in rend.materials)
                {
                    if (mat.HasProperty(_interactId))
                    {
                        mat.SetShaderPassEnabled("SRPDefaultUnlit", true);
                        mat.SetColor(_interactId, ProjectUtility.ColorAlpha(ColorPalette.invalid, 1f));
                    }
                }
            }
            isValid = false;
        }
        else if (!isValid && !setinvalid)
        {
            // Clears the tint by setting alpha 0 and turning the pass off.
            foreach (var rend in renderers)
            {
                foreach (var mat in rend.materials)
                {
                    if (mat.HasProperty(_interactId))
                    {
                        mat.SetShaderPassEnabled("SRPDefaultUnlit", false);
                        mat.SetColor(_interactId, ProjectUtility.ColorAlpha(ColorPalette.invalid, 0f));
                    }
                }
            }
            isValid = true;
        }
    }

    /// <summary>
    /// Restarting stops any pulse already running, so only one pulse changes the fresnel power at a
    /// time.
    /// </summary>
    public void PulseInvalid()
    {
        if (pulseRoutine != null)
            StopCoroutine(pulseRoutine);
        
        pulseRoutine = StartCoroutine(PulseInvalidRoutine());
    }

    /// <summary>
    /// Eases _FresnelPower over 0.5 seconds from 1 back to the value stored on the first cached
    /// original material.
    /// </summary>
    IEnumerator PulseInvalidRoutine()
    {
        float time     = 0f;
        float duration = 0.5f;
        float from     = 1f;
        // Requires at least one cached original material.
        float to       = originalMaterials[0].GetFloat(_fresnelPowerId);
        
        while (time < duration)
        {
            // For example, with a target of 5, at 0.25 seconds the value is Lerp(1, 5, 0.5) = 3.
            var value = Mathf.Lerp(from, to, time / duration);

            foreach (var renderer in renderers)
            {
                foreach (var mat in renderer.materials)
                    mat.SetFloat(_fresnelPowerId, value);
            }
    
            time += Time.deltaTime;
            yield return null;
        }

        // Sets the exact target, because the last frame of the loop can stop short of it.
        foreach (var renderer in renderers)
        {
            foreach (var mat in renderer.materials)
                mat.SetFloat(_fresnelPowerId, to);
        }

        pulseRoutine = null;
    }

    /// <summary>
    /// The setter changes every collider, while the getter reads only the first one.
    /// </summary>
    public bool isTrigger
    {
        set 
        {
            foreach (var col in _collider)
            {
                col.isTrigger = value;
            }
        }

        get
        {
            return _collider[0].isTrigger;
        }
    }

    /// <summary>
    /// Distance to the nearest surface point among all colliders, using ClosestPoint on each.
    /// </summary>
    public float DistanceTo(Vector3 pos)
    {
        float[] distances = new float[_collider.Length];
        for (int i = 0; i < _collider.Length; i++)
        {
            distances[i] = Vector3.Distance(pos, _collider[i].ClosestPoint(pos));
        }
        return Mathf.Min(distances);
    }

    /// <summary>
    /// ClosestPointOnColliders
    /// </summary>
    /// <param name="pos"></param>
    /// <returns></returns>
    public Vector3 ClosestPointOnColliders(Vector3 pos)
    {
        // Starts from the sentinel (1000, 1000, 1000). A candidate replaces it only if it is
        // nearer to pos, so with no colliders the sentinel is returned.
        Vector3 closestPoint = Vector3.one * 1000;
        for (int i = 0; i < _collider.Length; i++)
        {
            var thisPoint = _collider[i].ClosestPoint(pos);
            if (Vector3.Distance(pos, thisPoint) < Vector3.Distance(pos, closestPoint))
                closestPoint = thisPoint;
        }
        return closestPoint;
    }

    /// <summary>
    /// The label offset follows the camera height: Remap maps a height offset of 3.5 to 7.5 onto 0
    /// to 1, so 5.5 gives 0.5.
    /// </summary>
    public void ShowSelectionGUI()
    {
        if (GameManager.gameUIIsValid && GameManager.playerIsValid)
        {
            if (previewBounds == null)
            {
                GameManager.GameUI.selectionInfo.SetText(
                    label, 
                    transform, 
                    GameManager.GameUI.selectionInfo.LabelOffset(
                        ProjectUtility.Remap(GameManager.Player.playModeTransposer.m_HeightOffset, 3.5f, 7.5f, 0, 1)), 
                    new Vector3());
            }
            else
            {
                // Anchors the label at the bottom centre of the preview bounds, which are stored
                // relative to the object.
                var center = previewBounds.bounds.center;
                //Find the bottom of the bounds relative to origin for this gameObject
                var pos = new Vector3(center.x, previewBounds.bounds.center.y - previewBounds.bounds.extents.y,
                    center.z);
                GameManager.GameUI.selectionInfo.SetText(
                    label, 
                    transform, 
                    GameManager.GameUI.selectionInfo.LabelOffset(
                        ProjectUtility.Remap(GameManager.Player.playModeTransposer.m_HeightOffset, 3.5f, 7.5f, 0, 1)), 
                    pos);
            }
        }
        else
            GameManager.GameUI.selectionInfo.SetText(label, transform, new Vector3(), new Vector3());
    }

    /// <summary>
    /// AssignOriginalMaterials
    /// </summary>
    private void AssignOriginalMaterials()
    {
        // Swaps each instanced material back to its cached original, which removes every tint
        // applied through materials.
        if (originalMaterials != null)
        {
            foreach (var rend in renderers)
            {
                var rendMats = rend.sharedMaterials;
                for (int i = 0; i < rendMats.Length; i++)
                {
                    for (int j = 0; j < originalMaterials.Count; j++)
                    {
                        // Unity names instanced copies with " (Instance)" after the original name.
                        // A match destroys the copy and puts the shared original back in that
                        // slot.
                        if (rendMats[i].name == originalMaterials[j].name + " (Instance)")
                        {
                            Destroy(rendMats[i]);
                            rendMats[i] = originalMaterials[j];
                        }
                    }
                }
                // Assigns the whole array back, because editing the copied array alone does not
                // change the renderer.
                rend.materials = rendMats;
            }
        }
    }

    /// <summary>
    /// Applies a colour through the _Interact property on every material instance.
    /// </summary>
    private void HighlightColor(Color col, float alpha = 1f)
    {
        foreach (var rend in renderers)
        {
            foreach (var mat in rend.materials)
            {
                // The colour is always written at full alpha. The alpha argument only decides
                // whether the unlit pass is on, and an alpha of 0 turns it off.
                mat.SetShaderPassEnabled("SRPDefaultUnlit", alpha == 0f ? false : true);
                mat.SetColor(_interactId, ProjectUtility.ColorAlpha(col, 1f));
            }
        }
    }
}
