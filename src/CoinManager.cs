using UnityEngine;

// Parent of the coin pouches in the world
public class CoinManager : MonoBehaviour
{
    public CoinPouch pouchPrefab;

    // Without a target the pouch lies at position until picked up; with a target the money moves now
    // (a negative amount pays for something) and the pouch only flies there
    public void Spawn(Vector3 position, int amount, Transform target = null)
    {
        CoinPouch pouch = Instantiate(pouchPrefab, transform);
        pouch.gameObject.SetActive(true);
        pouch.transform.position = position;
        pouch.amount = amount;
        pouch.target = target;
        pouch.isActive = target == null;
        if (target != null)
        {
            GameManager.Shop.ModMoney(amount);
        }
    }
}
