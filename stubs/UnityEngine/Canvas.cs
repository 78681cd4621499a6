// Stands in for Unity's UI module in namespace UnityEngine: Canvas, CanvasGroup, CanvasRenderer, Font, text enums, RectTransformUtility.
using System;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public enum TextAnchor { UpperLeft = 0, UpperCenter = 1, UpperRight = 2, MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5, LowerLeft = 6, LowerCenter = 7, LowerRight = 8 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode mode;
        Camera cam;
        float scale = 1f;

        public RenderMode renderMode { get { return mode; } set { mode = value; Fit(); } }
        public Camera worldCamera { get { return cam; } set { cam = value; Fit(); } }
        public float scaleFactor { get { return scale; } set { scale = Mathf.Max(0.01f, value); Fit(); } }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public bool isRootCanvas { get { var p = transform.parent; return p == null || p.GetComponentInParent<Canvas>() == null; } }
        public Canvas rootCanvas { get { var c = this; foreach (var x in GetComponentsInParent<Canvas>(true)) c = x; return c; } }

        // a root canvas in screen space covers the screen: its size is the screen's in canvas units, and it
        // sits in front of its camera (or on the screen's pixels) so that one unit shows as scaleFactor pixels
        void Fit()
        {
            var rt = transform as RectTransform;
            if (rt == null || mode == RenderMode.WorldSpace || !isRootCanvas) return;
            rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height) / scale;
            float worldPerPixel = 1f;
            if (mode == RenderMode.ScreenSpaceCamera && cam != null)
            {
                var ct = cam.transform;
                rt.position = ct.position + ct.forward * planeDistance;
                rt.rotation = ct.rotation;
                worldPerPixel = 2f * (cam.orthographic ? cam.orthographicSize : planeDistance * Mathf.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2f)) / Screen.height;
            }
            else { rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); rt.rotation = Quaternion.identity; }
            var ps = rt.parent == null ? Vector3.one : rt.parent.lossyScale;
            float s = worldPerPixel * scale;
            rt.localScale = new Vector3(s / ps.x, s / ps.y, s / ps.z);
        }
        void OnEnable() { Fit(); }
        void LateUpdate() { Fit(); }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        // whether the groups above go let its Selectables take input
        internal static bool AllowsInteraction(GameObject go)
        {
            foreach (var g in go.GetComponentsInParent<CanvasGroup>()) if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public sealed class CanvasRenderer : Component
    {
        float alpha = 1f;
        public void SetAlpha(float a) { alpha = a; }
        public float GetAlpha() { return alpha; }
    }

    public sealed class Font : Object { }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            return cam != null ? cam.ScreenPointToRay(screenPos) : new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = Vector3.zero;
            var ray = ScreenPointToRay(cam, screenPoint);
            var plane = new Plane(rect.rotation * Vector3.back, rect.position);
            float dist;
            if (!plane.Raycast(ray, out dist)) return false;
            worldPoint = ray.GetPoint(dist);
            return true;
        }
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
