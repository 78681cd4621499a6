/*
 * Base for panels that animate a heart counter, with subclasses supplying the counter by
 * overriding GetHeartCount; the base returns null. CountUp, run as a coroutine, waits m_WaitFrame
 * seconds. It then counts the display from 0 to m_PanelNum, one step every m_CountUpWait seconds.
 * Finally it scales the counter toward a size based on the panel count and back to 1, spending
 * m_scaling_frame seconds on each.
 */
using UnityEngine;
using System.Collections;

public class panel_base : MonoBehaviour {

	// 定数
	protected const float m_scaling_frame	= 0.1f;	//横幅を広げて狭めるフレーム
	protected const float m_max_size		= 3.0f;	//最大の大きさ
	protected const float m_std_size		= 2.0f;	//標準の大きさ
	protected const float m_min_size		= 1.3f;	//最小の大きさ
	protected const int m_std_panel_num		= 7;	//標準枚数

	protected int m_Score;
	protected int m_CountUpScore;
	protected float m_CountUpWait;
	// フィールド
	protected float m_MaxSize;
	protected float m_WaitFrame;
	protected float m_Frame;
	protected int m_PanelNum;

	protected virtual UIShortNumberManager GetHeartCount()
	{
		UIShortNumberManager count = null;
		return count;
	}

	protected IEnumerator CountUp()
	{
		UIShortNumberManager heart_count = GetHeartCount();

		// ハート大きさ率SIZE(枚数)
		m_MaxSize = (float)m_PanelNum / (float)m_std_panel_num;
		if( m_MaxSize > m_max_size )
		{
			m_MaxSize = m_max_size;
		}

		// カウント開始待ち
		yield return new WaitForSeconds( m_WaitFrame );

		// カウントする
		for( int i=0; i<=m_PanelNum; ++i )
		{
			yield return new WaitForSeconds( m_CountUpWait );
			heart_count.count = i;
		}
		
		// 大きさを変化
		m_Frame = 0.0f;
		Vector3 scale = heart_count.transform.localScale;
		float size = scale.x;
		float start = size;
		while( m_Frame < m_scaling_frame )
		{
			m_Frame += Time.deltaTime;
			// Clamping makes the last Lerp land exactly on the target size.
			if( m_Frame > m_scaling_frame ) m_Frame = m_scaling_frame;
			size = Mathf.Lerp( start, m_MaxSize, m_Frame/m_scaling_frame );
			scale = new Vector3( size, size, size );
			heart_count.transform.localScale = scale;
			yield return null;
		}
		m_Frame = 0.0f;
		scale = heart_count.transform.localScale;
		size = scale.x;
		start = size;
		while( m_Frame < m_scaling_frame )
		{
			m_Frame += Time.deltaTime;
			if( m_Frame > m_scaling_frame ) m_Frame = m_scaling_frame;
			size = Mathf.Lerp( start, 1.0f, m_Frame/m_scaling_frame );
			scale = new Vector3( size, size, size );
			heart_count.transform.localScale = scale;
			yield return null;
		}


		yield break;
	}
}
