using UnityEngine;

// A pouch of coins: lying in the world (isActive) until the player walks over it, or flying to where a payment goes
public class CoinPouch : MonoBehaviour
{
    const float PICKUP_RADIUS = 1f;
    const float FLY_SPEED = 6f;

    public bool isActive;
    public int amount;
    public Transform target;

    void Update()
    {
        if (isActive)
        {
            if (GameManager.playerIsValid && Vector3.Distance(GameManager.Player.transform.position, transform.position) <= PICKUP_RADIUS)
            {
                isActive = false;
                GameManager.Shop.ModMoney(amount);
                Destroy(gameObject);
            }
            return;
        }
        if (target != null)
        {
            transform.position = Vector3.MoveTowards(transform.position, target.position, FLY_SPEED * Time.deltaTime);
        }
        if (target == null || transform.position == target.position)
        {
            Destroy(gameObject);
        }
    }
}
