/*
 * Drives a count-up display: after a start delay it steps a number object from 0 up to the panel
 * count, then pops its scale up to a size derived from that count and shrinks it to a fixed small
 * size. Subclasses supply the number object by overriding GetHeartCount and set the panel count
 * and timing fields before running CountUp as a coroutine.
 */
using UnityEngine;
using System.Collections;

public class EventPanelBase : MonoBehaviour
{

	#region member
	protected readonly float	m_scaling_frame	= 0.1f;	
	protected const float		m_max_size       = 3.0f;
	protected const float		m_std_size       = 2.0f;	
	protected const float		m_min_size       = 1.5f;
	protected const int			m_std_panel_num = 7;	//! スコアによるスケールの変動の基準値

	protected int		m_Score;			//! スコア
	protected int		m_CountUpScore;		//! カウント用のスコア
	protected float		m_CountUpWait;		//! 次カウントアップまでの待機時間
	protected float		m_MaxSize;			//! UI拡大値
	protected float		m_WaitFrame;		//! カウントアップ開始までの経過時間
	protected float		m_Frame;			//! 状態の経過フレーム数
	protected int		m_PanelNum;			//! 出現パネル枚数

	#endregion

	#region public method
	//! ShortNumberカウントオブジェクトの取得オーバーライド用
	protected virtual UIShortNumberManager GetHeartCount()
	{
		// Returns null here, and CountUp uses the result directly, so a subclass that runs CountUp
		// overrides this.
		UIShortNumberManager heart_count = null;
		return heart_count;
	}

	//! カウントアップ
	protected IEnumerator CountUp()
	{
		UIShortNumberManager heart_count = GetHeartCount();
		// Pop size is the panel count over 7, capped at 3.0: 14 panels give 2.0, and 28 panels
		// give 4.0, which is clamped to 3.0.
		m_MaxSize = (float)(m_PanelNum) / (float)m_std_panel_num;
		if (m_MaxSize > m_max_size)	
			m_MaxSize = m_max_size;

		yield return new WaitForSeconds(m_WaitFrame);
		// The bound is inclusive, so the shown value reaches m_PanelNum after m_PanelNum+1 waits.
		for( int count = 0; count <= m_PanelNum; count++ )
		{
			yield return new WaitForSeconds(m_CountUpWait);
			heart_count.count = count;
		}

		m_Frame = 0.0f;
		Vector3 scale = heart_count.transform.localScale;
		float size = scale.x;
		float start = size;
		while (m_Frame < m_scaling_frame)
		{
			m_Frame += Time.deltaTime;
			// Clamping makes the last step land exactly on the target size instead of stopping
			// short.
			if(m_Frame > m_scaling_frame)
				m_Frame = m_scaling_frame;

			size = Mathf.Lerp(start, m_MaxSize, m_Frame / m_scaling_frame);
			scale = new Vector3(size, size, size);
			heart_count.transform.localScale = scale;
			yield return null;
		}

		m_Frame = 0.0f;
		scale = heart_count.transform.localScale;
		size = scale.x;
		start = size;
		while (m_Frame < m_scaling_frame)
		{
			m_Frame += Time.deltaTime;
			if(m_Frame > m_scaling_frame)
				m_Frame = m_scaling_frame;

			size = Mathf.Lerp(start, m_min_size, m_Frame / m_scaling_frame);
			scale = new Vector3(size, size, size);
			heart_count.transform.localScale = scale;
			yield return null;
		}
	}
	#endregion
}
