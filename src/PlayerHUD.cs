/*
 * Shows a coin amount at the player's position, reusing a pooled pickup whose label is disabled
 * before creating a new one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PlayerHUD : MonoBehaviour
{
  public MoneyPickup moneyPickupPrefab;

  public List<MoneyPickup> _moneyPickupPool;

  public Color red;
  public Color green;

  public void MoneyTransaction(int money)
  {
    foreach (var pitr in _moneyPickupPool)
    {
      // A disabled label marks a pickup as idle and free to reuse.
      if (!pitr.label.enabled)
      {
        AnimatePickup(pitr, money);
        return;
      }
    }

    var pickup = Instantiate(moneyPickupPrefab, transform);
    AnimatePickup(pickup, money);
    _moneyPickupPool.Add(pickup);
  }

  void AnimatePickup (MoneyPickup pickup, int money)
  {
    pickup.cachePosition = GameManager.Player.transform.position;
    pickup.gameObject.name = $"MoneyPickup: {money}";
    pickup.label.text = $"{money}{Shopkeeper.InlineGraphic.coin}";
    // Zero is not above zero, so it shows red.
    pickup.label.color = (money > 0)? green : red;
    pickup.anim.SetTrigger("Animate");
  }
}
