/*
 * Scales a sprite uniformly using the same 640 by 1136 reference and canvas ratio as the edge
 * sprites. It takes the smaller of the two axis factors, which keeps the aspect ratio. It runs on
 * the first Update and then disables itself.
 */
using UnityEngine;
using Core.Base;

public class SpriteFitToCam : MonoBehaviour
{

    const float delta_w = 640f;
    const float delta_h = 1136f;

    RectTransform CanvasRec;
    SpriteRenderer sprite;
    Vector2 SpriteSize;
    void Start()
    {
        sprite = this.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        SetImageSize();
        // The component is disabled even when SetImageSize returned early. A missing scene, canvas
        // or sprite on that frame therefore leaves the scale unchanged unless SetImageSize is
        // called again.
        enabled = false;
    }

    public void SetImageSize()
    {
        SceneBase scene = SceneManager.instance.getNowScene();
        if (scene == null) return;
        if (CanvasRec == null)
        {
            CanvasRec = SceneManager.instance.getNowScene().UI.FindChild("Canvas").GetComponent<RectTransform>();
        }
        if (CanvasRec == null) return;
        if (sprite == null || sprite.sprite == null) return;
        var rect = sprite.sprite.rect;
        var spriteSize = new Vector2(rect.width, sprite.sprite.rect.height);
        SpriteSize = new Vector2();
        SpriteSize.x = delta_w / spriteSize.x;
        SpriteSize.y = delta_h / spriteSize.y;
        var Ratio = new Vector2();

        Ratio.x = delta_w / CanvasRec.sizeDelta.x;
        Ratio.y = delta_h / CanvasRec.sizeDelta.y;
        var UIRatio = Mathf.Min(Ratio.x, Ratio.y);
        float distance = 1.0f / UIRatio;

        float result = Mathf.Min(distance * SpriteSize.x, distance * SpriteSize.y);
        Vector3 temp = new Vector3(result, result, 1.0f);
        this.gameObject.transform.localScale = temp;
    }
}
