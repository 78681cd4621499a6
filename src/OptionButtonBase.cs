/*
 * Collapsible option button. A tap opens or closes it, with a 0.1-second iTween animation of its
 * LayoutElement.minHeight between MIN_HEIGHT and MAX_HEIGHT. ButtonState moves through Close,
 * Opening, Open and Closeing. OnTapButton acts only in Close or Open, so taps during an animation
 * are ignored. CompleteHandler moves the state on when the tween ends.
 */
using UnityEngine;
using Core.Base;

/// <summary>
/// 環境設定の開いたり閉じたりする親ボタンのためのクラス
/// オプションボタンに出現するスクリプト
/// </summary>
public class OptionButtonBase : CachedMonoBehaviour
{
	/// <summary>
	/// The two in-between states block taps until CompleteHandler settles them.
	/// </summary>
	enum eButtonState
	{
		Close   = 0,
		Opening = 1,
		Open    = 2,
		Closeing= 3
	}

	//定数定義
	const float _TWEEN_TIME = 0.1f;//ボタンが開閉するまでの時間

	//最小サイズ
	public float MIN_HEIGHT = 100.0f;//ボタンが閉じているときの高さ

	//最大サイズ(高さを広げる必要があるときにのみ、最大サイズにして子供の要素を表示させる)
	public float MAX_HEIGHT = 300.0f;//ボタンが開いているときの高さ

	//ボタンの状態
	State<eButtonState> ButtonState = new State<eButtonState>();

	UnityEngine.UI.LayoutElement m_lauoutElement;

	#region プロパティ
	/// <summary>
	/// Fetches the LayoutElement on first use and caches it in m_lauoutElement for later calls.
	/// </summary>
	UnityEngine.UI.LayoutElement lauoutElement
	{
		get
		{
			if( m_lauoutElement == null )
			{
				m_lauoutElement = GetComponent<UnityEngine.UI.LayoutElement>();
			}
			return m_lauoutElement;
		}
	}
	#endregion

	#region メソッド
	// Use this for initialization
	void Start ()
	{	
		//ページを開いたら強制的に初めに登場し、最小化されたエレメント
		ButtonState.SetState(eButtonState.Close);

		// Forces the collapsed height at start to match the Close state.
		lauoutElement.minHeight = MIN_HEIGHT;
	}

	//リスト上のボタンをタッチしたとき開閉するために
	public void OnTapButton()
	{
		// Open and Close flip. Opening and Closeing fall through to the default case, so taps are
		// dropped during an animation.
		switch (ButtonState.NowState)
		{
			case eButtonState.Open:
				CloseButton();
				break;
			case eButtonState.Close:
				OpenButton();
				break;
			default:
				break;
		}
	}

	//ボタンを閉じる
	private void CloseButton()
	{
		//開閉中はできない
		if (ButtonState.NowState != eButtonState.Open)
		{
			return;
		}
		ButtonState.SetState(eButtonState.Closeing);

		// Animates from MAX_HEIGHT to MIN_HEIGHT, calling UpdateHandler each frame and
		// CompleteHandler at the end.
		iTween.ValueTo(gameObject, iTween.Hash("from", MAX_HEIGHT, "to", MIN_HEIGHT, "time", _TWEEN_TIME, "onupdate", "UpdateHandler", "onupdatetarget ", gameObject, "oncomplete", "CompleteHandler", "oncompletetarget ", gameObject));
	}

	//ボタンを開く
	private void OpenButton()
	{
		//開閉中はできない
		if (ButtonState.NowState != eButtonState.Close)
		{
			return;
		}
		ButtonState.SetState(eButtonState.Opening);

		iTween.ValueTo(gameObject, iTween.Hash("from", MIN_HEIGHT, "to", MAX_HEIGHT,"time", _TWEEN_TIME, "onupdate", "UpdateHandler", "onupdatetarget ", gameObject, "oncomplete", "CompleteHandler", "oncompletetarget ", gameObject));
	}

	void UpdateHandler(float value)
	{
		// Each tween value becomes the minimum height, and the layout follows it.
		lauoutElement.minHeight = value;
	}

	void CompleteHandler()
	{
		// Moves a transitional state on to its resting state. If it is called in a resting state,
		// it logs an error.
		switch (ButtonState.NowState)
		{
			case eButtonState.Opening:
				ButtonState.SetState(eButtonState.Open);
				break;
			case eButtonState.Closeing:
				ButtonState.SetState(eButtonState.Close);
				break;
			default:
				Debug.LogError("OptionButton State Error.");
				break;
		}
	}
	#endregion
}
