/*
 * Keeps the Button's target graphic on the banner image at the dial's current horizontal position,
 * and opens that position's banner on PushAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(Button))]
public class BannerButton : MonoBehaviour
{
    public DialRect Dial;
    public MyPageBanner mypageBanner;

    private Button button;

    private void Start()
    {
        button = GetComponent<Button>();

        // Buffer(2, 1) pairs each frame's id with the previous one, so ids 0,0,1 trigger SetButton
        // once, with 1; position 0 is set directly below.
        Observable.EveryUpdate()
            .Select(_ => Dial.HorizontalId)
            .Buffer(2, 1)
            .Where(a => a[0] != a[1])
            .Select(a => a[1])
            .Subscribe(a =>
            {
                SetButton(a);
            }).AddTo(this);

        SetButton(0);
    }

    private void SetButton(int id)
    {
        var o = mypageBanner.GetContentObject(id);
        if (o != null)
            button.targetGraphic = o.GetComponent<Image>();
    }

    /// <summary>
    /// 現在の位置に対応したバナーの飛び先を開く
    /// </summary>
    public void PushAction()
    {
        mypageBanner.PushAction(Dial.HorizontalId);
    }
}
