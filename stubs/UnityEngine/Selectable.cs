// Stand-in for UnityEngine.UI selectables: Selectable (navigation), Button, Toggle, ToggleGroup, Slider.
// Nothing is drawn, so state transitions (colors, sprites) have no visible effect.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None, Automatic, Explicit }
        public Mode mode;
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public bool interactable = true;
        public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };

        // interactable, and no parent CanvasGroup blocks interaction
        public bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.interactable) return false;
            }
            return true;
        }

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }

        // pressing on a selectable selects it
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            // Any pointer button selects here; Unity's Selectable reacts to the left button only.
            if (IsInteractable() && navigation.mode != Navigation.Mode.None) Select();
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            Selectable next = FindSelectable(eventData.moveDir);
            if (next != null && next.isActiveAndEnabled) next.Select();
        }

        // Explicit: the given neighbour; Automatic: the previous (Up/Left) or next (Down/Right) usable selectable
        // in hierarchy order under the same root (in a VerticalLayoutGroup: none to the Left/Right).
        Selectable FindSelectable(MoveDirection dir)
        {
            switch (navigation.mode)
            {
                case Navigation.Mode.Explicit:
                    return dir == MoveDirection.Up ? navigation.selectOnUp : dir == MoveDirection.Down ? navigation.selectOnDown
                        : dir == MoveDirection.Left ? navigation.selectOnLeft : dir == MoveDirection.Right ? navigation.selectOnRight : null;
                // Unity's automatic navigation picks the nearest selectable lying in that
                // direction on screen, so the hierarchy order and the VerticalLayoutGroup rule
                // here can give a different neighbour or none.
                case Navigation.Mode.Automatic:
                    if ((dir == MoveDirection.Left || dir == MoveDirection.Right) && transform.parent != null && transform.parent.GetComponent<VerticalLayoutGroup>() != null) return null;
                    Transform root = transform;
                    while (root.parent != null) root = root.parent;
                    List<Selectable> usable = root.GetComponentsInChildren<Selectable>()
                        .Where(s => s == this || (s.isActiveAndEnabled && s.IsInteractable() && s.navigation.mode != Navigation.Mode.None)).ToList();
                    int i = usable.IndexOf(this);
                    if (i < 0) return null;
                    i += dir == MoveDirection.Up || dir == MoveDirection.Left ? -1 : 1;
                    return i >= 0 && i < usable.Count ? usable[i] : null;
                default:
                    return null;
            }
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        void Press()
        {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
        /// <summary>
        /// Any pointer button presses the button here, while Unity's Button reacts to a left-button
        /// click only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal IEnumerable<Toggle> Toggles => FindObjectsOfType<Toggle>().Where(t => t.group == this);
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        [SerializeField] bool _isOn;

        // In an active group one toggle stays on (unless allowSwitchOff) and turning one on turns the others off.
        public bool isOn
        {
            get => _isOn;
            set
            {
                bool grouped = group != null && group.isActiveAndEnabled && isActiveAndEnabled;
                if (!value && grouped && !group.allowSwitchOff && !group.Toggles.Any(t => t != this && t.isOn)) value = true;
                if (_isOn == value) return;
                _isOn = value;
                if (value && grouped) foreach (Toggle other in group.Toggles.Where(t => t != this)) other.isOn = false;
                onValueChanged.Invoke(value);
            }
        }

        void Flip()
        {
            if (isActiveAndEnabled && IsInteractable()) isOn = !isOn;
        }
        /// <summary>
        /// As with Button, any pointer button flips the toggle here, where Unity responds to the
        /// left button only.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float _minValue, _maxValue = 1, _value;
        [SerializeField] bool _wholeNumbers;

        public float minValue { get => _minValue; set { _minValue = value; Set(_value); } }
        public float maxValue { get => _maxValue; set { _maxValue = value; Set(_value); } }
        public bool wholeNumbers { get => _wholeNumbers; set { _wholeNumbers = value; Set(_value); } }
        public float value { get => _value; set => Set(value); }

        void Set(float v)
        {
            v = Mathf.Clamp(v, _minValue, _maxValue);
            if (_wholeNumbers) v = Mathf.Round(v);
            if (v == _value) return;
            _value = v;
            onValueChanged.Invoke(v);
        }

        // left/right change the value (one step, or a tenth of the range), up/down navigate
        public override void OnMove(AxisEventData eventData)
        {
            bool horizontal = eventData.moveDir == MoveDirection.Left || eventData.moveDir == MoveDirection.Right;
            // Here a horizontal move always steps the value; Unity steps it only on a horizontal
            // slider with no selectable on that side, and otherwise navigates.
            if (!horizontal || !isActiveAndEnabled || !IsInteractable()) { base.OnMove(eventData); return; }
            float step = _wholeNumbers ? 1 : (_maxValue - _minValue) * 0.1f;
            value = _value + (eventData.moveDir == MoveDirection.Right ? step : -step);
        }
    }
}
