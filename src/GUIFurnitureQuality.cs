/*
 * Shows a quantity button with a selection highlight. ItemQuantity hides the whole object when the
 * count is zero or below, and Selected drives the same animator-layer and transparent-tint
 * highlight as GUIFurnitureItem.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUIFurnitureQuality : MonoBehaviour
{
	public GUIButton button;
	[SerializeField] Image _selected;
	[SerializeField] Animator _anim;

	int _animSelectedLayer;

	void Awake()
	{
		_animSelectedLayer = _anim.GetLayerIndex("Selected");
	}

	public void Clear()
	{
		Selected(false);
	}

	public GUIFurnitureQuality ItemQuantity(int number)
	{
		button.label.text = number.ToString();
		gameObject.SetActive(number > 0);
		return this;
	}

	public GUIFurnitureQuality Selected(bool dir)
	{
		if (_anim.isActiveAndEnabled) _anim.SetLayerWeight(_animSelectedLayer, dir ? 1f : 0f);
		_selected.color = dir ? new Color(0.5f, 0.5f, 0.5f, 0f) : Color.clear;
		return this;
	}
}
