/*
 * Fills a crafting tooltip for one item: a cost row per material, and two outcome rows giving the
 * chance of normal and of one-step-better quality. Each `UpdateAppearance` call destroys the
 * previous cost rows and clones fresh ones from the hidden template. The two outcome rows are
 * cloned once and then reused. Cost labels turn red when the shop lacks the required amount, and
 * the outcome list is hidden once the craftable quality is already Perfect.
 */
using UnityEngine;
using System.Collections.Generic;

public class RadialCraftingCost : MonoBehaviour
{
    public RectTransform costListRect;
    public RectTransform resultListRect;
    public CraftingCostEntry costTemplate;
    public CraftingResultEntry resultTemplate;
    /// <summary>
    /// Keyed by material ID. It holds the cloned cost rows currently on screen so they can be
    /// destroyed on the next update.
    /// </summary>
    public Dictionary<string, CraftingCostEntry> costDict = new Dictionary<string, CraftingCostEntry>();
    public Animator anim;

    public CraftingResultEntry normalResult;
    public CraftingResultEntry luckyResult;

    private void Awake()
    {
        // The templates stay hidden, and clones are switched on explicitly, so only real entries
        // appear in the layout.
        costTemplate.gameObject.SetActive(false);
        resultTemplate.gameObject.SetActive(false);
    }

    public void UpdateAppearance(string itemID)
    {
        // Clearing first matters because `costDict.Add` throws if a material ID is already a key.
        ClearCost();
        GenerateCost(itemID);

        if (normalResult == null)
        {
            normalResult = Instantiate(resultTemplate, resultTemplate.transform.parent, false);
        }
        if(luckyResult == null)
        {
            luckyResult = Instantiate(resultTemplate, resultTemplate.transform.parent, false);
        }
        
        UpdateResult(itemID);
    }

    public void Mode(bool singleOption)
    {
        if (singleOption)
        {
            costListRect.anchoredPosition = new Vector2(-50, 0);
            resultListRect.anchoredPosition = new Vector2(50, 0);
        }
        else
        {
            costListRect.anchoredPosition = new Vector2(-80, 0);
            resultListRect.anchoredPosition = new Vector2(80, 0);
        }
    }
    
    void ClearCost()
    {
        foreach(string materialID in costDict.Keys)
        {
            Destroy(costDict[materialID].gameObject);
        }
        // The old dictionary is replaced rather than edited, since removing keys while enumerating
        // them would throw.
        costDict = new Dictionary<string, CraftingCostEntry>();
    }

    void GenerateCost(string itemID)
    {
        foreach (KeyValuePair<string, int> material in GameManager.Game.Items[itemID].craftingcost)
        {
            CraftingCostEntry entry = Instantiate(costTemplate, costTemplate.transform.parent, false);
            // This reads the same amount as `material.Value`.
            entry.label.text = GameManager.Game.Items[itemID].craftingcost[material.Key].ToString();
            entry.icon.sprite = GameManager.Game.GetItemIcon(material.Key);
            if (GameManager.Shop.HasResource(material.Key, material.Value))
            {
                entry.label.color = Color.white;
            }
            else
            {
                entry.label.color = Color.red;
            }
            entry.gameObject.SetActive(true);
            costDict.Add(material.Key, entry);
        }
    }

    void UpdateResult(string itemID)
    {
        if ((int)GameManager.Shop.GetCraftableQuality(GameManager.Game.Items[itemID]) < (int)Shopkeeper.Quality.Perfect)
        {
            // The lucky chance is 4 minus half the quality's integer value, and the normal chance
            // is the rest of 100. For example, a quality value of 2 gives a 3% lucky chance and
            // "97%" normal; a value of 0 gives 4% and 96%.
            normalResult.label.text = (100 - (4 - (int)GameManager.Shop.GetCraftableQuality(GameManager.Game.Items[itemID]) / 2f)).ToString() + "%";
            normalResult.label.color = ColorPalette.Quality[GameManager.Shop.GetCraftableQuality(GameManager.Game.Items[itemID])];
            normalResult.gameObject.SetActive(true);

            luckyResult.label.text = (4 - (int)GameManager.Shop.GetCraftableQuality(GameManager.Game.Items[itemID]) / 2f).ToString() + "%";
            // The lucky row uses the next quality's colour. That step exists because this branch
            // only runs below Perfect.
            luckyResult.label.color = ColorPalette.Quality[GameManager.Shop.GetCraftableQuality(GameManager.Game.Items[itemID]) + 1];
            luckyResult.gameObject.SetActive(true);

            resultListRect.gameObject.SetActive(true);
        }
        else
        {
            // At Perfect there is no better outcome, so the whole result list is hidden.
            resultListRect.gameObject.SetActive(false);
        }
    }
}
