/*
 * Shows or hides the swatch panel through the animator's Show flag and refreshes its floor and
 * wall previews from the selected floor and wall ids.
 */
using UnityEngine;
using TMPro;

public class GUISwatch : MonoBehaviour
{
    public RadialPreview floorPreview;
    public RadialPreview wallPreview;
    public Animator animator;
    public TMP_Text floorLabel;
    public TMP_Text wallLabel;

    int showSwatchID = Animator.StringToHash("Show");

    public void ShowSwatch(bool dir) {
        animator.SetBool(showSwatchID, dir);

        // Both previews are reached through GameManager.GameUI.swatch, not this component's
        // fields, and refresh on hide too.
        GameManager.GameUI.swatch.floorPreview.PreviewObject(GameManager.Game.Furniture["floor"][GameManager.Shop.Grid.selectedfloor.id].prefab, RadialPreview.Mode.Floor);
        GameManager.GameUI.swatch.wallPreview.PreviewObject(GameManager.Game.Furniture["wall"][GameManager.Shop.Grid.selectedwall.id].prefab, RadialPreview.Mode.Wall);
    }
}
