/*
 * Tracks colliders entering and leaving its trigger. When IsValid is read, it rejects the
 * placement if any live collider has a blocking tag. Otherwise, unless the placement is Anywhere,
 * it casts a short ray down to check whether the floor matches the placement.
 */
using System.Collections.Generic;
using UnityEngine;

// Added to furniture while it is carried: valid when it touches nothing tagged in tags and stands where its placement allows
public class PlacementValidation : MonoBehaviour
{
    public const float CARPET_HEIGHT_RAYCAST = 0.5f; // floor rays start above carpets

    public Furniture.Placement placement = Furniture.Placement.Inside;
    public List<string> tags = new List<string> { "Wall", "Interactable", "Player" };

    readonly List<Collider> touching = new List<Collider>();

    public bool IsValid
    {
        get
        {
            // Colliders that are destroyed, disabled or deactivated send no exit event, so they
            // are pruned before the check.
            touching.RemoveAll(c => c == null || !c.enabled || !c.gameObject.activeInHierarchy);
            foreach (Collider c in touching)
            {
                if (tags.Contains(c.gameObject.tag)) return false;
            }
            if (placement == Furniture.Placement.Anywhere) return true;
            RaycastHit hit;
            Vector3 origin = new Vector3(transform.position.x, CARPET_HEIGHT_RAYCAST, transform.position.z);
            // The ray starts 0.5 up, reaches 1 unit down and hits layer 12 only; the hit must also
            // be tagged "Floor".
            bool onfloor = Physics.Raycast(new Ray(origin, Vector3.down), out hit, 1f, 1 << 12) && hit.collider.CompareTag("Floor");
            // Inside needs a floor under the object, and any other placement except Anywhere needs
            // no floor, so an outside piece standing over a Floor tile is invalid.
            return onfloor == (placement == Furniture.Placement.Inside);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Skips its own object and duplicates, so a single exit event removes the collider.
        if (other.gameObject != gameObject && !touching.Contains(other)) touching.Add(other);
    }

    void OnTriggerExit(Collider other)
    {
        touching.Remove(other);
    }
}
