/*
 * Stretches a UI Image into a line between two panel objects. SetShape stores the start panel, a
 * vertical offset, the color and the canvas-to-screen scale factors. PositionUpdate then maps both
 * panels to canvas-local coordinates and sizes, rotates and centers the rect between them. It
 * draws nothing until StopEffect supplies the end panel. Update repeats PositionUpdate on the
 * timer until StartRemoveAnimation begins, which waits a staggered delay and then shrinks the
 * line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// <summary>
// 線オブジェクト(?)
// </summary>
public class TumuLine : MonoBehaviour
{
	// 演出用1つのフレーム数
	private const float m_remove_frame	= 1f / 12.5f; // 80 ms
	// ラインオブジェクトの幅(決め打ち
	private const float m_line_radius = 9f;
	// 子パネルの座標を渡すためのフィールド
	public Vector3 	m_Panel		= Vector3.zero;

	// 次のパネルの座標
	private Vector3 m_EndPosition		= Vector3.zero;
	// 方向ベクトル
	private Vector3 m_Vector			= Vector3.zero;
	// 判定フレーム(ここだけ暫定でもっておく)
	private Timer m_Timer				= null;

	// 親パネル
	private GameObject m_StartObject	= null;
	// 次のパネル
	private GameObject m_EndObject		= null;

	// 子パネルのY座標をﾄﾞﾝくと下げるためのフィールド
	private float 	m_OffsetY 			= 0;

	/// <summary>
	/// Delay in seconds before the shrink begins, set by StartRemoveAnimation.
	/// </summary>
	private float m_WaitFrame 			= 0f;
	
	// タッチを離したときに演出が発生する場合に立つ
	private bool 	m_StopFlag			= false;
	// 演出中フラグ
	private bool	m_Active			= false;
	// 消す演出
	private bool	m_Animation			= false;
	// スクリーン座標補正
	// 補正に使用する
	private readonly Vector3 m_line_size			= new Vector3(0.2f, 1f, 0f);
	private RectTransform m_Rect					= null;
	// 出ている画像のズレとスクリーンの辺ズレ
	public Vector2 m_Offset							= Vector2.zero;
	// 中心からのマウスオフセット
	public Vector3 m_MouseOffsetPos					= Vector3.zero;

	// Canvasの大きさを渡す
	private RectTransform m_CanvasRect				= null;
	// キャンバスの中心
	private Vector3 m_CanvasCenter					= Vector3.zero;

	public TumuLine()
	{
	}

	public bool ACTIVE
	{
		get
		{
			return (m_Active);
		}
	}

	public bool ANIMATION
	{
		get
		{
			return (m_Animation);
		}
	}

	// <summary>
	// 演出を止める
	// </summary>
	public void StopEffect(GameObject _end)
	{
		if (!m_Active)
		{
			return;
		}
		m_EndObject = _end;
		m_StopFlag = true;
	}

	// <summary>
	// 線オブジェクトを消すアレ
	// </summary>
	public void StartRemoveAnimation(int num)
	{
		// ここで消す演出を入れる
		m_Animation = true;
		// Staggers removal by index; for example, num 3 gives 3 × 0.08 = 0.24 seconds.
		m_WaitFrame = num * m_remove_frame;

		StartCoroutine(RemoveAnimatiton());
	}

	private IEnumerator RemoveAnimatiton()
	{
		yield return new WaitForSeconds(m_WaitFrame);

		// コヒーレント
		Vector2 size = m_Rect.sizeDelta;
		// The line's length is held in its height, because the rect is rotated so its local Y axis
		// runs between the panels.
		float x = size.y;

		// コヒーレント
		Vector3 start_pos = m_Rect.localPosition;
		start_pos.z = 0f;

		Vector3 end_pos = Vector3.zero;
		// Half the length along the direction from the midpoint reaches the end panel, plus half
		// the 9-unit padding. The line therefore collapses toward that end.
		end_pos = m_Vector.normalized * (x * 0.5f) + start_pos;
		end_pos.z = 0;

		Vector3 pos = Vector3.zero;

		float f = 0f;
		float frame = 0;

		while (frame < m_remove_frame)
		{
			frame += Time.deltaTime;
			// Clamping makes f reach exactly 1 on the last frame, so the height ends at 0.
			if (frame > m_remove_frame)
			{
				frame = m_remove_frame;
			}
			f = frame / m_remove_frame;

			m_Rect.sizeDelta = new Vector2(m_Rect.sizeDelta.x, Mathf.Lerp(x, 0, f));
			
			pos.x = Mathf.Lerp(start_pos.x, end_pos.x, f);
			pos.y = Mathf.Lerp(start_pos.y, end_pos.y, f);
			pos.z = Mathf.Lerp(start_pos.z, end_pos.z, f);

			m_Rect.localPosition = pos;

			yield return null;
		}
		yield return null;
		// After this, StopEffect returns early.
		m_Active = false;
	}

	// オブジェクトの形をし始める
	// マウスの位置を取得する感じ
	public void SetShape(GameObject _start, float offset_y, Color color, RectTransform rect, Vector2	size)
	{
		m_StartObject = _start;
		m_OffsetY = offset_y;

		// Center of a 640 by 1136 reference layout.
		m_CanvasCenter = new Vector3(640f, 1136f, 0f) * 0.5f;
		
		m_Rect.localScale = m_line_size;
		// 親キャンバスの大きさを保存する
		// 座標計算に必要っぴ
		m_CanvasRect = rect;
		// Canvas units per screen pixel; for example, a 720-wide canvas on a 1440-pixel screen
		// gives 0.5.
		m_Offset = new Vector2(
			m_CanvasRect.sizeDelta.x / Screen.width,
			m_CanvasRect.sizeDelta.y / Screen.height);
		// Half the amount by which the canvas exceeds the reference size; for example, a 720 by
		// 1280 canvas gives (40, 72).
		m_MouseOffsetPos = new Vector3(
		m_CanvasRect.sizeDelta.x - 640f, m_CanvasRect.sizeDelta.y - 1136f, 0f) * 0.5f;

		// 受け取った色で設定する
		this.GetComponent<Image>().color = color;
		m_Rect.anchoredPosition = m_CanvasCenter;
		
		// 初めの座標更新
		PositionUpdate();
	}

	// 2D用
	private float MathVecAngle(Vector2 start, Vector2 end)
	{
		Vector2 dif = end - start;
		float ret = Mathf.Atan2(dif.y ,dif.x);
		ret *= Mathf.Rad2Deg;
		// Atan2 measures from the X axis, but the line lies along local Y, so 90 is added; a
		// rightward direction (1, 0) gives 0 + 90 = 90 degrees.
		ret += 90;
		return (ret);
	}

	private float MathVecAngle(Vector3 start, Vector3 end)
	{
		Vector3 dif = end - start;
		float ret = Mathf.Atan2(dif.y, dif.x);
		ret *= Mathf.Rad2Deg;
		ret += 90;
		return (ret);
	}


	// 初期化のようなもの
	private void Awake()
	{
		m_Active = true;
		m_Animation = false;
		m_StopFlag = false;
		m_Timer = new Timer(0.1f);
		m_Rect = this.GetComponent<RectTransform>();
	}

	private void Update()
	{
		// 外から
		if (m_Animation)
		{
			// Once removal starts, repositioning stops so it cannot overwrite the shrinking size
			// and position.
			return;
		}
		m_Timer.Update(Time.deltaTime);
		if (m_Timer.IsEnd())
		{
			PositionUpdate();
		}
	}

	// ドラッグ中じゃないと動かないので
	// 判定フレームで動いとく
	// 変な計算づり
	private void PositionUpdate()
	{
		// The end panel is set only by StopEffect, so until then no shape is computed.
		if (m_EndObject == null)
		{
			return;
		}

		// マウス座標間のベクトル？
		// ベクトルってべくとるっていうらしいよ。へーっ！
		Vector3 start = Camera.main.WorldToScreenPoint(new Vector3(
			m_StartObject.transform.localPosition.x, m_StartObject.transform.localPosition.y + m_OffsetY, 0f));
		// 多分画面解像度の補正ですねこれ
		start.x *= m_Offset.x;
		start.y *= m_Offset.y;
		
		start.z = 0;

		// Shifts by the reference center and the extra-size offset, giving coordinates relative to
		// the canvas middle.
		start -= m_CanvasCenter;
		// 画面縦横幅の差分をマウス座標にのっけたので
		// その頭を補正する
		start -= m_MouseOffsetPos;

		m_Panel = start;

		Vector3 end = Vector3.zero;
		// 座標更新
		end = Camera.main.WorldToScreenPoint(new Vector3(
			m_EndObject.transform.localPosition.x, m_EndObject.transform.localPosition.y + m_OffsetY, 0f));
		end.x *= m_Offset.x;
		end.y *= m_Offset.y;
		end -= m_CanvasCenter;
		end -= m_MouseOffsetPos;
		end.z = 0;

		// 方向ベクトル
		Vector3 dir = end - start;
		m_Vector = dir;
		// とあるパネルから直近のパネルに向かう
		// 向きベクトルの大きさ
		Vector2 size = new Vector2(m_Rect.sizeDelta.x, dir.magnitude + m_line_radius);
		m_Rect.sizeDelta = size;
		// 向きベクトルの角度
		transform.eulerAngles = new Vector3(0f, 0f, MathVecAngle(start, end));
		// 横幅の中心に
		Vector3 pos = (end - start) * 0.5f + start;
		pos.z = 0f;
		m_Rect.localPosition = pos;
	}
}
