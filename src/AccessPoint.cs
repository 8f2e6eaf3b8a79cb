using UnityEngine;

// Where a customer stands to use a piece of furniture (an inactive child of the furniture prefab)
public class AccessPoint : MonoBehaviour
{
    const float CLEARANCE = 0.2f; // half the size of the room a customer needs

    public LayerMask layerMask; // walls and furniture that take the spot

    Transform cached;
    // Read while the access point is inactive too (it never wakes up)
    public Transform _transform
    {
        get
        {
            if (cached == null) cached = transform;
            return cached;
        }
    }

    // A wall or another piece of furniture (carpets excepted) stands on the spot
    public bool IsBlocked(ShopObject owner)
    {
        Collider[] results = new Collider[10];
        int count = Physics.OverlapBoxNonAlloc(_transform.position + Vector3.up * CLEARANCE, Vector3.one * CLEARANCE, results, Quaternion.identity, layerMask);
        for (int i = 0; i < count; i++)
        {
            if (!results[i].CompareTag("Carpet") && results[i].GetComponentInParent<ShopObject>() != owner) return true;
        }
        return false;
    }
}
