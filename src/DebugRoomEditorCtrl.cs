/*
 * Drags one selected interior transform with the mouse while the room manager is in Setup mode,
 * and keeps this object beside it. SetTarget records the target's scale and position so that
 * BtnCancel can restore them, BtnOk blocks confirmation with an NG sound while the target reports
 * a hit, and BtnBack removes the target from the manager and destroys it. A drag starts only on a
 * press over the target or one of its direct children, and it continues while the button is held
 * and the manager's IsUIDown is true. The manager's IsMoveInterior flag follows the drag state,
 * which lets the room layer stop panning while an interior moves.
 */
using UnityEngine;
using Core.Base;
using Core.Extension.Private;
using Core.Sound;


//デバッグ用作成したよ

public class DebugRoomEditorCtrl : MonoBehaviour {
	// Use this for initialization
	void Start () {
		float	screen_per;

		// Scales drag speed to a 640-pixel-wide screen: a width of 1280 gives 0.05, and with the
		// extra 0.1 in Update each mouse pixel moves the target 0.005 units.
		screen_per = (640.0f / (float)Screen.width) * 0.1f;
		m_ScreenPer = screen_per;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With no target, nothing in Update runs, including the positioning of this object.
		if( target != null) {
			//配置モードなら自動移動
			if( CachedMonoSingleton<DebugRoomManager>.instance.RoomMode == DebugRoomManager.eRoomMode.Setup &&
				Input.GetMouseButtonDown(0) == true) {
				//マウスの当たり判定を取って
				Collider2D collider = GetCurrentHitCollider();
				if( collider != null) {
					// IsChildren tests only the target and its direct children, so a hit on a
					// deeper descendant does not start a drag.
					if( IsChildren( collider.transform, target) == true) {
						//移動開始位置を初期化
						m_StartDownPos = Input.mousePosition;
						//移動フラグ
						MoveEnable = true;
						//移動フラグオン
						CachedMonoSingleton<DebugRoomManager>.instance.IsMoveInterior = true;
					}
				}
			}

			if( Input.GetMouseButton(0) == true && 
				CachedMonoSingleton<DebugRoomManager>.instance.IsUIDown == true &&
				MoveEnable == true
			) {
				Vector3 CurrentPos = target.localPosition;
				//マウスの現在位置を取得する
				Vector3 mousePos = Input.mousePosition;
				// The delta is measured from the previous frame's mouse position, which is
				// replaced below, so movement adds up frame by frame.
				Vector3 rad = m_StartDownPos - mousePos;
				rad.z = 0;
				rad.y = rad.y * (m_ScreenPer*0.1f);
				rad.x = rad.x * (m_ScreenPer*0.1f);
				//マウスが離された場所から移動した分
				CurrentPos -= rad;
				//最後の座標を入れ替える
				m_StartDownPos = mousePos;
				// Snaps the position to hundredths: an x of 1.23456 becomes 123 and then 1.23.
				float x = Mathf.Round(CurrentPos.x*100);
				float y = Mathf.Round(CurrentPos.y*100);
				CurrentPos = new Vector3(x*0.01f,y*0.01f,CurrentPos.z);
				target.transform.localPosition = CurrentPos;
				target.transform.SetPositionZ(-5);
			}else{
				// Any frame without an active, held drag clears both flags.
				CachedMonoSingleton<DebugRoomManager>.instance.IsMoveInterior = false;
				MoveEnable = false;
			}
				
			// Puts this object 2 units from the target toward x = 0 while keeping its own z: a
			// target at x 3 gives 1, and a target at x -3 gives -1.
			Vector3 pos = target.transform.position;
			if( pos.x < 0) {
				pos.x = pos.x+2;
			}else{
				pos.x = pos.x-2;
			}
			pos.z = transform.position.z;

			transform.position = pos;
		}
	}

	#region 外部からアクセスする関数

	/// <summary>
	/// ターゲットをセットする
	/// </summary>
	/// <param name="toTarget">セットするターゲット</param>
	public void SetTarget(Transform toTarget)
	{
		target	= toTarget;

		// These values are what BtnCancel restores, and RemoveTarget zeroes them.
		OldScale = toTarget.localScale;
		OldPos = toTarget.localPosition;
	}

	public void RemoveTarget()
	{
		target = null;

		OldScale = Vector3.zero;
		OldPos = Vector3.zero;
	}

	public bool ChkTarget()
	{
		// Needs a non-null target that has a DebugInteriorObject, and reports it as placeable only
		// while IsHitObject is false.
		DebugInteriorObject obj = target.GetComponent<DebugInteriorObject>();
		if (obj.IsHitObject)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// With EndFlg false, only the placement check runs: no OK sound plays and setup is not
	/// completed.
	/// </summary>
	public bool BtnOk(bool EndFlg = true)
	{
		if (!ChkTarget())
		{
			//SE鳴らす
			MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_NG);
			return false;
		}

		//SE鳴らす
		if (EndFlg)
		{
			MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
			//拾うだけなら終了はさせない
			CachedMonoSingleton<DebugRoomManager>.instance.SetupComplete();
		}
		return true;
	}

	//部屋から消して削除する処理
	public void BtnBack()
	{
		//SE鳴らす
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		// The manager drops the object before it is destroyed, and then setup mode is exited.
		CachedMonoSingleton<DebugRoomManager>.instance.RemoveInterior(target.gameObject);
		UnityEngine.Object.Destroy(target.gameObject);
		CachedMonoSingleton<DebugRoomManager>.instance.SetupExit();
	}

	public void BtnCancel()
	{
		//SE鳴らす
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		target.localScale = OldScale;
		target.localPosition = OldPos;
	}

	public void BtnTurn()
	{
		//SE鳴らす
		MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		if( target != null) {
			Vector3 scale = target.transform.localScale;
			// Negating x mirrors the target horizontally, and a second turn restores it.
			scale.x = scale.x * -1;
			target.transform.localScale = scale;
			//壁チェックして耐性を加える処理
			CachedMonoSingleton<DebugRoomManager>.instance.CheckWallRL (target);
		}
	}
	#endregion

	#region ローカルに使う関数
	#region プロパティ
	/// <summary>
	/// ターゲットを取得する
	/// </summary>
	/// <returns>対象のトランスフォーム</returns>
	public Transform target
	{
		get;
		private set;
	}
	#endregion

	#region 定数
	private const float SHOWPOS = 2.0f;
	#endregion

	#region ローカル変数定義
	private Vector3 OldPos;
	private Vector3 OldScale;
	/// <summary>マウスが押された場所</summary>
	private Vector3 m_StartDownPos;
	private bool MoveEnable = false;
	/// <summary>画面幅に対する移動量の倍率</summary>
	float m_ScreenPer = 1;
	#endregion


	private Collider2D GetCurrentHitCollider()
	{
		//マウスの当たり判定取得
		Vector2 mousePos	= Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Collider2D collider	= Physics2D.OverlapPoint(mousePos);
		if( collider == null)
			return null;
		
		// OverlapPoint serves only as a gate; the collider returned is the first one hit by a
		// downward ray from the mouse point, which can differ from the overlapped one.
		RaycastHit2D hit = Physics2D.Raycast(mousePos, - Vector2.up);
		Collider2D collider2 = hit.collider;
		if (collider2 == null)
			return null;
		return collider2;
	}

	private bool IsChildren(Transform child, Transform parament)
	{
		if(child == parament)
		{
			return true;
		}

		int count = parament.childCount;
		for( int i=0;i<count;i++)
		{
			if( child == parament.GetChild(i))
			{
				return true;
			}
		}
		return false;
	}
	#endregion
}
