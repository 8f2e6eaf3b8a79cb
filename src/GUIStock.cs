/*
 * Keeps an on-screen stock list in step with the shop inventory. ModItem changes per-item entries,
 * which are grouped under per-category containers, and then refreshes the capacity label and the
 * box fill of the shop's storage furniture. InitGUIStock passes ModItem the gap between each
 * inventory count and the shown count, so calling it again brings the list back in step. Inventory
 * totals are recomputed from the shop each time, not taken from the shown entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GUIStock : MonoBehaviour
{
	[Header("Prefabs")]
	public GUIStockCategory categoryPrefab;
	public GUIStockItem itemPrefab;

	[Header("Transforms")]
	public Transform layout;
	/// <summary>
	/// Keyed by item category. Containers are created on demand and never removed here.
	/// </summary>
	public Dictionary<string, GUIStockCategory> categories = new Dictionary<string, GUIStockCategory>();
	/// <summary>
	/// Keyed by item id. An entry leaves this map once its count drops to zero or below after init,
	/// and a later ModItem for that id builds a fresh entry.
	/// </summary>
	public Dictionary<string, GUIStockItem> items = new Dictionary<string, GUIStockItem>();

	[Header("Capacity")]
	public TMP_Text capacityLabel;
	private Coroutine capacityAnimRoutine;
	public AnimationCurve capacityAnimCurve;
	public float capacityAnimSpeed = 0.5f;

	private int deleteID = Animator.StringToHash("Delete");
	private int modID = Animator.StringToHash("Mod");
	private int modPosID = Animator.StringToHash("ModPositive");
	private int modNegID = Animator.StringToHash("ModNegative");

	public void InitGUIStock()
	{
		if(GameManager.shopIsValid)
		{
			foreach(var key in GameManager.Shop.inventory.Keys)
			{
				// Passes the difference: an inventory of 5 with 3 shown gives +2, and an id not
				// yet shown gets its full inventory count.
				ModItem(key, GameManager.Shop.inventory[key].Count - (items.ContainsKey(key) ? items[key].count : 0));
			}
		}
	}

	public void ModItem(string id, int number)
	{
		if(!categories.ContainsKey(GameManager.Game.Items[id].category))
		{
			categories.Add(GameManager.Game.Items[id].category, Instantiate(categoryPrefab, layout, false));		
		}
		if(!items.ContainsKey(id))
		{
			items.Add(id, Instantiate(itemPrefab, categories[GameManager.Game.Items[id].category].transform, false));
			items[id].graphic.sprite = ProjectUtility.ToIcon(id);
		}

		items[id].count += number;

		// Before init is done, no animation runs and entries at zero or below stay in the map.
		if(GameManager.initdone)
		{
			items[id].animator.SetTrigger(modID);
			// A change of zero counts as negative here.
			items[id].animator.SetTrigger(number > 0 ? modPosID : modNegID);

			if(items[id].count <= 0)
			{
				// Only the Delete trigger is fired; this method does not destroy the entry's
				// GameObject.
				items[id].animator.SetTrigger(deleteID);
				items.Remove(id);
			}
		}
		UpdateHUD();
		UpdateStorageAppearances();
	}

	public void UpdateHUD()
	{
		if(!GameManager.shopIsValid) { return; } // If this is the case it will result in an error, so we just wanna return

		// The lambda parameter hides the items field and stands for each inventory list.
		int count = GameManager.Shop.inventory.Values.Sum(items => items.Count);
		capacityLabel.text = Translator.Translate("stockCapacity") + ": " + count + "/" + GameManager.Shop.capacity.ToString();
		// The label turns red only when the total exceeds capacity; a total equal to capacity
		// stays white.
		capacityLabel.color = count > GameManager.Shop.capacity ? Color.red : Color.white;
		// Visibility follows the number of shown entries, not the inventory.
		capacityLabel.gameObject.SetActive(this.items.Count > 0);

		// Restarting here keeps only one pulse running at a time.
		if(capacityAnimRoutine != null) { StopCoroutine(capacityAnimRoutine); }
		capacityAnimRoutine = StartCoroutine(ModCapacityAnimation());
	}

	/// <summary>
	/// Scales the label from 1 towards 1.1 along the curve over capacityAnimSpeed seconds of
	/// unscaled time, so it also runs while timeScale is zero, then resets the scale to 1.
	/// </summary>
	private IEnumerator ModCapacityAnimation()
	{
		Vector3 from = Vector3.one;
		Vector3 to = Vector3.one * 1.1f;
		float t = 0;

		while (t < 1)
		{
            capacityLabel.transform.localScale = Vector3.Lerp(from, to, capacityAnimCurve.Evaluate(t));
			t += Time.unscaledDeltaTime / capacityAnimSpeed;
			yield return null;
		}
		capacityLabel.transform.localScale = from;

		capacityAnimRoutine = null;
	}

	/// <summary>
	/// Items beyond basecapacity are spread over the storages in list order, filling each one
	/// before the next. Example: 30 items, a base of 20 and two storages of 6 leave 10 over, so the
	/// first storage is full with 4 left, the second shows 4/6 ≈ 0.67, and any later storage shows
	/// 0.
	/// </summary>
	public void UpdateStorageAppearances()
	{
		if(!GameManager.shopIsValid) { return; } // If this is the case it will result in an error, so we just wanna return

		int inventoryLeftover = GameManager.Shop.inventory.Values.Sum(items => items.Count) - GameManager.Shop.basecapacity;
		foreach(var storage in GameManager.Shop.storages)
		{
			if(storage == null) { Debug.LogError("This should never be null, report to Morgan ASAP"); continue; }
			if(inventoryLeftover >= storage.furniture.capacity) { storage.ShowBoxes(1); inventoryLeftover -= storage.furniture.capacity; } // 100% full
			else if(inventoryLeftover <= 0) { storage.ShowBoxes(0); } // 0% occupied, even if weird numbers get fed
			else { storage.ShowBoxes(((float)inventoryLeftover / storage.furniture.capacity)); inventoryLeftover = 0; } // partially full and still leftover items
		}
	}

	/// <summary>
	/// Rebuilds only the label text and leaves colour, visibility and animation as they are.
	/// </summary>
	public void Translate()
	{
		int count = GameManager.Shop.inventory.Values.Sum(items => items.Count);
		capacityLabel.text = Translator.Translate("stockCapacity") + ": " + count + "/" + GameManager.Shop.capacity.ToString();
	}
}
