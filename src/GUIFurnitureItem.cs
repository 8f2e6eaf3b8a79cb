/*
 * Drives one furniture slot in the UI. Its setters each change one visual part (slot number,
 * quantity, icons, outline, selection, pin button, controller prompt) and return the same object,
 * so calls can be chained. SetActive shows or hides the GameObject, staggers the show animation by
 * sibling index, and calls Clear when hiding. Clear resets the visuals and removes the button and
 * holdCallBack listeners. HoldProgress starts a coroutine that fills an image over half a second
 * and invokes holdCallBack only if the hold is not released or abandoned first. Awake caches the
 * animator layer indices the setters use, then hides the slot.
 */
using UnityEngine;
using UnityEngine.UI;
using InControl;
using TMPro;
using System.Collections;

public class GUIFurnitureItem : MonoBehaviour
{
	public string itemID;
	public GUIButton button;

	[SerializeField] RectTransform _rectTransform;
	[SerializeField] TMP_Text _slotNumber;
	[SerializeField] Image _pinnedItemIcon;
	[SerializeField] Image _itemIcon;
	[SerializeField] Image _crossIcon;
	[SerializeField] Image _outline;
	[SerializeField] Image _selected;
	[SerializeField] Image _holdProgress;
	[SerializeField] GUIButton _pinButton;
	[SerializeField] Image _prompt;
	[SerializeField] Animator _anim;

	[HideInInspector]
	public enum PromptButton
	{
		None,
		Interact,
		L3,
		R3,
		Y
	}

	[HideInInspector] public bool isActive;
	int _animSelectedLayer;
	int _animPinnedItemIconLayer;
	int _animPinPromptLayer;
	
	AnimationCurve _easeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
	int _showID = Animator.StringToHash("Show");
	int _buttonHoldID = Animator.StringToHash("ButtonHold");

	void Awake()
	{
		_animSelectedLayer = _anim.GetLayerIndex("Selected");
		_animPinnedItemIconLayer = _anim.GetLayerIndex("PinnedItemIcon");
		_animPinPromptLayer = _anim.GetLayerIndex("PinPrompt");
		// Slots start hidden; SetActive(true) reveals them and triggers the show animation.
		gameObject.SetActive(false);
	}

	public void Clear()
	{
		itemID = string.Empty;
		// A number of -1 hides the label through zero alpha, though the text is still set to "0".
		SlotNumber(-1);
		ItemQuantity(0);
		PinnedItemIcon(null);
		ItemIcon(null);
		CrossIcon(false);
		Outline(Color.clear, true);
		Selected(false);
		HoldProgress(false, true);
		Pinned(false, false);
		Prompt(PromptButton.None);
		NavigationMode(Navigation.Mode.None);
		// Layer weights change only while the animator is running; PinnedItemIcon and Selected use
		// the same guard.
		if (_anim.isActiveAndEnabled) _anim.SetLayerWeight(_animPinnedItemIconLayer, 0f);
		if (_anim.isActiveAndEnabled) _anim.SetLayerWeight(_animSelectedLayer, 0f);
		// Dropping the listeners lets the next user bind its own callbacks without stacking
		// handlers from earlier use.
		button.onDeselect.RemoveAllListeners();
		button.onSelect.RemoveAllListeners();
		button.onClick.RemoveAllListeners();
		_pinButton.onClick.RemoveAllListeners();
		holdCallBack.RemoveAllListeners();
	}

	[System.Serializable]
	public class Event: UnityEngine.Events.UnityEvent { }
	public GUIFurnitureItem SetActive (bool dir)
	{
		isActive = dir;
		if (gameObject.activeSelf != isActive)
		{
			gameObject.SetActive(isActive);
			// The delay grows with sibling index, so slots further down the hierarchy appear one
			// after another.
			if (isActive) StartCoroutine (ShowAnimationOffset (transform.GetSiblingIndex ()));
			else _anim.SetBool (_showID, false);
		}

		// Hiding always clears, even when the object was already inactive.
		if (!isActive) Clear ();
		return this;
	}

	public GUIFurnitureItem SetItem (string id)
	{
		itemID = id;
		return this;
	}

	public GUIFurnitureItem SlotNumber (int number)
	{
		// The label shows only for numbers of 0 or more, and the text is number + 1, so slot 0
		// reads "1".
		_slotNumber.color = ProjectUtility.ColorAlpha (_slotNumber.color, number > -1 ? 1f : 0f);
		_slotNumber.text = (number + 1).ToString ();
		return this;
	}

	public GUIFurnitureItem ItemQuantity (int number)
	{
		// A quantity of zero or below hides the label.
		button.label.color = ProjectUtility.ColorAlpha (Color.white, number > 0 ? 1f : 0f);
		button.label.text = number.ToString ();
		return this;
	}

	public GUIFurnitureItem PinnedItemIcon (Sprite icon)
	{
		if (_anim.isActiveAndEnabled) _anim.SetLayerWeight(_animPinnedItemIconLayer, icon == null ? 0f : 1f);
		_pinnedItemIcon.enabled = icon != null;
		_pinnedItemIcon.sprite = icon;
		return this;
	}

	public GUIFurnitureItem ItemIcon (Sprite icon)
	{
		_itemIcon.color = ProjectUtility.ColorAlpha (Color.white, icon == null ? 0f : 1f);
		_itemIcon.sprite = icon;
		return this;
	}

	public GUIFurnitureItem CrossIcon (bool dir, float alpha = 1f)
	{
		_crossIcon.color = ProjectUtility.ColorAlpha (Color.white, dir ? alpha : 0f);
		return this;
	}

	public GUIFurnitureItem Outline (Color col, bool dir = true)
	{
		_outline.color = dir ? col : Color.clear;
		return this;
	}

	public GUIFurnitureItem Selected (bool dir)
	{
		if (_anim.isActiveAndEnabled) _anim.SetLayerWeight (_animSelectedLayer, dir ? 1f : 0f);

		// The image is transparent in both states; the visible highlight is left to the Selected
		// animator layer.
		_selected.color = dir ? new Color (0.5f, 0.5f, 0.5f, 0f) : Color.clear;
		return this;
	}

	public GUIFurnitureItem HoldProgress (bool dir, bool redFill)
	{
		Color red = new Color (0.7490196f, 0.1882353f, 0.1882353f);
		Color green = new Color (0.0f, 0.7490196f, 0.09803922f, 0f);

		// The coroutine handle is kept so that a later HoldProgress(false, ...) can stop it.
		if (dir) _holdProgressRoutine = StartCoroutine (StartHoldProgress (redFill ? red : green));
		else
		{
			if (_holdProgressRoutine != null) StopCoroutine (_holdProgressRoutine);
			_holdProgress.fillAmount = 0f;
		}

		_anim.SetBool (_buttonHoldID, dir);
		return this;
	}

	public GUIFurnitureItem Pinned(bool dir, bool enabled = true)
	{
		// The enabled argument sets interactability; dir only tints the normal colour, white when
		// pinned and dark grey otherwise.
		_pinButton.interactable = enabled;
		ColorBlock tempCol = _pinButton.colors;
		tempCol.normalColor = dir ? Color.white : new Color(0.25f, 0.25f, 0.25f);
		_pinButton.colors = tempCol;
		return this;
	}

	public GUIButton PinButton => _pinButton;

	public GUIFurnitureItem NavigationMode(Navigation.Mode mode)
	{
		Navigation customNav = new Navigation();
		customNav.mode = mode;
		button.navigation = customNav;
		return this;
	}

	public GUIFurnitureItem Prompt (PromptButton button, bool pressed = false)
	{
		_prompt.color = button == PromptButton.None ? Color.clear : pressed ? Color.white : new Color(0.7f, 0.7f, 0.7f);
		// The PinPrompt layer is weighted only for R3.
		_anim.SetLayerWeight (_animPinPromptLayer, button == PromptButton.R3 ? 1f : 0f);
		// The sprite comes from the active controller style. Any other style hides the prompt, and
		// Y or None leave the previous sprite in place.
		switch (InputManager.ActiveDevice.DeviceStyle)
		{
			case InputDeviceStyle.Xbox360:
				switch (button)
				{
					case PromptButton.Interact: _prompt.sprite = App.self.inputGraphics.xbox360.A; break;
					case PromptButton.L3: _prompt.sprite = App.self.inputGraphics.xbox360.LeftStick; break;
					case PromptButton.R3: _prompt.sprite = App.self.inputGraphics.xbox360.Right_Stick; break;
				}
				break;
			case InputDeviceStyle.XboxOne:
				switch (button)
				{
					case PromptButton.Interact: _prompt.sprite = App.self.inputGraphics.xboxone.A; break;
					case PromptButton.L3: _prompt.sprite = App.self.inputGraphics.xboxone.LeftStick; break;
					case PromptButton.R3: _prompt.sprite = App.self.inputGraphics.xboxone.Right_Stick; break;
				}
				break;
			case InputDeviceStyle.PlayStation4:
				switch (button)
				{
					case PromptButton.Interact: _prompt.sprite = App.self.inputGraphics.ps4.Cross; break;
					case PromptButton.L3: _prompt.sprite = App.self.inputGraphics.ps4.LeftStick; break;
					case PromptButton.R3: _prompt.sprite = App.self.inputGraphics.ps4.Right_Stick; break;
				}
				break;
			default:
				_prompt.color = Color.clear;
				break;
		}

		return this;
	}

	IEnumerator StartHoldProgress (Color col)
	{
		_holdProgress.color = col;

		// t grows by deltaTime / 0.5, so at 60 fps each frame adds about 0.033 and roughly 30
		// frames fill the bar along the ease curve.
		float duration = 0.5f;
		float t = 0;
		while (t < 1f)
		{
			// The hold cancels on release of the mouse, the stick or interact, or when the pointer
			// leaves the rect while the input is not a device binding. HoldProgress(false) then
			// stops this routine, zeroes the fill and clears ButtonHold.
			if (App.Input.LeftMouseButton_Up() || App.Input.LSButton_Up() || App.Input.Interact_Up () || (App.Input.InputType () != BindingSourceType.DeviceBindingSource && !CursorInsideRect)) { HoldProgress (false, true); yield break; }
			_holdProgress.fillAmount = Mathf.Lerp (0f, 1f, _easeCurve.Evaluate(t));
			t += Time.deltaTime / duration;
			yield return null;
		}

		// Reached only after a full hold. The callback runs before the fill turns light grey, and
		// the handle is nulled because the routine is finishing.
		holdCallBack.Invoke ();
		_anim.SetBool (_buttonHoldID, false);
		_holdProgress.color = new Color (0.75f, 0.75f, 0.75f);
		_holdProgressRoutine = null;
	}

	IEnumerator ShowAnimationOffset(int delay)
	{
		// Waits delay fixed steps in unscaled time; with a 0.02 s step, index 3 waits 0.06 s.
		yield return new WaitForSecondsRealtime(delay * Time.fixedUnscaledDeltaTime);
		// Reads isActive at the moment the wait ends.
		_anim.SetBool(_showID, isActive);
        // The sound plays only for sibling indices 0, 4 and 8.
        if (delay < 12 && delay % 4 == 0) App.Audio.SlotAppear();
	}

	/// <summary>
	/// Tests the mouse position against this slot's rect; the hold routine uses it to cancel when
	/// the pointer leaves.
	/// </summary>
	public bool CursorInsideRect => RectTransformUtility.RectangleContainsScreenPoint(_rectTransform, Input.mousePosition);
	/// <summary>
	/// Invoked once per completed hold and emptied by Clear.
	/// </summary>
	public Event holdCallBack;
    Coroutine _holdProgressRoutine;
    float last;
}
