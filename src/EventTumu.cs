/*
 * Holds one piece's name, sprite, image size, press flag and a state value that other code sets
 * and reads, and it asks the manager to delete it once it falls far enough below its parent's
 * origin.
 */
using UnityEngine;


public class EventTumu : Core.Base.CachedMonoBehaviour 
{
	#region member
    
	public int charaId;
	private bool			m_PushFlag;			//! ポイントの押下判定
	private Vector2			m_Size;				//! 画像のサイズ
	#endregion

	#region property
	//! 名前プロパティ
	public string TumuName{ get; private set; }
	//! 押下判定プロパティ
	public bool PUSH_FLAG
	{
		get	{ return m_PushFlag; }
		set { m_PushFlag = value; }
	}
	//! サイズプロパティ
	public Vector2 SIZE
	{
		get { return m_Size; }
	}
	#endregion
	
	#region enum & struct
	//! 状態管理
	public enum eTumuState
	{
		Move,			//! 移動中
		DeleteWait,		//! 削除待機状態
		Delete,			//! 削除
		Reset,			//! 状態リセット
	};
	//! 状態変数プロパティ
	public eTumuState State{ get; private set; }
	#endregion

	#region public method
	//! 初期化処理
	private void Start()
	{
		m_PushFlag = false;
	}

	//! 更新処理
	private void Update()
	{
		// This runs every frame, so the delete request repeats each frame while the piece stays
		// below -1800.
		if( gameObject.transform.localPosition.y < -1800 )
		{
			EventTumuTumuManager.instance.DeleteTumu(this);
		}
	}

	//! 画像のセット
	public void SetImage(Sprite image)
	{
		var image_obj = cachedTransform.FindChild("Image").GetComponent<UnityEngine.UI.Image>();
		image_obj.sprite = image;
		// Records the child image's rect size, which SIZE then reports.
		m_Size = new Vector2(image_obj.rectTransform.sizeDelta.x, image_obj.rectTransform.sizeDelta.y);
	}
	//! 名前のセット
	public void SetName(string name)
	{
		TumuName = name;
	}
	//! 状態の設定
	public void SetTumuState( eTumuState state )
	{
		this.State = state;
	}
	#endregion

}
