// Stand-in for UnityEngine.EventSystems: the event system (selection, navigation, submit and cancel read from the
// stand-in input Device), event data, ExecuteEvents, UIBehaviour and the handler interfaces the game implements.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class BaseEventData
    {
        public readonly EventSystem eventSystem;
        public BaseEventData(EventSystem eventSystem) { this.eventSystem = eventSystem; }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public enum MoveDirection { Left, Up, Right, Down, None }

    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir = MoveDirection.None;
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T>(T handler, BaseEventData eventData);

        public static readonly EventFunction<ISelectHandler> selectHandler = (h, e) => h.OnSelect(e);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, e) => h.OnDeselect(e);
        public static readonly EventFunction<IUpdateSelectedHandler> updateSelectedHandler = (h, e) => h.OnUpdateSelected(e);
        public static readonly EventFunction<ISubmitHandler> submitHandler = (h, e) => h.OnSubmit(e);
        public static readonly EventFunction<ICancelHandler> cancelHandler = (h, e) => h.OnCancel(e);
        public static readonly EventFunction<IMoveHandler> moveHandler = (h, e) => h.OnMove((AxisEventData)e);
        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, e) => h.OnPointerEnter((PointerEventData)e);
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, e) => h.OnPointerExit((PointerEventData)e);
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, e) => h.OnPointerDown((PointerEventData)e);
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, e) => h.OnPointerUp((PointerEventData)e);
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, e) => h.OnPointerClick((PointerEventData)e);

        // Calls the handler on every component of target implementing T (behaviours only when active and enabled);
        // an exception in a handler is logged.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null) return false;
            bool handled = false;
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                try { functor(handler, eventData); } catch (Exception e) { Debug.LogException(e); }
                handled = true;
            }
            return handled;
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        /// <summary>
        /// The most recently enabled system counts as current here, whereas Unity's
        /// EventSystem.current gives the first one in its list of enabled systems.
        /// </summary>
        public static EventSystem current => enabledSystems.Count > 0 ? enabledSystems[enabledSystems.Count - 1] : null;

        public GameObject firstSelectedGameObject;
        /// <summary>Stand-in host API (no raycasts here): the UI object under the pointer, set by the host.</summary>
        public GameObject pointerTarget;
        GameObject selected;
        bool selecting;

        public GameObject currentSelectedGameObject => selected;
        public bool IsPointerOverGameObject() => pointerTarget != null && pointerTarget.activeInHierarchy;

        protected override void OnEnable() { base.OnEnable(); enabledSystems.Add(this); }
        protected override void OnDisable() { enabledSystems.Remove(this); base.OnDisable(); }

        public void SetSelectedGameObject(GameObject selection)
        {
            // Unity also refuses a selection made while one is in progress, but it logs an error;
            // here such a selection is dropped silently.
            if (selecting || selection == selected) return;   // a selection made from OnSelect/OnDeselect is ignored
            selecting = true;
            try
            {
                ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.deselectHandler);
                selected = selection;
                ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.selectHandler);
            }
            finally { selecting = false; }
        }

        static bool Pressed(params string[] names)
        {
            foreach (string n in names) if (Device.WasPressed(n)) return true;
            return false;
        }

        // The input module's part: update, move, submit and cancel go to the selected object.
        void Update()
        {
            if (current != this || selected == null) return;
            ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler);
            // A move fires only on the frame a key or stick direction is pressed here, whereas
            // Unity's StandaloneInputModule also repeats moves while the axis is held.
            MoveDirection dir = Pressed("UpArrow", "DPadUp", "LeftStickUp") ? MoveDirection.Up
                : Pressed("DownArrow", "DPadDown", "LeftStickDown") ? MoveDirection.Down
                : Pressed("LeftArrow", "DPadLeft", "LeftStickLeft") ? MoveDirection.Left
                : Pressed("RightArrow", "DPadRight", "LeftStickRight") ? MoveDirection.Right : MoveDirection.None;
            if (dir != MoveDirection.None) ExecuteEvents.Execute(selected, new AxisEventData(this) { moveDir = dir }, ExecuteEvents.moveHandler);
            // submit on release, as the game expects: its buttons play the "SubmitUp" sound in OnSubmit and its menus accept on Interact release
            if (Device.WasReleased("Return") || Device.WasReleased("Space") || Device.WasReleased("Action1")) ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.submitHandler);
            if (Pressed("Escape", "Action2")) ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.cancelHandler);
        }
    }
}
