/*
 * Draws a straight line between two objects as a UI Image rect stretched along its height.
 * SetShape fixes the start object, the height offset and the color, but the line is not aimed
 * until StopEffect names the end object. After that, Update re-aims it whenever its timer reports
 * an end. StartRemoveAnimation freezes the geometry, waits a delay scaled by the given index, then
 * shrinks the line onto its end point and marks it inactive.
 */
using UnityEngine;
using System.Collections;

public class EventTumuLine : MonoBehaviour 
{
	#region member
	private const float			m_remove_frame	= 0.08f;	//! 削除アニメーション時間
	private const float 		m_line_radius	= 9f;		//! スライドする線の半径
	private readonly Vector3	m_line_size		= new Vector3( 0.2f, 1f, 0 );	//! 線のサイズ
	public Vector3				m_Panel;			//! 線を引く相手のパネルポジション
	private Vector3				m_EndPosition;		//! 線を引く相手の座標
	private Vector3				m_Vector;			//! 座標を結ぶベクトル
	private Timer           	m_Timer;			//! タイマー
	private GameObject			m_StartObject;		//! 線を引くオブジェクト
	private GameObject			m_EndObject;		//! お手本にならうオブジェクト
	private float				m_OffsetY;			//! 線を引く高さ
	private float				m_WaitFrame;		//! 削除アニメーションをスタートするまでの時間
	private bool				m_StopFlag;			//! 止めるフラグ
	private bool				m_Active;			//! アクティブ
	private bool				m_Animation;		//! 削除アニメーションをし終わったか
	private RectTransform		m_Rect;				//! 描画
	private RectTransform		m_CanvasRect;		//! Canvasの矩形
	public Vector2				m_Offset;			//! 調整用
	public Vector3				m_MouseOffsetPos;	//! マウス座標を保存用
	/// <summary>
	/// Half of a 640 by 1136 canvas, giving (320, 568, 0), and SetShape places the line here before
	/// its first update.
	/// </summary>
	private Vector3				m_CanvasCenter = new Vector3(640f, 1136f, 0) * 0.5f;	//! キャンバスの真ん中
	#endregion

	#region property
	public bool ACTIVE { get { return m_Active; } }				//! ラインのアクティブ取得
	public bool ANIMATION { get { return m_Animation; } }		//! アニメーション終了の判定取得
	#endregion

	#region public method
	//! エフェクトの停止
	public void StopEffect(GameObject _end)
	{
		// Once the removal animation has finished the line is inactive, and any later end object
		// is ignored.
		if (!m_Active)
			return;

		m_EndObject = _end;
		m_StopFlag = true;
	}
	//! ラインの削除アニメーションスタート
	public void StartRemoveAnimation(int num)
	{
		m_Animation = true;
		// Staggers the lines: index 3 starts after 0.24 seconds.
		m_WaitFrame = (float)num * m_remove_frame;
		StartCoroutine(RemoveAnimatiton());

	}

	IEnumerator RemoveAnimatiton()
	{
		yield return new WaitForSeconds(m_WaitFrame);
		Vector2 tmp = m_Rect.sizeDelta;
		float size_y = tmp.y;
		Vector3 start_pos = m_Rect.localPosition;
		start_pos.z = 0;
		Vector3 end_pos = Vector3.zero;
		// Moving the center half the height along the start-to-end direction while the height goes
		// to zero collapses the line onto its end tip.
		end_pos = m_Vector.normalized * (size_y * 0.5f) + start_pos;
		end_pos.z = 0;

		Vector3 pos = Vector3.zero;
		float frame = 0;
		float f = 0f;
		while (frame < m_remove_frame)
		{
			frame += Time.deltaTime;
			if( frame > m_remove_frame )
				frame = m_remove_frame;
			f = frame / m_remove_frame;
			m_Rect.sizeDelta = new Vector2(m_Rect.sizeDelta.x, Mathf.Lerp(size_y, 0, f));
			pos.x = Mathf.Lerp(start_pos.x, end_pos.x, f);
			pos.y = Mathf.Lerp(start_pos.y, end_pos.y, f);
			pos.z = Mathf.Lerp(start_pos.z, end_pos.z, f);
			m_Rect.localPosition = pos;
			yield return null;
		}

		yield return null;
		m_Active = false;
	}

	//! 形を設定
	public void SetShape(GameObject _start, float offset_y, Color color, RectTransform rect, Vector2 size)
	{
		m_StartObject = _start;
		m_OffsetY = offset_y;
		m_Rect.localScale = m_line_size;
		m_CanvasRect = rect;
		// Ratio of canvas size to screen pixels: a 720-wide canvas on a 1440-pixel screen gives
		// 0.5 in x.
		m_Offset = new Vector2(m_CanvasRect.sizeDelta.x / Screen.width, m_CanvasRect.sizeDelta.y / Screen.height);
		// Half the canvas's excess over 640 by 1136, so a 720 by 1280 canvas gives (40, 72, 0).
		m_MouseOffsetPos = new Vector3(m_CanvasRect.sizeDelta.x - 640f, m_CanvasRect.sizeDelta.y - 1136, 0) * 0.5f;
		GetComponent<UnityEngine.UI.Image>().color = color;

		m_Rect.anchoredPosition = m_CanvasCenter;
		PositionUpdate();
	}
	#endregion

	#region private method
	//! 角度を求める2次元(ベクトル)
	float MathVecAngle( Vector2 start, Vector2 end )
	{
		Vector2 work = (end - start);
		float result = Mathf.Atan2( work.y, work.x );
		result *= Mathf.Rad2Deg;
		// Adding 90 degrees lines the rect's height axis up with the vector; a start at (0,0) and
		// an end at (100,0) give 90.
		result += 90;

		return result;
	}
	//! 角度を求める3次元(ベクトル)
	float MathVecAngle( Vector3 start, Vector3 end )
	{
		Vector3 work = (end - start);
		float result = Mathf.Atan2( work.y, work.x );
		result *= Mathf.Rad2Deg;
		result += 90;

		return result;
	}
	//! 初期化
	void Awake()
	{
		m_Active = true;
		m_Animation = false;
		m_StopFlag = false;
        m_Timer = new Timer(0.1f);
		// SetShape and the animation both use this rect, so SetShape must run after Awake.
		m_Rect = GetComponent<RectTransform>();
	}
	
	//! 情報の更新
	void Update()
	{
		// Once removal starts, the geometry is left alone so the shrink animation is not
		// overwritten.
		if (m_Animation)
			return;

        m_Timer.Update(Time.deltaTime);
		if (m_Timer.IsEnd())
			PositionUpdate();
	}
	//! ポジションの更新
	void PositionUpdate()
	{
		if (m_EndObject == null)
			return;

		// ポジションの修正
		Vector3 start_pos;
		start_pos = new Vector3(m_StartObject.transform.localPosition.x, m_StartObject.transform.localPosition.y + m_OffsetY, 0);
		start_pos.z = 0;
        m_Panel = start_pos;
		Vector3 end_pos = Vector3.zero;

		end_pos = new Vector3(m_EndObject.transform.localPosition.x, m_EndObject.transform.localPosition.y + m_OffsetY, 0);
		end_pos.z = 0;

		Vector3 vec = end_pos - start_pos;
		m_Vector = vec;
		// Height is the distance plus 9 to cover the ends; for ends 100 apart on x the rect is 109
		// tall and centered at (50, 0).
		Vector2 size = new Vector2(m_Rect.sizeDelta.x, vec.magnitude + m_line_radius);
		m_Rect.sizeDelta = size;
		transform.eulerAngles = new Vector3(0, 0, MathVecAngle(start_pos, end_pos));

		Vector3 center_pos = (end_pos - start_pos) * 0.5f + start_pos;
		center_pos.z = 0;
		m_Rect.localPosition = center_pos;
	}
	#endregion
	
}
