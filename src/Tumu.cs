using UnityEngine;
using Core.Base;
using Core.Scene;

public class Tumu : CachedMonoBehaviour {
	
	public enum eTumuState{	//ツムの状態
		Move,				//動いてる状態
		DeleteWait,			//削除待機状態
		Delete,				// 削除
		Reset,				// リセット （生成
	}
	
	public int charaId;	//選んだキャラのID個別で分けるのじゃ
	
	private bool		m_PushFlag; //タップしたらtrue スタート地点越えたらfalse
	private Vector2		m_Size;		/// キャラクターのサイズ
		
	//ゲッタープロパティ
	public string TumuName { get; private set; }
	public bool PUSH_FLAG
	{
		get
		{
			return m_PushFlag;
		}
		set
		{
			m_PushFlag = value;
		}
	}
	public Vector2 SIZE
	{
		get
		{
			return m_Size;
		}
	}
	public eTumuState State { get; private set; }
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Start () {
		m_PushFlag = false;		// 押してないよ
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// Y座標がスクリーン以下だった場合
		if (gameObject.transform.localPosition.y < -30.0f)
		{
			//削除
			CachedMonoSingleton<TumuTumuManager>.instance.DeleteTumu(this);
		}
	}
	
	/// <summary>
	/// 画像のセッター
	/// </summary>
	/// <param name="image"></param>
	public void SetImage(Sprite image)
	{
		SpriteRenderer imageRenderer = cachedTransform.FindChild ("image").GetComponent<SpriteRenderer> ();
		imageRenderer.sprite = image;	//一致する画像を設定
		m_Size = new Vector2 (imageRenderer.bounds.size.x, imageRenderer.bounds.size.y);
	}
	
	/// <summary>
	/// 名前のセッター
	/// </summary>
	/// <param name="name"></param>
	public void SetName(string name)
	{
		TumuName = name;
	}
	
	/// <summary>
	/// 状態のセッター
	/// </summary>
	/// <param name="state"></param>
	public void SetTumuState(eTumuState state)
	{
		this.State = state;
	}
}
