/*
 * Shows one result panel with a character head, a score counter and a heart counter, and animates
 * them. SetRedPanel fills the sprite and the localized texts, and stores the score, the heart
 * count and the timing. StartAnimation then runs CountUp, but only when the heart count is above
 * zero. CountUp waits, counts both counters up from zero together, then swells the heart counter
 * and shrinks it back to scale 1. COUNT_FRAME has to be set before StartAnimation, because the
 * count-up loop runs for that many seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
public class EventGameRedPanelManager : EventPanelBase {

	public Image _card_head;
	public GameObject _heart_counter;
	public GameObject _score_counter;
	public Text _percent_2;
	public Text[] _text;

	private float m_CountFrame;
	private float m_ExeWait;
	private int m_NowPoint;
	private int m_AddPoint;
	private int m_Rank;
	private int m_MaxRank;

	private enum TEXT {
		PERCENT_TITLE2,
		SCORE,
		NUM
	}

	public float WAIT_FRAME {
		set{
			this.m_WaitFrame = value;
		}
	}

	public float COUNT_FRAME {
		set{
			this.m_CountFrame = value;
		}
	}

	public void SetRedPanel(Sprite rChara, int rCount, int rScore,int total_count,float wait, float avatar,List<EventTextResource.EventSceneText> list){
		UINumberManager score_counter = this._score_counter.GetComponent<UINumberManager>();
		// The score display is reset to zero so that a reused panel does not show its last total
		// before the count-up starts.
		score_counter.count = 0;

		this.m_Score = rScore;
		this.m_PanelNum = rCount;
		this._card_head.sprite = rChara;
		this._card_head.SetNativeSize();

		// The avatar value is formatted into localized entry 9, the same template the result
		// screen uses for its bonus lines.
		_percent_2.text = string.Format(list[9].text,avatar);
		this._text[0].text = list[62].text;
		this._text[1].text = list[61].text;

		this.WAIT_FRAME = wait;
		// total_count is a divisor in both lines. For example, a wait of 1.5 with total_count 3
		// gives 0.5 seconds, and a score of 1000 gives 333 once truncated to an int.
		this.m_CountUpWait = this.m_WaitFrame / (float)total_count;
		this.m_CountUpScore = (int)((float)m_Score / (float)total_count);
	}

	public void StartAnimation(){
		if (this.m_PanelNum > 0) {
			StartCoroutine(this.CountUp());
		}
	}

	protected override UIShortNumberManager GetHeartCount(){
		UIShortNumberManager heart = this._heart_counter.GetComponent<UIShortNumberManager> ();
		return heart;
	}

	private IEnumerator CountUp(){
		UIShortNumberManager heartCount = this._heart_counter.GetComponent<UIShortNumberManager>();
		UINumberManager score_counter = this._score_counter.GetComponent<UINumberManager>();
		heartCount.SetLimit(this.m_CountUpWait);
		yield return new WaitForSeconds(this.m_WaitFrame);
		int count = 0;
		int score = 0;
		float frame = 0;
		float max = 0;
		int se_count = 0;
		// Both counters share one progress fraction, so they always reach their totals on the same
		// frame. The last step clamps m_Frame, so the final values are exact. If COUNT_FRAME is
		// zero, the loop never runs and the counters stay at 0.
		while (this.m_Frame < this.m_CountFrame) {
			this.m_Frame += Time.deltaTime;
			if(this.m_Frame > this.m_CountFrame){
				this.m_Frame = this.m_CountFrame;
			}
			frame = this.m_Frame/this.m_CountFrame;
			max = this.m_Score;
			score = (int)Mathf.Lerp(0,max,frame);
			score_counter.count = score;

			max = this.m_PanelNum;
			count = (int)Mathf.Lerp(0,max,frame);
			heartCount.count = count;

			// se_count climbs from 0 and triggers once it exceeds COUNT_SE_PLAY, so the tick sound
			// plays every COUNT_SE_PLAY + 2 frames.
			if(se_count > EventGameGlobalValue.COUNT_SE_PLAY){
				se_count = 0;
				Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.tensuu);
			}else{
				se_count++;
			}
			yield return null;
		}

		// m_Frame is reset because both scaling phases reuse it as their timer.
		this.m_Frame = 0;

		Vector3 scale = heartCount.transform.localScale;
		float size = scale.x;
		float start = size;
		// The target scale grows with the heart count. For example, 7 hearts give 2.0, 14 would
		// give 4.0 but the clamp cuts it to 3.0, and small counts are raised to m_min_size.
		m_MaxSize = m_PanelNum/7.0f*2.0f;
		m_MaxSize = Mathf.Clamp(m_MaxSize,m_min_size,3.0f);

		while (this.m_Frame < this.m_scaling_frame) {
			this.m_Frame += Time.deltaTime;
			if(this.m_Frame > this.m_scaling_frame){
				this.m_Frame = this.m_scaling_frame;
			}
			
			size = Mathf.Lerp(start,this.m_MaxSize,this.m_Frame/this.m_scaling_frame);
			scale = new Vector3(size, size, size);
			heartCount.transform.localScale = scale;
			
			yield return null;
		}

		this.m_Frame = 0;

		// The shrink starts from the scale the grow phase actually reached and eases back to 1.
		scale = heartCount.transform.localScale;
		size = scale.x;
		start = size;
		while (this.m_Frame < this.m_scaling_frame) {
			this.m_Frame += Time.deltaTime;
			if(this.m_Frame > this.m_scaling_frame){
				this.m_Frame = this.m_scaling_frame;
			}
			
			size = Mathf.Lerp(start,1,this.m_Frame/this.m_scaling_frame);
			scale = new Vector3(size, size, size);
			heartCount.transform.localScale = scale;
			
			yield return null;
		}
	}
}
