/*
 * Shows a StillCam's rt texture in a RawImage and keeps that image sized to cover its parent
 * canvas. Every frame, Update hides the image while the target is inactive, swaps in rt when it
 * differs, and recomputes a size that keeps a 640 by 1136 aspect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage), typeof(RectTransform))]
public class GetRecnderTexture : MonoBehaviour
{
    public StillCam Terget;
    RawImage rawImage;
    RectTransform trs;

    void Start()
    {
        rawImage = GetComponent<RawImage>();
        trs = GetComponent<RectTransform>();
    }

    void Update()
    {
        if (Terget == null)
        {
            return;
        }
        if (!Terget.gameObject.activeInHierarchy)
        {
            rawImage.enabled = false;
            return;
        }
        rawImage.enabled = true;
        if (Terget.rt != rawImage.texture)
        {
            rawImage.texture = Terget.rt;
        }

        var canvas = GetComponentInParent<Canvas>();
        var canvas_rect = canvas.GetComponent<RectTransform>();
        var c_ratio = 640.0f;
        var c_height = 1136.0f;
        var scale = new Vector2();
        scale.x = (c_ratio / (float)canvas_rect.sizeDelta.x);
        scale.y = (c_height / (float)canvas_rect.sizeDelta.y);
        // Taking the smaller ratio makes the image cover the canvas. For a 750 by 1136 canvas,
        // scale is (0.853, 1), at is about 1.172, and the rect becomes 750 by about 1331; the
        // top-center pivot makes that rect hang down from the canvas top.
        var canvas_scale = Mathf.Min(scale.x, scale.y);
        var at = 1.0f / canvas_scale;
        var rect_size = new Vector3(at * c_ratio, at * c_height, 1);
        trs.anchorMin = new Vector2(0.5f, 1f);
        trs.anchorMax = new Vector2(0.5f, 1f);
        trs.pivot = new Vector2(0.5f, 1f);

        trs.sizeDelta = new Vector2(rect_size.x, rect_size.y);
        trs.anchoredPosition = Vector3.zero;
    }
}
