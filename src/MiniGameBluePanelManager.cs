/*
 * Result panel for one mini-game entry. SetBluePanel stores the heart count and score, derives
 * per-heart timing and shows the character face. StartAnimation then runs CountUp, which waits,
 * counts score and hearts up together with a periodic tick sound, and finally pulses the heart
 * counter larger and back to normal size.
 */
using System.Collections;
using UnityEngine;
using Core.Base;
using Core.Sound;

/// <summary>
/// ミニゲーム リザルトのパネルマネージャ
/// </summary>
public class MiniGameBluePanelManager : panel_base
{
	public GameObject _score_counter;
	public GameObject _counter;
	public UnityEngine.UI.Text _score;
	public UnityEngine.UI.Image _chara;
	/// <summary>
	/// Total duration of the count-up in seconds.
	/// </summary>
	private float m_AnimFrame;		// カウントアップにかける時間.
	
	public float WAIT_FRAME
	{
		set{m_WaitFrame = value;}
	}
	
	public float COUNT_UP_WAIT
	{
		set{m_CountUpWait = value;}
	}
	
	public void SetBluePanel(int bChara, int bCount,int bScore,float wait,float count_frame)
	{
		_score.text = "Score";
		m_PanelNum = bCount;
		m_Score = bScore;
		UINumberManager manager = _score_counter.GetComponent<UINumberManager>();
		manager.count = 0;
		_chara.sprite = Drasavio.LoadCharaImage.LoadCharaSprite(Drasavio.LoadCharaImage.TYPE.MiniCharaFace,bChara);
		m_WaitFrame = wait;
		m_AnimFrame = count_frame;
		// The timing is split per heart: count_frame 2 with 4 hearts gives 0.5 s per heart and,
		// for score 1000, 250 points each.
		m_CountUpWait = count_frame / (float)bCount;
		m_CountUpScore = (int)((float)m_Score / (float)bCount);
	}
	
	public void StartAnimation()
	{
		// With zero hearts no animation runs.
		if( m_PanelNum > 0 )
		{
			StartCoroutine(CountUp());
		}
	}
	
	protected override UIShortNumberManager GetHeartCount()
	{
		UIShortNumberManager manager = _counter.GetComponent<UIShortNumberManager>();
		return manager;
	}
	
	/// <summary>
	/// カウントアップ
	/// </summary>
	IEnumerator CountUp()
	{
		UIShortNumberManager heartCount = GetHeartCount();
		UINumberManager score_counter = _score_counter.GetComponent<UINumberManager>();
		
		yield return new WaitForSeconds(m_WaitFrame);
		
		// Receives the per-heart time computed in SetBluePanel.
		heartCount.SetLimit(m_CountUpWait);
		
		int count = 0;
		int score = 0;
		float frame = 0f;
		float max = 0f;
		int se_count = 0;
		// Both counters are lerped by the elapsed fraction. At half of the 2 s duration, score
		// 1000 shows 500 and 4 hearts show 2.
		while(m_Frame < m_AnimFrame)
		{
			m_Frame += Time.deltaTime;
			if(m_Frame > m_AnimFrame)
			{
				m_Frame = m_AnimFrame;
			}
			
			frame = m_Frame / m_AnimFrame;
			max = m_Score;
			score = (int)Mathf.Lerp(0f,max,frame);
			score_counter.count = score;
			max = m_PanelNum;
			count = (int)Mathf.Lerp(0f,max,frame);
			heartCount.count = count;
			
			// With COUNT_SE_PLAY at 4, se_count climbs 0 to 5 and the tick plays on every sixth
			// frame.
			if(se_count > MiniGameGlobalValue.COUNT_SE_PLAY)
			{
				se_count = 0;
				MonoSingleton<SoundManager>.instance.sePlay(SEID.tensuu);
			}
			else
			{
				++se_count;
			}
			
			yield return null;
		}
		
		m_Frame = 0f;
		Vector3 scale = heartCount.transform.localScale;
		float size = scale.x;
		float start = size;
		// Pulse size grows with the heart count: 7 hearts give 2, and 14 give 4, which is clamped
		// to 3.
		m_MaxSize = ((float)m_PanelNum / (float)7) * 2f;
		m_MaxSize = Mathf.Clamp(m_MaxSize,m_min_size,3f);
		while(m_Frame < m_scaling_frame)
		{
			m_Frame += Time.deltaTime;
			if(m_Frame > m_scaling_frame)
			{
				m_Frame = m_scaling_frame;
			}
			
			size = Mathf.Lerp( start, m_MaxSize, m_Frame / m_scaling_frame );
			scale = new Vector3( size, size, size );
			heartCount.transform.localScale = scale;
			
			yield return null;
		}
		
		m_Frame = 0;
		scale = heartCount.transform.localScale;
		size = scale.x;
		start = size;
		// Second pass: shrinks from the pulsed size back to scale 1 over the same duration.
		while(m_Frame < m_scaling_frame)
		{
			m_Frame += Time.deltaTime;
			if(m_Frame > m_scaling_frame)
			{
				m_Frame = m_scaling_frame;
			}
			
			size = Mathf.Lerp( start, 1f, m_Frame / m_scaling_frame );
			scale = new Vector3( size, size, size );
			heartCount.transform.localScale = scale;
			
			yield return null;
		}
	}
}
