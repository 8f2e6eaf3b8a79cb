/*
 * Holds the text and icon references for one material row of a crafting cost list.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CraftingCostEntry : MonoBehaviour
{
    public TMP_Text label;
    public Image icon;
}
