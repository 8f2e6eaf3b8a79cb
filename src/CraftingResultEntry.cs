/*
 * Holds the label and animator references for one crafting outcome row.
 */
using UnityEngine;
using TMPro;

public class CraftingResultEntry : MonoBehaviour
{
    public TMP_Text label;
    public Animator anim;
}
