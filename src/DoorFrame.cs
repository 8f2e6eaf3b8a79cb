/*
 * A trigger volume at a doorway that fades its door while NPCs pass. A collider on the NPC layer
 * entering the trigger starts a fade to transparent, and one exiting starts a fade back; each new
 * fade cancels the one in progress. Fades write an _Alpha shader float through fadeCurve on the
 * renderer's per-object material. Once the door is fully opaque again, that instance is destroyed
 * and the shared original material is restored.
 */
using UnityEngine;
using System.Collections;

[DisallowMultipleComponent]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(SphereCollider))]
public class DoorFrame : MonoBehaviour
{
    public MeshRenderer doorRenderer;

    public AnimationCurve fadeCurve;
    private Material originalMaterial;
    private Coroutine fadeRoutine;
    private float fadeValue = 1;

    private int npcLayer;

    #region Initialization
    /// <summary>
    /// Editor-time setup; a kinematic body without gravity lets the sphere trigger report contacts
    /// without physics moving the frame.
    /// </summary>
    private void Reset()
    {
        gameObject.layer = LayerMask.NameToLayer("DoorFrame");
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;
        var sphereCollider = GetComponent<SphereCollider>();
        sphereCollider.center = new Vector3(0.5f, 0.75f, 0f);
        sphereCollider.radius = 0.25f;
        sphereCollider.isTrigger = true;

        var door = GetComponentInChildren<Door>();
        if (door != null && door.GetComponent<MeshRenderer>() != null)
        {
            doorRenderer = door.GetComponent<MeshRenderer>();
        }
    }

    private void Start()
    {
        // doorRenderer must be assigned before Start. The shared material is captured here, before
        // any access to .material creates a per-object copy.
        originalMaterial = doorRenderer.sharedMaterial;
        npcLayer = LayerMask.NameToLayer("NPC");
    }
    #endregion

    #region Methods
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == npcLayer)
        {
            if (fadeRoutine != null) StopCoroutine(fadeRoutine);
            fadeRoutine = StartCoroutine(FadeDoor(true));
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == npcLayer)
        {
            if (fadeRoutine != null) StopCoroutine(fadeRoutine);
            fadeRoutine = StartCoroutine(FadeDoor(false));
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator FadeDoor(bool dir)
    {
        // Starting from the current fadeValue lets an interrupted fade reverse smoothly. For
        // example, a fade-out stopped at 0.4 fades back in from 0.4 to 1, still over the full half
        // second.
        float start = fadeValue;
        float end = dir ? 0 : 1;
        float duration = 0.5f;

        // t advances by deltaTime / 0.5, so the loop lasts about 0.5 seconds. fadeValue moves
        // linearly, and fadeCurve shapes the alpha that is actually applied.
        for (float t = 0; t < 1; t += Time.deltaTime / duration)
        {
            fadeValue = Mathf.Lerp(start, end, t);
            doorRenderer.material.SetFloat("_Alpha", fadeCurve.Evaluate(fadeValue));
            yield return null;
        }

        // The loop exits before t reaches 1, so the final alpha is written directly as 0 or 1.
        doorRenderer.material.SetFloat("_Alpha", dir ? 0 : 1);

        if (!dir)
        {
            Destroy(doorRenderer.material);
            doorRenderer.material = originalMaterial;
        }

        fadeRoutine = null;
    }
    #endregion
}
