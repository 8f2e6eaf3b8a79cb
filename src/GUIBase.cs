/*
 * Base for UI panels. Enabling a panel stops player movement and blocks camera orbit, but only
 * while the player is valid. Close runs onClose first, while the GameObject still exists. It then
 * hands the panel to the game UI to close, or destroys it when no game UI is valid.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using InControl;

public class GUIBase : MonoBehaviour
{
    public CloseDelegate onClose;
    [HideInInspector]
    public delegate void CloseDelegate();

    public virtual void FocusUI()
    {
        if (GameManager.GameUI.usePrompts) GameManager.GameUI.Prompts.Refresh();
    }
    public virtual void UnFocusUI()
    {

    }
    void OnEnable()
    {
        if (GameManager.playerIsValid)
        {
            GameManager.Player.DisableMovement();
            if (GameManager.Player.input != null)
            {
                GameManager.Player.input.BlockCameraOrbit(true);
            }
        }
    }
    public void Close(bool immediate = false)
    {
        if (onClose != null) onClose();
        if (GameManager.gameUIIsValid)
        {
            if (immediate) GameManager.GameUI.CloseNow(this);
            else GameManager.GameUI.Close(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
