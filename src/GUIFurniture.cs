/*
 * Popup panel for one piece of shop furniture. SetShopObject activates the panel and runs a
 * coroutine. The coroutine finishes any pending close, binds the object and wires the upgrade
 * buttons. It then positions and fades in the panel through Enable, and for a Display it also
 * opens the slot and inventory sub-panels. Update closes the panel on a click outside it or on the
 * close input, and on a controller it maps button presses onto the upgrade buttons. Disable starts
 * the fade-out, and the next SetShopObject runs Clear to drop the old binding.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using InControl;

public class GUIFurniture : MonoBehaviour {
	#region Inspector Variables

    [Header("Base")]
    [SerializeField] private RectTransform _rectTransform;
    /// <summary>
    /// Set by Enable and reset only by Clear, so it stays true while the panel fades out after
    /// Disable.
    /// </summary>
    [HideInInspector] public bool isActive;
    /// <summary>
    /// Set by Disable. It tells the next SetShopObjectRoutine that the previous binding must be
    /// cleared before the new one is made.
    /// </summary>
    [SerializeField] private bool isClosing;
    /// <summary>
    /// Handle of the running SetShopObjectRoutine, so a new SetShopObject or a Disable can stop it.
    /// The routine sets it back to null when it finishes.
    /// </summary>
    public Coroutine setShopObjectRoutine;
    [HideInInspector] public ShopObject shopObject;
    [HideInInspector] public Furniture furniture;

    [Header("UI")]
	[SerializeField] private TMP_Text _title;
	[SerializeField] private TMP_Text _level;
    [SerializeField] private TMP_Text _appeal;

    [SerializeField] private TMP_Text _upgrade;
    [SerializeField] private GUIButton _upgradeButton;
    [SerializeField] private Image _upgradeIcon;
    [SerializeField] private GUIButton _upgradeAcceptButton;
    [SerializeField] private Image _upgradeAcceptIcon;

    [SerializeField] private Animator _anim;
    Coroutine _fadeRoutine;
    [SerializeField] private CanvasGroup canvasGroup;

    [Header("Components")]
    public GUIFurnitureSlots slotsGUI;
    public GUIFurnitureInventory inventoryGUI;

    #endregion

    #region Private Variables

    /// <summary>
    /// Hashed once from the animator bool name. Setting it true fades the panel in; setting it
    /// false fades it out.
    /// </summary>
    int _fadeID = Animator.StringToHash("FadeIn");

    #endregion

    #region Mono

    void Update()
    {
        if (!isActive) return;

        // A left-button release outside the panel's rect closes it whatever the input type. The
        // isActive test repeats the guard above.
        if (Input.GetMouseButtonUp(0))
        {
            if (isActive && !CursorInsideRect)
            {
                Disable();
                return;
            }
        }

        switch (App.Input.InputType())
        {
            case BindingSourceType.None:
            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
            case BindingSourceType.UnknownDeviceBindingSource:
                {
                    // With keyboard, mouse or no known device, the options release closes the
                    // panel. The upgrade buttons are then used by clicking them.
                    if (App.Input.Options_Up())
                    {
                        Disable();
                        return;
                    }
                    break;
                }
            case BindingSourceType.DeviceBindingSource:
                {
                    if (App.Input.Cancel_Up())
                    {
                        Disable();
                        return;
                    }
                    // On a controller, the press selects the upgrade button so it shows as
                    // highlighted. The release deselects it and clicks it. Both steps require
                    // furniture.CanUpgrade().
                    if (App.Input.Options_Down() && furniture.CanUpgrade())
                    {
                        GameManager.GameUI.eventSystem.SetSelectedGameObject(_upgradeButton.gameObject);
                    }
                    if (App.Input.Options_Up() && furniture.CanUpgrade())
                    {
                        GameManager.GameUI.eventSystem.SetSelectedGameObject(null);
                        _upgradeButton.onClick.Invoke();
                    }
                    // The interact press and release act the same way on the accept button, but
                    // only while that button is visible, that is after the upgrade button has
                    // toggled it on.
                    if (CanAcceptUpgrade())
                    {
                        if(App.Input.Interact_Down())
                        {
                            GameManager.GameUI.eventSystem.SetSelectedGameObject(_upgradeAcceptButton.gameObject);
                        }
                        if (App.Input.Interact_Up())
                        {
                            GameManager.GameUI.eventSystem.SetSelectedGameObject(null);
                            _upgradeAcceptButton.onClick.Invoke();
                        }
                    }
                    break;
                }
        }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The GameObject is activated first because a coroutine cannot start on an inactive one. Any
    /// unfinished earlier routine is stopped, so only one binding is in progress.
    /// </summary>
    public void SetShopObject(ShopObject shopObject)
    {
        if (!gameObject.activeSelf) gameObject.SetActive(true);
        if (setShopObjectRoutine != null) StopCoroutine(setShopObjectRoutine);
        setShopObjectRoutine = StartCoroutine(SetShopObjectRoutine(shopObject));
    }
    IEnumerator SetShopObjectRoutine(ShopObject shopObject)
    {
        // With a close pending, the routine waits one frame and then clears the old binding. That
        // Clear is what removes the listeners added on the previous binding, since the AddListener
        // calls below append.
        if (isClosing)
        {
            isClosing = false;
            yield return null;
            Clear();
        }

        this.shopObject = shopObject;
        furniture = shopObject.furniture;

        if (furniture.CanUpgrade())
        {
            _upgradeButton.gameObject.SetActive(true);
            UpdateUpgradeLabel();
        }
        else _upgradeButton.gameObject.SetActive(false);
        _upgradeAcceptButton.gameObject.SetActive(false);

        // The upgrade button toggles the accept button. It sets the selected slot's prompt to
        // Interact while accept is visible and to None otherwise, then refreshes the cost label.
        _upgradeButton.onClick.AddListener(delegate {
            _upgradeAcceptButton.gameObject.SetActive(!_upgradeAcceptButton.gameObject.activeSelf);
            slotsGUI.displaySlots[slotsGUI.Selected].Prompt(_upgradeAcceptButton.gameObject.activeSelf ? GUIFurnitureItem.PromptButton.Interact : GUIFurnitureItem.PromptButton.None, false);
            UpdateUpgradeLabel();
        });
        // Upgrading refreshes the shop object's appeal label. While level is still below maxlevel,
        // both buttons stay up so the next level can be bought at once. For example, with maxlevel
        // 3, an upgrade from 2 to 3 hides both buttons.
        _upgradeAcceptButton.onClick.AddListener(delegate {
            furniture.Upgrade();
            shopObject.UpdateAppealLabel();
            if (furniture.level < GameManager.Shop.maxlevel)
            {
                _upgradeButton.gameObject.SetActive(true);
                _upgradeAcceptButton.gameObject.SetActive(true);
                UpdateUpgradeLabel();
            }
            else
            {
                _upgradeButton.gameObject.SetActive(false);
                _upgradeAcceptButton.gameObject.SetActive(false);
            }
            _level.text = Translator.Translate("level") + " " + furniture.level;
            _appeal.text = furniture.appeal + Shopkeeper.InlineGraphic.heart;
        });

        Enable();

        // The exact type comparison means only objects whose runtime type is Display, not
        // subclasses of it, get the slot and inventory panels.
        if (this.shopObject.GetType() == typeof(Display))
        {
            slotsGUI.gameObject.SetActive(true);
            inventoryGUI.gameObject.SetActive(true);
            slotsGUI.SetDisplay((Display)this.shopObject);
            inventoryGUI.Init();
        }
        // Cleared so that a later Disable or SetShopObject does not try to stop a routine that has
        // already finished.
        setShopObjectRoutine = null;
    }
    void UpdateUpgradeLabel()
    {
        // Describes the next level: its number, the cost difference and the appeal difference
        // between level + 1 and level. At level 2 the text reads "<level> 3:
        // -<cost><coin>+<appeal><heart>".
        string currentLevel = Translator.Translate("level") + " " + (furniture.level + 1);
        string currentCost = "-" + furniture.GetCostDifference(furniture.level + 1, furniture.level) + Shopkeeper.InlineGraphic.coin;
        string currentAppeal = "+" + furniture.GetAppealDifference(furniture.level + 1, furniture.level) + Shopkeeper.InlineGraphic.heart;
        _upgrade.text = currentLevel + ": " + currentCost + currentAppeal;
    }
    /// <summary>
    /// The accept button's visibility is the only record that an upgrade is waiting to be
    /// confirmed.
    /// </summary>
    public bool CanAcceptUpgrade()
    {
        return _upgradeAcceptButton.gameObject.activeSelf;
    }

    public GUIFurniture Enable()
	{
        if (GameManager.playerIsValid)
        {
            GameManager.Player.DisableMovement();
            GameManager.Player.input.BlockCameraOrbit(true);
        }

        // Horizontal distance of the object's screen position from the screen center, halved. For
        // example, on a 1920-wide screen an object at pixel 1460 gives (1460 - 960) / 2 = 250.
        float x = (GameManager.Camera.OutputCamera.WorldToScreenPoint(shopObject.transform.position).x - Screen.width / 2f) / 2;

        // Mathf.Lerp clamps, so factor goes from 2 down to 1 as the canvas scale factor goes from
        // 1 to 2, and stays at those ends outside that range.
        float factor = Mathf.Lerp(2f, 1f, GameManager.GameUI.canvasScaler.scaleFactor - 1);

        float targetRange = _rectTransform.sizeDelta.x - 100 / factor;

        // The farther the object is from the center, the nearer the panel sits to its anchor, and
        // the panel goes on the side opposite the object. With width 600 and factor 2: targetRange
        // = 600 - 50 = 550, r = 550 - min(500, 550) = 50, anchored x = -50. Mathf.Sign(0) is 1, so
        // an object at the center puts the panel at +targetRange.
        float r = targetRange - Mathf.Min(Mathf.Abs(x * factor), targetRange);

        _rectTransform.anchoredPosition = Mathf.Sign(-x) * new Vector2(r, 0);

        Translate();
        UpdatePromptGraphics(App.Input.InputType());

        // Each Enable adds one subscription, and Clear removes one, keeping the prompt icons in
        // step with input-device changes while the panel is bound.
        App.Input.GetPlayerAction().OnLastInputTypeChanged += UpdatePromptGraphics;

        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        if (!gameObject.activeSelf) gameObject.SetActive(true);
        _anim.SetBool(_fadeID, true);
        isActive = true;

        return this;
    }
	/// <summary>
	/// Only restores player control and starts the fade-out. The bindings, listeners and sub-panels
	/// stay until Clear runs.
	/// </summary>
	public void Disable()
	{
        if (setShopObjectRoutine != null) StopCoroutine(setShopObjectRoutine);
        if (GameManager.playerIsValid)
        {
            GameManager.Player.EnableMovement();
            GameManager.Player.input.BlockCameraOrbit(false);
        }
        isClosing = true;
        _anim.SetBool(_fadeID, false);
	}
    /// <summary>
    /// Returns the panel to its unbound state. It stops raycasts so the faded panel no longer takes
    /// clicks, drops the button listeners and the input-type subscription, and clears both
    /// sub-panels.
    /// </summary>
    public void Clear()
    {
        shopObject = null;
        furniture = null;

        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        GameManager.GameUI.eventSystem.SetSelectedGameObject(null);
        App.Input.GetPlayerAction().OnLastInputTypeChanged -= UpdatePromptGraphics;

        _upgradeButton.onClick.RemoveAllListeners();
        _upgradeAcceptButton.onClick.RemoveAllListeners();

        slotsGUI.Clear();
        inventoryGUI.Clear();

        isActive = false;
    }

    public void Translate()
    {
        // Does nothing while no furniture is bound, so it can be called after Clear.
        if (furniture == null) return;

        _title.text = Translator.Translate(furniture.id);
        _level.text = Translator.Translate("level") + " " + furniture.level;

        _appeal.text = furniture.appeal + Shopkeeper.InlineGraphic.heart;
        slotsGUI.Translate();
    }
    #endregion

    #region Private Methods

    /// <summary>
    /// Without a controller, the generic upgrade sprite is shown and the accept icon is hidden by a
    /// clear color. With a controller, both icons turn white and use face-button sprites: Xbox One
    /// sprites, PlayStation triangle and cross, or Xbox 360 sprites for the other listed styles. A
    /// style not listed here keeps the previous sprites.
    /// </summary>
    void UpdatePromptGraphics(BindingSourceType binding)
    {
        switch (binding)
        {
            case BindingSourceType.None:
            case BindingSourceType.KeyBindingSource:
            case BindingSourceType.MouseBindingSource:
            case BindingSourceType.UnknownDeviceBindingSource:
                {
                    _upgradeIcon.sprite = Shopkeeper.Icon.upgrade;
                    _upgradeAcceptIcon.color = Color.clear;
                    break;
                }
            case BindingSourceType.DeviceBindingSource:
                {
                    _upgradeIcon.color = Color.white;
                    _upgradeAcceptIcon.color = Color.white;
                    switch (InputManager.ActiveDevice.DeviceStyle)
                    {
                        case InputDeviceStyle.Unknown:
                        case InputDeviceStyle.Xbox360:
                        case InputDeviceStyle.Steam:
                        case InputDeviceStyle.Ouya:
                        case InputDeviceStyle.AppleMFi:
                        case InputDeviceStyle.AmazonFireTV:
                        case InputDeviceStyle.NVIDIAShield:
                        case InputDeviceStyle.NintendoNES:
                        case InputDeviceStyle.NintendoSNES:
                        case InputDeviceStyle.NintendoWii:
                        case InputDeviceStyle.NintendoWiiU:
                        case InputDeviceStyle.NintendoSwitch:
                        case InputDeviceStyle.VirtualReality:
                        case InputDeviceStyle.Vive:
                        case InputDeviceStyle.Oculus:
                        case InputDeviceStyle.GearVR:
                            {
                                _upgradeIcon.sprite = App.self.inputGraphics.xbox360.Y;
                                _upgradeAcceptIcon.sprite = App.self.inputGraphics.xbox360.A;
                                break;
                            }
                        case InputDeviceStyle.XboxOne:
                            {
                                _upgradeIcon.sprite = App.self.inputGraphics.xboxone.Y;
                                _upgradeAcceptIcon.sprite = App.self.inputGraphics.xboxone.A;
                                break;
                            }
                        case InputDeviceStyle.PlayStation2:
                        case InputDeviceStyle.PlayStation3:
                        case InputDeviceStyle.PlayStation4:
                        case InputDeviceStyle.PlayStationVita:
                        case InputDeviceStyle.PlayStationMove:
                            {
                                _upgradeIcon.sprite = App.self.inputGraphics.ps4.Triangle;
                                _upgradeAcceptIcon.sprite = App.self.inputGraphics.ps4.Cross;
                                break;
                            }
                    }
                    break;
                }
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Tests the mouse's screen position against the panel rect. Update uses it to close the panel
    /// on clicks outside it.
    /// </summary>
    public bool CursorInsideRect { get { return RectTransformUtility.RectangleContainsScreenPoint(_rectTransform, Input.mousePosition); } }

    #endregion

    #region Debug
    void OnDrawGizmosSelected()
    {
        if (!Application.isPlaying) return;

        if (shopObject != null)
        {
            // Draws a 10-unit sphere in the scene view, using the object's screen-space pixel
            // position as a world position.
            Gizmos.DrawSphere(GameManager.Camera.OutputCamera.WorldToScreenPoint(shopObject.transform.position), 10);
        }
    }
    #endregion
}
