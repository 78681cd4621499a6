/*
 * One collection icon that opens a detail view after a long press. SetBonusInfo stores the reward
 * data and renames the GameObject, and SetGachaCollection fills the icon, ribbon and plus images.
 * A single-finger press starts counting in Update against a 0.5 second timer created in Awake.
 * Releasing stops the count and resets it, and once the limit is reached the stored data is passed
 * to GachaManager.ShowSpecialReward.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GachaCollectionItem : MonoBehaviour, IPointerUpHandler , IEventSystemHandler, IPointerDownHandler
{
	/// <summary>
	/// Names the slots of _image; NUM is the slot count, 3.
	/// </summary>
	public enum IMAGE
	{
		ICON,	//アバター画像
		RIBBON,	//リボン
		PLUS,	//プラス
		NUM		//最大イメージ数
	}

	[SerializeField]
	public GachaManager	_gacha_manager;

	//表示アイテム
	[SerializeField]
	public Image[]	_image;

	public string	m_ItemName;	//名前
	public int		m_BonusID;	//ボーナスID
	public int		m_BonusType;//ボーナスタイプ
	public int		m_Point;	//保持ポイント
	public bool		GetFlg = false;	//所持してるか
	public int GachaId;
	private Timer	m_TouchTimer;
	public int			m_RewardType;
	public int			m_Rearity;

	//定数
	private const float m_touch_frame = 0.5f;	//押せるまでの秒数

	//アイコン
	private bool		m_OpenDetails;
	private bool		m_Touch = false;	//タッチ確認
	private string		m_IconID;			//アイコンID

	//プロパティ
	public string ICON_ID	{
		get{ return m_IconID; }
		set{ m_IconID = value; }
	}
	public int BONUS_ID {	get{ return m_BonusID;	}	}
	public int BONUS_TYPE{	get{ return m_BonusType;} }
	public bool OPEN_DETAILS{
		get{ return m_OpenDetails; }
		set{ m_OpenDetails = value; }
	}

	//初期化
	public void SetBonusInfo( int id , int type , string name , int point , int reward_type , int rearity , bool GetFlg , int GachaId )
	{
		m_BonusID	= id;
		m_BonusType	= type;
		m_RewardType= reward_type;
		m_ItemName	= name;
		this.name	= m_ItemName;
		m_Point		= point;
		m_Rearity	= rearity;
		this.GetFlg	= GetFlg;
		this.GachaId = GachaId;
	}

	//設定
	public void SetGachaCollection( Sprite icon , bool ribbon_flag , bool plus_flag )
	{
		_image[ 0 ].sprite = icon;	//アイコン画像
		_image[ 1 ].gameObject.SetActive( ribbon_flag );	//ボーナスによるRiboneあり
		_image[ 2 ].gameObject.SetActive( plus_flag );		//PLUS系デッキアバター持ってる
	}

	//ボタン押下検知
	public void OnPointerDown(PointerEventData eventData)
	{
		// Presses made while more than one finger touches the screen are ignored, so multi-touch
		// does not start a long press.
		if( Input.touchCount > 1 ){ return; }

		m_Touch = true;
	}
	//ボタン離した検知
	public void OnPointerUp(PointerEventData eventData)
	{
		m_Touch = false;
		//タイマーリセット
		m_TouchTimer.Reset();
	}

	// Use this for initialization
	void Awake () 
	{
		//マネージャー取得
		if( _gacha_manager == null )
		{
			_gacha_manager = GetComponentInParent<GachaManager>();
		}

		//タイマー設定
		m_TouchTimer = new Timer();
		m_TouchTimer.SetLimit( m_touch_frame );	//0.5秒
	}
	
	// Update is called once per frame
	void Update () 
	{
		// OPEN_DETAILS stays true once the detail view opens, which blocks another report until
		// something sets it back to false.
		if( !m_Touch || m_OpenDetails )
		{
			return;
		}

		// The timer advances only while the press is held, and pointer up resets it, so the 0.5
		// seconds must be continuous.
		if( !m_TouchTimer.IsEnd() )
		{
			//インターバル更新
			m_TouchTimer.Update( Time.deltaTime );
		}
		else
		{
			m_OpenDetails = true;
			Debug.Log("SetGachaCollection : " + transform.name + " : " + GetFlg);
			//表示
			_gacha_manager.ShowSpecialReward
			( 
				transform.GetComponent<GachaCollectionItem>() ,
				_image[( int )IMAGE.ICON].sprite , 
				m_RewardType, 
				m_ItemName, 
				this.m_Point , 
				m_BonusID , 
				m_BonusType , 
				m_Rearity,
				GetFlg,
				GachaId
			);
		}
	}
}
