/*
 * A reminder whose label is translated on every enable, and whose button closes the furniture menu
 * if it is open before opening the unlock menu with false.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GUIUpgradeShopReminder : MonoBehaviour
{
    [SerializeField] TMP_Text label;
    [SerializeField] Button button;

    private void Start() {
        button.onClick.AddListener(delegate ()
        {
            if(GameManager.GameUI.furnitureGUI.isActive) GameManager.GameUI.furnitureGUI.Disable();
            GameManager.GameUI.OpenUnlockMenu(false);
        });
    }

    public void OnEnable() {
        Translate();
    }

    public void Translate() {
        label.text = Translator.Translate("upgradeShopReminder");
    }
}
