/*
 * Pans MoveRoomObject by mouse drag with momentum and keeps it within limits. A drag starts on a
 * press over this object or over a collider tagged Interior, Floor, Wall or InteriorCollider. It
 * is cancelled whenever DebugRoomManager reports IsUIDown as false or an interior being moved.
 * During a drag, each frame's mouse delta moves the room and also becomes its speed, which keeps
 * moving it after release and decays by friction. Horizontal limits scale with the room's x scale,
 * and vertical limits come from the canvas height and GetMaxY.
 */
using UnityEngine;
using Core.Base;
using Core.Extension.Private;



public	class	DebugRoomLayer : CachedMonoBehaviour {
	/// <summary>
	/// Per-frame speed multiplier: ignoring deltaTime, a speed of 1.0 becomes 0.92 and then about
	/// 0.85.
	/// </summary>
	const float _FRICTION_MOVE_SPEED = 0.92f;//摩擦係数(移動速度を減速させる)
	/// <summary>動く速度</summary>
	Vector2 m_Speed = Vector2.zero;

	/// <summary>スタート位置</summary>
	Vector3 m_StartDownPos;
	RectTransform CanvasRec;
	public GameObject MoveRoomObject;

	/// <summary>動けるか動けないか?</summary>
	bool MoveEnable = false;
	/// <summary>画面幅に対する移動量の倍率</summary>
	float m_ScreenPer = 1;
	/// <summary>
	/// Horizontal limit at scale 1; a room x scale of 2 allows x from about -8.53 to 8.53.
	/// </summary>
	const float _SCREEN_W = 4.2666664f;
	const float Normal_Y = 5.0f;	//最上部の部屋の上端の位置
	const float Edit_Y = 9.0f;	//最上部の部屋の上端の位置
	// Use this for initialization
	void Start () {
		float	screen_per;
		screen_per = (640.0f / (float)Screen.width)  * 0.1f;
		m_ScreenPer = screen_per;
		}
	
	// Update is called once per frame
	void Update ()
	{
		SceneBase sceneBase = CachedMonoSingleton<SceneManager>.instance.getNowScene();
		if (sceneBase == null)
		{
			return;
		}

		if (CanvasRec == null)
		{
			// Looked up once by name under the current scene's UI and then cached.
			CanvasRec = CachedMonoSingleton<SceneManager>.instance.getNowScene().UI.FindChild("Canvas").GetComponent<RectTransform>();
		}
		if (CanvasRec == null)
		{
			return;
		}

		//一旦保持させる
		Vector3 MovePos = MoveRoomObject.transform.localPosition;
		//マウスが押された時に移動フラグを立てる
		if (Input.GetMouseButtonDown (0) == true) {
			//マウスの当たり判定を取って
			Collider2D collider = GetCurrentHitCollider ();
			if (collider != null)
			{
				//もし対象物があるならばTrueにする
				if (collider.transform == transform || 
					collider.tag == "Interior" ||
					collider.tag == "Floor" ||
					collider.tag == "Wall" ||
					collider.tag == "InteriorCollider")
				{
					//移動開始位置を初期化
					m_StartDownPos = Input.mousePosition;
					//移動フラグ
					MoveEnable = true;
				}
			}
		}

		// Checked every frame, even while the button is held, so a drag stops at once.
		if (CachedMonoSingleton<DebugRoomManager>.instance.IsUIDown == false || CachedMonoSingleton<DebugRoomManager>.instance.IsMoveInterior == true)
		{
			//UIが押されていないか家具が動いていたら、動かない様にする
			MoveEnable = false;
		}

		if (Input.GetMouseButton (0) == true) {
			//移動できなければ終了
			if (MoveEnable == false)
			{
				// Returning here also skips the limits, the friction and the position write for
				// this frame.
				return;
			}
			//マウスの現在位置を取得する
			Vector3 mousePos = Input.mousePosition;
			Vector3 rad = m_StartDownPos - mousePos;
			rad.z = 0;
			// At a width of 640, m_ScreenPer is 0.1, so each mouse pixel moves the room 0.004
			// units.
			rad.y = rad.y * (m_ScreenPer*0.04f);
			rad.x = rad.x * (m_ScreenPer*0.04f);
			// The last frame's delta becomes the speed, so the motion carries on after release.
			m_Speed.x = rad.x;
			m_Speed.y = rad.y;
			//マウスが離された場所から移動した分
			MovePos -= rad;
			//最後の座標を入れ替える
			m_StartDownPos = mousePos;
		} else {
			MoveEnable = false;
		}

		//移動制限
		//画面外はみ出し制限処理 左端
		if(MovePos.x < -_SCREEN_W * MoveRoomObject.transform.localScale.x)
		{
			// Puts the room exactly on the limit: at scale 1, an x of -5 gives a correction of
			// about -0.733 and an x of -4.2666664.
			Vector3 screenCorrect = new Vector3(MovePos.x - (-_SCREEN_W * MoveRoomObject.transform.localScale.x), 0.0f, 0.0f);
			MovePos.x -= screenCorrect.x;
			//移動速度もクリアする
			m_Speed.x = 0.0f;
		}
		//右端
		if (MovePos.x > _SCREEN_W * MoveRoomObject.transform.localScale.x)
		{
			Vector3 screenCorrect = new Vector3(MovePos.x - (_SCREEN_W * MoveRoomObject.transform.localScale.x), 0.0f, 0.0f);
			MovePos.x -= screenCorrect.x;
			//移動速度もクリアする
			m_Speed.x = 0.0f;
		}


		//一定減速する
		MovePos.x -= m_Speed.x*(1.0f-Time.deltaTime);
		m_Speed.x *= _FRICTION_MOVE_SPEED*(1.0f-Time.deltaTime);



		//下端
		float screen_y;
		// The lower limit depends on zoom: with a canvas height of 1136 and a y scale of 2 it is
		// (1136 - 568) * 0.01 = 5.68, and at scale 1 it is 0.
		screen_y = (CanvasRec.sizeDelta.y - CanvasRec.sizeDelta.y / MoveRoomObject.transform.localScale.y) * 0.01f;
		if (MovePos.y < -screen_y)
		{
			Vector3 screenCorrect = new Vector3(0.0f,MovePos.y - (-screen_y), 0.0f);
			MovePos.y -= screenCorrect.y;
			//移動速度もクリアする
			m_Speed.y = 0.0f;
		}

		//上端
		screen_y = GetMaxY() + screen_y * MoveRoomObject.transform.localScale.y;
		if (MovePos.y > screen_y)
		{
			Vector3 screenCorrect = new Vector3(0.0f ,MovePos.y - screen_y, 0.0f);
			MovePos.y -= screenCorrect.y;
			//移動速度もクリアする
			m_Speed.y = 0.0f;
		}
		//一定減速する
		MovePos.y -= m_Speed.y*(1.0f-Time.deltaTime);
		m_Speed.y *= _FRICTION_MOVE_SPEED*(1.0f-Time.deltaTime);



		MoveRoomObject.transform.localPosition = MovePos;
		
	}

	/// <summary>
	/// 配置モードを加味した、大きさを返す。
	/// </summary>
	/// <returns></returns>
	private float GetMaxY()
	{
		//編集中、売却モードであるか。。。
		if (CachedMonoSingleton<DebugRoomManager>.instance.RoomMode == DebugRoomManager.eRoomMode.Edit ||
			CachedMonoSingleton<DebugRoomManager>.instance.RoomMode == DebugRoomManager.eRoomMode.Sale)
		{
			//編集画面の仕様範囲を求める
			return Edit_Y;
		}
		// Every mode other than Edit and Sale uses the lower top edge.
		return Normal_Y;
	}

	private Collider2D GetCurrentHitCollider()
	{
		//マウスの当たり判定取得
		Vector2 mousePos	= Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Collider2D collider	= Physics2D.OverlapPoint(mousePos);
		if( collider == null)
			return null;

		// As in the editor control, the raycast result is returned rather than the collider found
		// by OverlapPoint.
		RaycastHit2D hit = Physics2D.Raycast(mousePos, - Vector2.up);
		Collider2D collider2 = hit.collider;
		if (collider2 == null)
			return null;
		return collider2;
	}


}
