/// <summary>
/// iTweenのWrapperクラス
/// 他の処理からiTweenを扱う場合はこのメソッドを使ってもらいたい
/// 全てstaticメソッド
/// </summary>
using UnityEngine;
using UniRx;

public sealed class iTweenCommon : MonoBehaviour
{
    /// <summary>
    /// The RectTransform that x_Handler and y_Handler write, set on the helper component that
    /// MoveTo adds.
    /// </summary>
    [HideInInspector]
    public RectTransform m_rect;

	/// <summary>
	/// 指定したRectTransformを移動させる
	/// </summary>
	/// <param name="rect">コンポーネント</param>
	/// <param name="to">目標座標</param>
	/// <param name="time">所要時間</param>
	/// <param name="easetype">移動イージング</param>
	/// <param name="islocal">localスペースであるか</param>
	/// <param name="loopType">ループタイプ</param>
	public static void MoveTo(RectTransform rect, Vector2 to, float time, iTween.EaseType easetype, bool islocal = true, iTween.LoopType loopType = iTween.LoopType.none)
	{
        // いったん姑息的な処理で
        // 本来ならiTweenに座標用の関数を追加するほうがスマートだが。。
        iTweenCommon tmp = rect.gameObject.AddComponent<iTweenCommon>();
        tmp.m_rect = rect;

        // x and y run as two separate value tweens from the current anchoredPosition. iTween calls
        // the onupdate methods by name on the GameObject, which is why MoveTo first adds this
        // component carrying x_Handler and y_Handler.
        iTween.ValueTo(rect.gameObject, iTween.Hash(
            "from", rect.anchoredPosition.x,
            "to", to.x,
            "time", time,
            "EaseType", easetype,
            "islocal", islocal,
            "LoopType", loopType,
            "onupdate", "x_Handler",
            "onupdateterget", rect.gameObject));

        iTween.ValueTo(rect.gameObject, iTween.Hash(
            "from", rect.anchoredPosition.y,
            "to", to.y,
            "time", time,
            "EaseType", easetype,
            "islocal", islocal,
            "LoopType", loopType,
            "onupdate", "y_Handler",
            "onupdateterget", rect.gameObject));

        // A non-looping move removes its helper half a second after the tween time, while looping
        // ones keep it; each call adds another helper.
        if (loopType == iTween.LoopType.none)
        {
            Destroy(tmp, time + 0.5f);
        }
    }

    void x_Handler(float value)
    {
        // Only x changes, so the values written by the y tween are kept.
        m_rect.anchoredPosition = new Vector2(value, m_rect.anchoredPosition.y);
    }

    void y_Handler(float value)
    {
        m_rect.anchoredPosition = new Vector2(m_rect.anchoredPosition.x, value);
    }

    // 指定したTransformを震わせる
    /// <summary>
    /// 指定したRectTransformを震わせる
    /// </summary>
    /// <param name="rect">コンポーネント</param>
    /// <param name="amount">振れ幅</param>
    /// <param name="time">所要時間</param>
    public static void ShakePosition(RectTransform rect, Vector2 amount, float time)
    {
        var defaultPos = rect.anchoredPosition;
        // iTween shakes an empty helper under the same parent around its zero local position, and
        // every frame the helper's offset is added to the rect's starting anchoredPosition.
        var toShakeObject = new GameObject("ShakeObject");
        toShakeObject.transform.SetParent(rect.parent);
        toShakeObject.transform.localPosition = Vector3.zero;
        toShakeObject.transform.localScale = Vector3.one;
        iTween.ShakePosition(toShakeObject, new Vector3(amount.x, amount.y, 0), time);

        var mb = toShakeObject.AddComponent<iTweenCommon>();
        var disposable = Observable.EveryUpdate().Subscribe(_ =>
        {
            if (rect != null && toShakeObject != null)
            {
                rect.anchoredPosition = defaultPos + new Vector2(toShakeObject.transform.localPosition.x, toShakeObject.transform.localPosition.y);
            }
        });
        
        // After time seconds the per-frame copy stops, the rect returns to its starting position,
        // and the helper is destroyed 0.1 seconds later; the wait coroutine runs on a component of
        // that helper.
        mb.StartCoroutine(YieldFunction.WaitYieldFunction(time, () => {
            disposable.Dispose();
            rect.anchoredPosition = defaultPos;
            Destroy(toShakeObject, 0.1f);
        }));
    }
}
