/*
 * Holds a text label and an image reference for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PromptEntry : MonoBehaviour
{
  public TMP_Text label;
  public Image graphic;
}
