// マイページフィーバー中の常設

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class MyPageFever : MonoBehaviour {

#region 定数
	// すべて正の値入れてください（マイナスなら表示されません）
	private enum SIZE {
		MAX,
		MIN,
		NUM,
	};
	/// <summary>
	/// Indexed by SIZE: the balloon scales between 1.0 when fully shown and 0.0 when hidden.
	/// </summary>
	private readonly float[] m_max_min_size = { 1.0f, 0.0f};
	/// <summary>
	/// Both scale-up and scale-down take 0.3 seconds.
	/// </summary>
	const float m_ScaleFrame = 0.3f;
#endregion

#region 変数
	[SerializeField]
	public Sprite[] _character_spr;                 // カレの画像リスト

	[SerializeField]
	public Image	_character_img;								 // キャラクター
	[SerializeField]
	public Image	_balloom_img;									 // 吹き出し

	[SerializeField]
	public Text	_faver_text;									// Feverテキスト表示用
	[SerializeField]
	public Vector3[] _character_move_pos = {
		new Vector3 (	430,	-190, 0),							// 最も右寄り
		new Vector3 (	20,	-20, 0),								// 最も左寄り	
	};
	[SerializeField]
	public float _move_frame = 0.7f;								// スライドイン・アウトのスライド時間

	/// <summary>
	/// A rich-text format string: {0} receives m_FeverBonus and {1} receives the remaining time as
	/// hh:mm:ss.
	/// </summary>
	string m_FeverText;													// Fever表示テキスト
	int m_FeverBonus;														// フィーバーのボーナス値
#endregion

	// 初期化
	public void Create(TimeSpan les_time, int bonus){

		// フィーバーのボーナス値をセットする
		m_FeverBonus = bonus / 100;
		// Integer division truncates; for example bonus 250 gives 2 and bonus 50 gives 0, and
		// negative results are clamped to 0.
		if (m_FeverBonus < 0) {
			m_FeverBonus = 0;
		}

		// ユーザーデータを読み込む
		CUser user = new CUser();
		user.getMainCharacter(this, (res) => {
			if( res != null){
				// Sprite ids are 1-based, so id 1 selects element 0 of _character_spr. The sprite
				// is set whenever the callback runs, which may be after the animations below have
				// started.
				_character_img.sprite = _character_spr[res.id - 1];
			}
			else{
				Debug.LogError("ユーザー情報がありません");
			}

			return;
			});

		_faver_text.text = string.Empty;
		m_FeverText = "<color=#ff0000>Game Fever中!\nカレが{0}倍に増量\n残り{1}</color>";
		// The balloon starts at scale zero so that Scaling(true) grows it from nothing after the
		// slide-in.
		_balloom_img.rectTransform.localScale = Vector3.zero;

		// The object is placed at the START entry before InAnimation slides it toward the END
		// entry.
		this.GetComponent<RectTransform>().localPosition  = _character_move_pos[(int)ePos.START];

		// 残り時間のタイマー表示
		StartCoroutine(TimerUpdate(les_time));

		// 開始演出
		StartCoroutine(InAnimation());

	}
	//---------------------------------
	// 開始演出
	//---------------------------------
	IEnumerator InAnimation(){

		// スライドイン
		Vector2 to = _character_move_pos[(int)ePos.END];				// 移動終点
		iTweenCommon.MoveTo(this.GetComponent<RectTransform>(),to,_move_frame,iTween.EaseType.easeInOutQuad,true,iTween.LoopType.none);

		// The wait matches the tween length, so the balloon grows only after the slide ends.
		yield return new WaitForSeconds(_move_frame);

		// スライド後の演出
		StartCoroutine(Scaling(true));

	}

	//---------------------------------
	// タイマー更新
	//---------------------------------
	IEnumerator TimerUpdate(TimeSpan les_time){

		// 設定した終了時間の表示
		double les = les_time.TotalSeconds;

		while (les > 0) {
			// Counts down in scaled time, one frame at a time.
			les -= Time.deltaTime;

			// Clamping lets the last text show 00:00:00 before the exit animation starts.
			if(les < 0){
			  les = 0;
			}
			SetTimeText(les);
			yield return null;
		}

		// 終了演出
		StartCoroutine(OutAnimation());
	}

	//---------------------------------
	// テスト用　常設内容デバッグ
	//
	// return:double(lasTime) 
	//---------------------------------
	double GetLasTime(){
		double lasTime = 8;
		return lasTime;
	}

	//---------------------------------
	// 残り時間テキスト設定
	//---------------------------------
	void SetTimeText(double time){

		// 文章の整形
		TimeSpan tim = TimeSpan.FromSeconds(time);

		// Example: 3725 seconds gives 01:02:05; each field is padded to two digits.
		_faver_text.text = string.Format(m_FeverText,m_FeverBonus,string.Format("{0:D2}:{1:D2}:{2:D2}",tim.Hours, tim.Minutes, tim.Seconds));
	}

	//---------------------------------
	// スライドアウト
	//---------------------------------
	IEnumerator OutAnimation(){

		// スケーリングで消す
		StartCoroutine(Scaling(false));

		// スライドアウト
		Vector2 to = _character_move_pos[(int)ePos.START];				// 移動終点
		// The balloon shrinks while the character slides back to START; both run at the same time.
		iTweenCommon.MoveTo(this.GetComponent<RectTransform>(),to,_move_frame,iTween.EaseType.easeInOutQuad,true,iTween.LoopType.none);

		// スライド時間まで待つ
		yield return new WaitForSeconds(_move_frame);
	}

	//---------------------------------
	// スケーリング演出
	// flag:スケールアップならtrue, ダウンならfalse
	//---------------------------------
	IEnumerator Scaling(bool flag){
		float frame = 0;
		// The value read here is overwritten on the first step, so the scaling always goes between
		// the fixed 0 and 1 ends.
		float _scale = _balloom_img.rectTransform.localScale.x;

		while(frame < m_ScaleFrame){
			frame += Time.deltaTime;

			// スケーリング
			if(flag){
				// Mathf.Lerp clamps its third argument to 0..1, so an overshooting frame still
				// ends exactly at the target scale.
				_scale = Mathf.Lerp(m_max_min_size[(int)SIZE.MIN], m_max_min_size[(int)SIZE.MAX], frame / m_ScaleFrame);
			} else {
				_scale = Mathf.Lerp(m_max_min_size[(int)SIZE.MAX], m_max_min_size[(int)SIZE.MIN], frame / m_ScaleFrame);
			}

			_balloom_img.rectTransform.localScale = new Vector3(_scale, _scale, 0);

			yield return null;
		}
	}
}
