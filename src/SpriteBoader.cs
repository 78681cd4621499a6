/*
 * Places a sprite at one edge of the play area, chosen by type, and scales it against a 640 by
 * 1136 reference size and the UI canvas size. It runs once, on the first frame a current scene
 * exists, and then removes itself.
 */
using UnityEngine;
using Core.Base;

public class SpriteBoader : MonoBehaviour 
{

    public enum eBoaderTyope
    {
        Top,
        bottom,

        Left,
        Right
    }
    public eBoaderTyope type;
    const float delta_w = 640f;
    const float delta_h = 1136f;

    RectTransform CanvasRec;
    SpriteRenderer sprite;
    Vector2 SpriteSize;
    // Use this for initialization
    void Start()
    {
        // Start needs a SpriteRenderer with a sprite. SpriteSize holds how many times the sprite's
        // pixel size fits into 640 by 1136; for example, a 320 by 568 sprite gives (2, 2).
        sprite = this.GetComponent<SpriteRenderer>();
        var rect = sprite.sprite.rect;
        Vector2 spriteSize = new Vector2(rect.width, sprite.sprite.rect.height);
        SpriteSize = new Vector2();
        SpriteSize.x = delta_w / spriteSize.x;
        SpriteSize.y = delta_h / spriteSize.y;
    }

    void Update()
    {
        SceneBase scene = SceneManager.instance.getNowScene();
        if (scene == null) return;
        if (CanvasRec == null)
        {
            CanvasRec = SceneManager.instance.getNowScene().UI.FindChild("Canvas").GetComponent<RectTransform>();

        }
        if (CanvasRec == null) return;
        // サイズをモバイル側に合わせて縮小･拡大
        var SCRsize = new Rect();
        // SCRsize holds the play area's half extents scaled by the scene's GameMainSize factors: x
        // and width are the left and right edges, y and height the top and bottom.
        SCRsize.width = delta_w * scene.GameMainSize_W / 2;
        SCRsize.height = -(delta_h * scene.GameMainSize_H / 2);
        SCRsize.x = -(delta_w * scene.GameMainSize_W / 2);
        SCRsize.y = (delta_h * scene.GameMainSize_H / 2);

        var Ratio = new Vector2();


        // UIRatio is the smaller reference-to-canvas ratio, so distance is the larger
        // canvas-to-reference factor. A 1280 by 1136 canvas gives ratios 0.5 and 1, UIRatio 0.5
        // and distance 2.
        Ratio.x = delta_w / CanvasRec.sizeDelta.x;
        Ratio.y = delta_h / CanvasRec.sizeDelta.y;
        var UIRatio = Mathf.Min(Ratio.x, Ratio.y);
        float distance = 1.0f / UIRatio;
        Vector3 temp = new Vector3(distance * SpriteSize.x, distance * SpriteSize.y, 1.0f);
        this.gameObject.transform.localScale = temp;
        Vector3 pos = this.gameObject.transform.localPosition;
        switch (type)
        {
            case eBoaderTyope.Top:
                pos.x = 0;
                pos.y = SCRsize.y + distance * SpriteSize.y * (sprite.sprite.rect.height * scene.GameMainSize_H / 2);

                break;
            case eBoaderTyope.bottom:
                pos.x = 0;
                pos.y = SCRsize.height - distance * SpriteSize.y * (sprite.sprite.rect.height * scene.GameMainSize_H / 2);

                break;

            case eBoaderTyope.Left:
                pos.x = SCRsize.x - distance * SpriteSize.x * (sprite.sprite.rect.width * scene.GameMainSize_W / 2);
                pos.y = 0;
                break;

            case eBoaderTyope.Right:
                pos.x = SCRsize.width + distance * SpriteSize.x * (sprite.sprite.rect.width * scene.GameMainSize_W / 2);
                pos.y = 0;
                break;
        }

        this.gameObject.transform.localPosition = pos;
        // Only the component is destroyed, so the computed scale and position stay on the object.
        Destroy(this);
    }
}
