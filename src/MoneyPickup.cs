/*
 * While its label is enabled, each frame moves this object to the screen point of its stored world
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class MoneyPickup : MonoBehaviour
{
  public Vector3 cachePosition;
  public TMP_Text label;
  public Animator anim;

  public Color red;
  public Color green;


  void Update ()
  {
    if (label.enabled)
    {
      transform.position = GameManager.Camera.OutputCamera.WorldToScreenPoint(cachePosition);
    }
  }
}
