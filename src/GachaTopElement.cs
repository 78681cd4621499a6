/*
 * Runs one banner in the list of prize draws. SetGachaTopElement loads the banner sprite
 * asynchronously and stores the draw's data when it arrives. StartMoveAnimation slides the banner
 * into place after a delay that grows with its index. GachaLoad publishes the banner's data to
 * GachaGlobalValue and asks the manager to clear the other banners away. The manager reads LOADING
 * and ANIMATION to sequence the whole list, and sets PUSH so taps are only accepted once every
 * banner has settled.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;
using Gacha;
using System.Collections;
using System.Collections.Generic;

public class GachaTopElement : PopupContentBase
{
	public UnityEngine.UI.Text _text;
	/// <summary>
	/// ContentHeight always reports this fixed value, whatever the LayoutElement says.
	/// </summary>
	private const float Height = 300f;		// ガチャトップ要素の高さ
	private const float m_move_frame = 0.4f; //　動くフレーム.
	/// <summary>
	/// Stagger per list index: StartMoveAnimation(3) waits 3 × 0.2 = 0.6 s, then moves for 0.4 s,
	/// so that banner settles at 1.0 s.
	/// </summary>
	private const float m_wait_frame = 0.2f; // 始める待ちフレーム.
	public GachaTopManager _manager;
	public UnityEngine.UI.Image _image;
	public int gachaID;			// ガチャID
	public string gachaName;	// ガチャ名
	private int m_Number;						// 配置番号.
	private float m_WaitFrame;					// 動き出しを遅らせるカウント.
	private Vector2 m_EndPosiiton;				// 行先座標.
	private List<CIMstGachaReward> m_RewardInfo;// ガチャの報酬情報.
	private bool m_LoadingFlag;					// ロード終了のフラグ.
	private bool m_PushEnable;					// 送りが可能なフラグ.
	private bool m_AnimationFlag;				// アニメーション中のフラグ.
	private CIMstGacha m_GachaInfo;				// ガチャ情報.
	
	public bool LOADING
	{
		get{return m_LoadingFlag;}
	}
	
	// セルの高さ.
	public override float ContentHeight
	{
	    get { return Height; }
	}
	
	// アニメーション中かいなか.
	public bool ANIMATION
	{
		get{return m_AnimationFlag;}
	}
	
	// ボタン有効性のセット.
	public bool PUSH
	{
		set{m_PushEnable = value;}
	}
	
	// アニメーションの終了座標.
	public Vector2 END_POSITION
	{
		get{return m_EndPosiiton;}
	}
	
	public GachaTopManager MANAGER
	{
		set{_manager = value;}
	}
	
	/// <summary>
	/// Returns the LayoutElement minHeight, or 0 when there is none; the manager multiplies this by
	/// the index to space banners vertically.
	/// </summary>
	public float GetMinHeight()
	{
		LayoutElement le = GetComponent<LayoutElement>();
		float height = 0f;
		if( le )
		{
			height = le.minHeight;
		}
		return height;
	}
	
	void Awake()
	{
		// Stays hidden until the sprite callback in SetGachaTopElement runs, so a banner never
		// shows before its data is set.
		_image.gameObject.SetActive(false);
		m_LoadingFlag = false;
	}
	
	// ガチャの開始.
	public void GachaLoad()
	{
		// Taps do nothing until the manager sets PUSH after all banners land, and again once
		// CheckLeave clears it.
		if(!m_PushEnable)
		{
			return;
		}
		
		// The globals are written before the leave animation starts. m_Number is the index last
		// passed to StartMoveAnimation.
		GachaGlobalValue.GACHA_REWARD = m_RewardInfo;
		GachaGlobalValue.GACHA_INFO = m_GachaInfo;
		GachaGlobalValue.SCENE_CHANGE = true;
		GachaGlobalValue.GACHA_ID = gachaID;
		MonoSingleton<SoundManager>.instance.sePlay( SEID.BUTTON_OK );
		_manager.LeaveIconAnimation(m_Number);
	}
	
	// ガチャトップ要素のセット.
	public void SetGachaTopElement
	(
		CIMstGacha gacha_info,
		List<CIMstGachaReward> info,
		string icon,int gachaId,string gName,string date
	)
	{
		// Marking the banner as animating here keeps the manager's CheckMove loop waiting until
		// the slide-in finishes.
		m_PushEnable = false;
		m_AnimationFlag = true;
		
		// gachaID, gachaName and the draw data are only assigned inside this callback. A null
		// sprite keeps the prefab image but still sets LOADING.
		LoadAssetBundle.instance.LoadSprite( icon, delegate(Sprite sprite)
		{
			gachaID = gachaId;
			gachaName = gName;
			m_GachaInfo = gacha_info;
			m_RewardInfo = info;
			
			_image.gameObject.SetActive(true);
			if( sprite != null )
			{
				_image.sprite = sprite;
			}
			_text.text = date;
			m_LoadingFlag = true;
		} );
	}
	
	// アニメーション終了座標のセット.
	public void SetEndPosition( Vector3 pos )
	{
		// Only y is kept and x becomes 0. Banners created at x 720 therefore slide in from the
		// right to x 0.
		m_EndPosiiton = new Vector3(0f,pos.y,0f);
	}
	
	/// <summary>
	/// 移動する前の待ち時間付きのアニメーション.
	/// </summary>
	public void StartMoveAnimation(int num)
	{
		m_Number = num;
		m_WaitFrame = ((float)num) * m_wait_frame;
		StartCoroutine(MoveAnimation());
	}
	
	/// <summary>
	/// 移動するアニメーション.
	/// </summary>
	IEnumerator MoveAnimation()
	{
		yield return new WaitForSeconds( m_WaitFrame );
		
		iTweenCommon.MoveTo(GetComponent<RectTransform>(), m_EndPosiiton, m_move_frame, iTween.EaseType.easeOutBack, true, iTween.LoopType.none);
		
		yield return new WaitForSeconds(m_move_frame);
		// The flag clears after a fixed wait equal to the tween length, not on a tween completion
		// event.
		m_AnimationFlag = false;
	}
	
	/// <summary>
	/// 移動する前の待ち時間付きのアニメーション.
	/// </summary>
	public void StartLeaveAnimation(int num,float width)
	{
		m_WaitFrame = ((float)num) * m_wait_frame;
		m_AnimationFlag = true;
		// Offsets the end position the manager has just set. With width -800, the banner slides
		// from x 0 to x -800.
		m_EndPosiiton = m_EndPosiiton + new Vector2 (width, 0);
		StartCoroutine(LeaveAnimation());
	}
	
	/// <summary>
	/// 移動するアニメーション.
	/// </summary>
	IEnumerator LeaveAnimation()
	{
		yield return new WaitForSeconds( m_WaitFrame );

		iTweenCommon.MoveTo(GetComponent<RectTransform>(), m_EndPosiiton, m_move_frame, iTween.EaseType.easeInOutBack, true, iTween.LoopType.none);
		
		yield return new WaitForSeconds(m_move_frame);
		m_AnimationFlag = false;
	}
}
