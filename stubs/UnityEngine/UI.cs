// Stands in for UnityEngine.UI: graphics, selectables (buttons, toggles, sliders, scrollbars, input fields), scroll views, canvas scaling.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        Color m_Color = Color.white;
        UnityAction onDirtyLayout, onDirtyVertices, onDirtyMaterial;

        public virtual Color color { get { return m_Color; } set { if (m_Color == value) return; m_Color = value; SetVerticesDirty(); } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public CanvasRenderer canvasRenderer { get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }

        public virtual void SetAllDirty() { SetLayoutDirty(); SetVerticesDirty(); SetMaterialDirty(); }
        public virtual void SetLayoutDirty() { if (onDirtyLayout != null) onDirtyLayout(); }
        public virtual void SetVerticesDirty() { if (onDirtyVertices != null) onDirtyVertices(); }
        public virtual void SetMaterialDirty() { if (onDirtyMaterial != null) onDirtyMaterial(); }
        public void RegisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices -= action; }
        public void RegisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial += action; }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial -= action; }

        // nothing is drawn, so a cross-fade lands on its target at once
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.SetAlpha(alpha); }
        public virtual void SetNativeSize() { }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }
        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] Sprite m_Sprite;
        float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { if (m_Sprite == value) return; m_Sprite = value; SetAllDirty(); } }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; } = FillMethod.Radial360;
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
        public bool preserveAspect { get; set; }

        float PixelsPerUnit { get { var c = canvas; return m_Sprite == null ? 1f : m_Sprite.pixelsPerUnit / (c == null ? 100f : c.referencePixelsPerUnit); } }
        public float preferredWidth { get { return m_Sprite == null ? 0f : m_Sprite.rect.width / PixelsPerUnit; } }
        public float preferredHeight { get { return m_Sprite == null ? 0f : m_Sprite.rect.height / PixelsPerUnit; } }
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(preferredWidth, preferredHeight);
            SetAllDirty();
        }
    }

    public class RawImage : MaskableGraphic
    {
        Texture m_Texture;
        public Texture texture { get { return m_Texture; } set { if (m_Texture == value) return; m_Texture = value; SetVerticesDirty(); SetMaterialDirty(); } }
    }

    public class Text : MaskableGraphic
    {
        string m_Text = "";
        public virtual string text
        {
            get { return m_Text; }
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; SetVerticesDirty(); SetLayoutDirty(); }
        }
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1f;

        // no font is rasterised: a half-width glyph counts half the font size, a full-width one the whole,
        // a line 1.15 times the size; lines wrap at the rect's width
        float[] LineWidths()
        {
            var shown = System.Text.RegularExpressions.Regex.Replace(m_Text, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
            return shown.Split('\n').Select(l => l.Sum(c => c < 0x1100 || (c >= 0xFF61 && c <= 0xFFDC) ? 0.55f : 1f) * fontSize).ToArray();
        }
        public virtual float preferredWidth { get { return LineWidths().Max(); } }
        public virtual float preferredHeight
        {
            get
            {
                float w = rectTransform.rect.width;
                int lines = LineWidths().Sum(l => w > 0 ? Mathf.Max(1, Mathf.CeilToInt(l / w - 0.001f)) : 1);
                return lines * fontSize * 1.15f * lineSpacing;
            }
        }
    }

    public class Mask : UIBehaviour { }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        Graphic m_TargetGraphic;

        public bool interactable { get; set; } = true;
        // the graphic on the same object unless one was set, as Selectable.Awake finds it
        public Graphic targetGraphic { get { if ((object)m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>(); return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Image image { get { return targetGraphic as Image; } set { m_TargetGraphic = value; } }

        // interactable, and no CanvasGroup above switches interaction off
        public virtual bool IsInteractable() { return interactable && CanvasGroup.AllowsInteraction(gameObject); }
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject) es.SetSelectedGameObject(gameObject);
        }
        public virtual void OnPointerDown(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsInteractable()) Select(); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) m_OnClick.Invoke(); }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool m_IsOn;
        public bool isOn { get { return m_IsOn; } set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); } }
        public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable()) isOn = !isOn; }
    }

    // a value picked along the control's rect by the pointer, kept in [min, max]
    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        float m_Min, m_Max = 1f, m_Value;

        public float minValue { get { return m_Min; } set { m_Min = value; Set(m_Value); } }
        public float maxValue { get { return m_Max; } set { m_Max = value; Set(m_Value); } }
        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(m_Min, m_Max), Mathf.Max(m_Min, m_Max));
            if (m_Value == v) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
        void UpdateDrag(PointerEventData e)
        {
            var rt = transform as RectTransform;
            Vector2 local;
            if (rt == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, e.position, e.pressEventCamera, out local)) return;
            var r = rt.rect;
            if (r.width > 0f) Set(Mathf.Lerp(m_Min, m_Max, Mathf.Clamp01((local.x - r.xMin) / r.width)));
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            base.OnPointerDown(eventData);
            if (IsActive() && IsInteractable()) UpdateDrag(eventData);
        }
        public virtual void OnDrag(PointerEventData eventData) { if (IsActive() && IsInteractable() && eventData.button == PointerEventData.InputButton.Left) UpdateDrag(eventData); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { eventData.useDragThreshold = false; }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        float m_Value;
        public ScrollEvent onValueChanged { get; } = new ScrollEvent();
        public float value { get { return m_Value; } set { Set(value, true); } }
        internal void Set(float input, bool sendCallback)
        {
            float v = Mathf.Clamp01(input);
            if (m_Value == v) return;
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    // content dragged inside the view, kept to its bounds as movementType says, gliding on after a drag
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] RectTransform m_Content;
        [SerializeField] Scrollbar m_VerticalScrollbar;
        RectTransform m_Viewport;
        Vector2 m_Velocity, m_PointerStartLocalCursor, m_ContentStartPosition, m_PrevPosition;
        bool m_Dragging;
        const float elasticity = 0.1f, decelerationRate = 0.135f;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }
        public ScrollRectEvent onValueChanged { get; } = new ScrollRectEvent();
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } }

        protected override void OnEnable() { if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition); }
        protected override void OnDisable()
        {
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
            m_Dragging = false; m_Velocity = Vector2.zero;
        }

        RectTransform ViewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }
        Rect ViewBounds { get { return ViewRect.rect; } }
        // the content's rect in the view's space
        Rect ContentBounds
        {
            get
            {
                if (m_Content == null) return new Rect();
                var c = new Vector3[4];
                m_Content.GetWorldCorners(c);
                Vector2 a = ViewRect.InverseTransformPoint(c[0]), b = ViewRect.InverseTransformPoint(c[2]);
                return Rect.MinMaxRect(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
            }
        }
        // how far the content must move on each axis to stay inside the view, were it moved by delta
        Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted || m_Content == null) return offset;
            Rect v = ViewBounds, c = ContentBounds;
            for (int axis = 0; axis < 2; axis++)
            {
                if (axis == 0 ? !horizontal : !vertical) continue;
                float min = (axis == 0 ? c.xMin : c.yMin) + delta[axis], max = (axis == 0 ? c.xMax : c.yMax) + delta[axis];
                float vMin = axis == 0 ? v.xMin : v.yMin, vMax = axis == 0 ? v.xMax : v.yMax;
                // content smaller than the view keeps to the view's bounds by its pivot side as Unity does
                if (max - min < vMax - vMin) { float extra = (vMax - vMin) - (max - min); float p = m_Content.pivot[axis]; min -= extra * p; max += extra * (1 - p); }
                if (min > vMin) offset[axis] = vMin - min;
                else if (max < vMax) offset[axis] = vMax - max;
            }
            return offset;
        }
        static float RubberDelta(float overStretching, float viewSize)
        {
            return (1 - (1 / ((Mathf.Abs(overStretching) * 0.55f / viewSize) + 1))) * viewSize * Mathf.Sign(overStretching);
        }

        public Vector2 normalizedPosition
        {
            get { return new Vector2(GetNormalizedPosition(0), GetNormalizedPosition(1)); }
            set { SetNormalizedPosition(value.x, 0); SetNormalizedPosition(value.y, 1); }
        }
        public float verticalNormalizedPosition { get { return GetNormalizedPosition(1); } set { SetNormalizedPosition(value, 1); } }
        void SetVerticalNormalizedPosition(float value) { SetNormalizedPosition(value, 1); }
        float GetNormalizedPosition(int axis)
        {
            Rect v = ViewBounds, c = ContentBounds;
            float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? v.xMin : v.yMin;
            float free = (axis == 0 ? c.width - v.width : c.height - v.height);
            if (free <= 0) return vMin > cMin ? 1 : 0;
            return (vMin - cMin) / free;
        }
        void SetNormalizedPosition(float value, int axis)
        {
            if (m_Content == null) return;
            Rect v = ViewBounds, c = ContentBounds;
            float cMin = axis == 0 ? c.xMin : c.yMin, vMin = axis == 0 ? v.xMin : v.yMin;
            float free = (axis == 0 ? c.width - v.width : c.height - v.height);
            float newMin = vMin - value * free;
            float delta = newMin - cMin;
            if (Mathf.Abs(delta) <= 0.01f) return;
            var pos = m_Content.anchoredPosition;
            pos[axis] += delta;
            m_Content.anchoredPosition = pos;
            m_Velocity[axis] = 0;
            ValueChanged();
        }
        void ValueChanged()
        {
            var n = normalizedPosition;
            if (m_VerticalScrollbar != null) m_VerticalScrollbar.Set(n.y, false);
            onValueChanged.Invoke(n);
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = m_Content.anchoredPosition.x;
            if (!vertical) position.y = m_Content.anchoredPosition.y;
            if (position != m_Content.anchoredPosition) { m_Content.anchoredPosition = position; ValueChanged(); }
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Velocity = Vector2.zero; }
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null) return;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_ContentStartPosition = m_PrevPosition = m_Content.anchoredPosition;
            m_Dragging = true;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) m_Dragging = false; }
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive()) return;
            Vector2 local;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(ViewRect, eventData.position, eventData.pressEventCamera, out local)) return;
            var position = m_ContentStartPosition + (local - m_PointerStartLocalCursor);
            var offset = CalculateOffset(position - m_Content.anchoredPosition);
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                if (offset.x != 0) position.x -= RubberDelta(offset.x, ViewBounds.width);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, ViewBounds.height);
            }
            SetContentAnchoredPosition(position);
            // each drag event stands for a frame of the finger's move: the glide after release follows its speed
            float dt = Time.unscaledDeltaTime > 0 ? Time.unscaledDeltaTime : 1f / 30f;
            m_Velocity = Vector2.Lerp(m_Velocity, (m_Content.anchoredPosition - m_PrevPosition) / dt, dt * 10);
            m_PrevPosition = m_Content.anchoredPosition;
        }

        protected virtual void LateUpdate()
        {
            if (m_Content == null || m_Dragging) return;
            float dt = Time.unscaledDeltaTime;
            var offset = CalculateOffset(Vector2.zero);
            if (offset == Vector2.zero && m_Velocity == Vector2.zero) return;
            var position = m_Content.anchoredPosition;
            for (int axis = 0; axis < 2; axis++)
            {
                if (movementType == MovementType.Elastic && offset[axis] != 0)
                {
                    // springs back into the view within about elasticity seconds
                    float step = offset[axis] * Mathf.Min(1f, dt / Mathf.Max(elasticity, 0.0001f));
                    position[axis] += step;
                    m_Velocity[axis] = step / dt;
                }
                else
                {
                    m_Velocity[axis] *= Mathf.Pow(decelerationRate, dt);
                    if (Mathf.Abs(m_Velocity[axis]) < 1) m_Velocity[axis] = 0;
                    position[axis] += m_Velocity[axis] * dt;
                }
            }
            if (movementType == MovementType.Clamped) position += CalculateOffset(position - m_Content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        string m_Text = "";
        Text m_TextComponent;
        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; if (value != null) value.text = m_Text; } }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public ContentType contentType { get; set; }

        // the text keeps only what the content type lets through
        public string text
        {
            get { return m_Text; }
            set
            {
                var t = new System.Text.StringBuilder();
                foreach (char c in value ?? "") if (Valid(t.ToString(), c)) t.Append(c);
                if (m_Text == t.ToString()) return;
                m_Text = t.ToString();
                if (m_TextComponent != null) m_TextComponent.text = m_Text;
                onValueChanged.Invoke(m_Text);
            }
        }
        bool Valid(string sofar, char c)
        {
            switch (contentType)
            {
                case ContentType.Pin: return char.IsDigit(c);
                case ContentType.IntegerNumber: return char.IsDigit(c) || (c == '-' && sofar.Length == 0);
                case ContentType.DecimalNumber: return char.IsDigit(c) || (c == '-' && sofar.Length == 0) || (c == '.' && !sofar.Contains("."));
                case ContentType.Alphanumeric: return char.IsLetterOrDigit(c);
                default: return true;
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();
        public int value { get { return m_Value; } set { if (m_Value == value) return; m_Value = value; onValueChanged.Invoke(value); } }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public ScaleMode uiScaleMode { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public Vector2 referenceResolution { get; set; } = new Vector2(800, 600);

        // the canvas scale factor for the screen, as the scale mode says
        void Handle()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            float f = 1f;
            if (uiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                float sx = Screen.width / referenceResolution.x, sy = Screen.height / referenceResolution.y;
                if (screenMatchMode == ScreenMatchMode.Expand) f = Mathf.Min(sx, sy);
                else if (screenMatchMode == ScreenMatchMode.Shrink) f = Mathf.Max(sx, sy);
                else f = sx;
            }
            else if (uiScaleMode == ScaleMode.ConstantPhysicalSize) f = Screen.dpi / 96f;
            if (canvas.scaleFactor != f) canvas.scaleFactor = f;
        }
        protected override void OnEnable() { Handle(); }
        protected virtual void Update() { Handle(); }
        protected override void OnDisable() { var c = GetComponent<Canvas>(); if (c != null) c.scaleFactor = 1f; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public override Camera eventCamera
        {
            get { var c = GetComponent<Canvas>(); return c == null || c.renderMode == RenderMode.ScreenSpaceOverlay ? null : c.worldCamera != null ? c.worldCamera : Camera.main; }
        }
    }
}
