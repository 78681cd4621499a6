// Stands in for UnityEngine.EventSystems: the event system, event data, handler interfaces, ExecuteEvents and the touch input module.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        GameObject selected;
        bool selecting;

        public static EventSystem current { get { return systems.Count > 0 ? systems[0] : null; } }
        public GameObject currentSelectedGameObject { get { return selected; } }

        public void SetSelectedGameObject(GameObject go) { SetSelectedGameObject(go, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject go, BaseEventData data)
        {
            if (selecting) { Debug.LogError("Attempting to select " + go + " while already selecting an object."); return; }
            if (go == selected) return;
            selecting = true;
            ExecuteEvents.Execute(selected, data, ExecuteEvents.deselectHandler);
            selected = go;
            ExecuteEvents.Execute(selected, data, ExecuteEvents.selectHandler);
            selecting = false;
        }
        protected override void OnEnable() { systems.Add(this); }
        protected override void OnDisable() { systems.Remove(this); }
        // the input module sends the selected object its per-frame update
        void Update() { if (current == this && selected != null) ExecuteEvents.Execute(selected, new BaseEventData(this), ExecuteEvents.updateSelectedHandler); }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { pointerId = -1; }

        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
        public List<GameObject> hovered = new List<GameObject>();
        public bool eligibleForClick { get; set; }
        public int pointerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public float clickTime { get; set; }
        public int clickCount { get; set; }
        public bool useDragThreshold { get; set; }
        public bool dragging { get; set; }
        public InputButton button { get; set; }
        public Camera pressEventCamera { get { return pointerPressRaycast.module != null ? pointerPressRaycast.module.eventCamera : pointerPressRaycast.camera; } }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module;
        internal Camera camera;
        public Vector3 worldPosition;
        public Vector2 screenPosition;
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract Camera eventCamera { get; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        static T Data<T>(BaseEventData d) where T : BaseEventData
        {
            var t = d as T;
            if (t == null) throw new ArgumentException("Invalid type: " + d.GetType() + " passed to event expecting " + typeof(T));
            return t;
        }
        public static readonly EventFunction<IPointerEnterHandler> pointerEnterHandler = (h, d) => h.OnPointerEnter(Data<PointerEventData>(d));
        public static readonly EventFunction<IPointerExitHandler> pointerExitHandler = (h, d) => h.OnPointerExit(Data<PointerEventData>(d));
        public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown(Data<PointerEventData>(d));
        public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp(Data<PointerEventData>(d));
        public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick(Data<PointerEventData>(d));
        public static readonly EventFunction<IInitializePotentialDragHandler> initializePotentialDrag = (h, d) => h.OnInitializePotentialDrag(Data<PointerEventData>(d));
        public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag(Data<PointerEventData>(d));
        public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag(Data<PointerEventData>(d));
        public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag(Data<PointerEventData>(d));
        public static readonly EventFunction<IDropHandler> dropHandler = (h, d) => h.OnDrop(Data<PointerEventData>(d));
        public static readonly EventFunction<IUpdateSelectedHandler> updateSelectedHandler = (h, d) => h.OnUpdateSelected(d);
        public static readonly EventFunction<ISelectHandler> selectHandler = (h, d) => h.OnSelect(d);
        public static readonly EventFunction<IDeselectHandler> deselectHandler = (h, d) => h.OnDeselect(d);

        // the live handlers on one object: components that implement T and are active and enabled
        static List<T> Handlers<T>(GameObject go) where T : IEventSystemHandler
        {
            var list = new List<T>();
            if (go == null || !go.activeInHierarchy) return list;
            foreach (var c in go.GetComponents<Component>())
            {
                var b = c as Behaviour;
                if (c is T && (b == null || b.isActiveAndEnabled)) list.Add((T)(object)c);
            }
            return list;
        }

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = Handlers<T>(target);
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (Execute(t.gameObject, eventData, callbackFunction)) return t.gameObject;
            return null;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler { return Handlers<T>(go).Count > 0; }

        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (var t = root == null ? null : root.transform; t != null; t = t.parent)
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
            return null;
        }
    }

    /// <summary>The touch input module's work for one finger on a named object: what the EventSystem sends
    /// for a tap or a drag on it, in Unity's order.</summary>
    public static class PointerInput
    {
        const float DragThreshold = 10f;
        static float lastClickTime = -1f;
        static int lastClickCount;
        static GameObject lastClicked;

        // the camera that shows the object: its raycaster's, else its canvas's (none for an overlay), else the main one
        internal static Camera EventCamera(GameObject go)
        {
            var raycaster = go.GetComponentInParent<BaseRaycaster>();
            if (raycaster != null) return raycaster.eventCamera;
            var canvas = go.GetComponentInParent<Canvas>();
            if (canvas == null) return Camera.main;
            canvas = canvas.rootCanvas;
            return canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
        }
        // where the object's centre shows on the screen
        static Vector2 ScreenPoint(GameObject go)
        {
            var rt = go.transform as RectTransform;
            Vector3 world = go.transform.position;
            if (rt != null) { var c = new Vector3[4]; rt.GetWorldCorners(c); world = (c[0] + c[2]) * 0.5f; }
            return RectTransformUtility.WorldToScreenPoint(EventCamera(go), world);
        }
        // a CanvasGroup that lets no raycast through hides the object from the pointer
        static bool Reachable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            foreach (var g in go.GetComponentsInParent<CanvasGroup>()) if (g.enabled && !g.blocksRaycasts) return false;
            return true;
        }

        static PointerEventData Press(GameObject go, Vector2 pos)
        {
            var system = EventSystem.current;
            var e = new PointerEventData(system) { pointerId = 0, position = pos, pressPosition = pos, delta = Vector2.zero, button = PointerEventData.InputButton.Left, eligibleForClick = true, useDragThreshold = true };
            var hit = new RaycastResult { gameObject = go, module = go.GetComponentInParent<BaseRaycaster>(), camera = EventCamera(go), screenPosition = pos, worldPosition = go.transform.position };
            e.pointerCurrentRaycast = hit; e.pointerPressRaycast = hit;
            e.pointerEnter = go;
            for (var t = go.transform; t != null; t = t.parent) { ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler); e.hovered.Add(t.gameObject); }
            if (system != null && ExecuteEvents.GetEventHandler<ISelectHandler>(go) != system.currentSelectedGameObject) system.SetSelectedGameObject(null, e);
            var pressed = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler) ?? ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            float now = Time.unscaledTime;
            e.clickCount = pressed != null && pressed == lastClicked && now - lastClickTime < 0.3f ? lastClickCount + 1 : 1;
            e.clickTime = now;
            e.pointerPress = pressed;
            e.rawPointerPress = go;
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            if (e.pointerDrag != null) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.initializePotentialDrag);
            return e;
        }

        static void Move(PointerEventData e, Vector2 pos)
        {
            e.delta = pos - e.position;
            e.position = pos;
            if (e.pointerDrag == null) return;
            if (!e.dragging && (!e.useDragThreshold || (e.pressPosition - e.position).sqrMagnitude >= DragThreshold * DragThreshold))
            {
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                e.dragging = true;
            }
            if (!e.dragging) return;
            if (e.pointerPress != e.pointerDrag)
            {
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                e.eligibleForClick = false; e.pointerPress = null; e.rawPointerPress = null;
            }
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        static bool Release(PointerEventData e, GameObject over)
        {
            bool clicked = false;
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
            {
                clicked = ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
                lastClicked = e.pointerPress; lastClickTime = e.clickTime; lastClickCount = e.clickCount;
            }
            else if (e.pointerDrag != null && e.dragging) ExecuteEvents.ExecuteHierarchy(over, e, ExecuteEvents.dropHandler);
            e.eligibleForClick = false; e.pointerPress = null; e.rawPointerPress = null;
            if (e.pointerDrag != null && e.dragging) ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
            e.dragging = false; e.pointerDrag = null;
            foreach (var h in e.hovered) ExecuteEvents.Execute(h, e, ExecuteEvents.pointerExitHandler);
            e.hovered.Clear(); e.pointerEnter = null;
            return clicked;
        }

        /// <summary>A tap on go: enter, down, up, click, exit. True if some handler took the press or the click.</summary>
        public static bool Tap(GameObject go)
        {
            if (!Reachable(go)) return false;
            var e = Press(go, ScreenPoint(go));
            bool pressed = e.pointerPress != null;
            return Release(e, go) || pressed;
        }

        /// <summary>A finger put down on go at screen point from, moved in steps (one a frame's worth) to to, and lifted:
        /// down, begin drag, drag..., up, drop, end drag. True if some handler took the press or the drag.</summary>
        public static bool Drag(GameObject go, Vector2 from, Vector2 to, int steps = 8)
        {
            if (!Reachable(go)) return false;
            var e = Press(go, from);
            bool taken = e.pointerPress != null || e.pointerDrag != null;
            for (int i = 1; i <= Math.Max(1, steps); i++) Move(e, Vector2.Lerp(from, to, (float)i / Math.Max(1, steps)));
            Release(e, go);
            return taken;
        }
        /// <summary>A finger down on go at the first point, moved through the rest and lifted; step runs at each point (e.g. a frame).</summary>
        public static void Drag(GameObject go, Vector2[] points, Action<Vector2> step)
        {
            if (!Reachable(go)) return;
            var e = Press(go, points[0]);
            step(points[0]);
            for (int i = 1; i < points.Length; i++) { Move(e, points[i]); step(points[i]); }
            Release(e, go);
        }
        /// <summary>A drag on go from its centre by offset screen pixels.</summary>
        public static bool Drag(GameObject go, Vector2 offset) { var p = go == null ? Vector2.zero : ScreenPoint(go); return Drag(go, p, p + offset); }
    }
}
