/*
 * Shows the event stamina as five glass images and a countdown. Every 0.2 seconds SetCounter
 * re-reads the event user's vitality and writes the remaining recovery time. It repaints the
 * glasses only when the count has changed since the last repaint.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Core.Base;

public class EventGameVitalManager : MonoBehaviour {

	private enum Vital {
		ON = 0,
		OFF,
		NUM
	}
	
	public UnityEngine.UI.Text countDown;
	
	Timer counUpdateTimer = new Timer(0.2f);
	

	private float glassTimer;
	
	private TimeSpan span;
	
	public Sprite[] _vital_sprite;		
	public Image[] _vital_element;
	
	private Sprite[] m_VitalSprite;
	
	// スタミナ
	int[] dataGame = new int[2];
	
	// 前回の回復数
	int m_PrevVital = 0;
	
	/**
	 * 初期化.
	 */
	void Start() {
		m_VitalSprite = new Sprite[(int)Vital.NUM];
		for (int i = 0; i < (int)Vital.NUM; ++i) {
			if (_vital_sprite[i]) {
				m_VitalSprite[i] = _vital_sprite[i];
			}
		}

		CEvent eventItem = new CEvent();
		eventItem.GetEventUser(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (res) => {
			if (res != null) {
				// Element 0 is used as the current stamina count and element 1 as the seconds
				// until the next recovery.
				dataGame = DataCommon.getGameCurrentData(res.game_vitality, res.game_vitality_update);
			}
		});

		// 窓ガラスの初期化.
		m_PrevVital = dataGame[0];
		SetGlass(m_PrevVital);

		// カウンターを更新.
		SetCounter();
	}
	
	/**
	 * 更新
	 */
	void Update() {
		counUpdateTimer.Update(Time.deltaTime);
		if(counUpdateTimer.IsEnd())
		{
			SetCounter();
			counUpdateTimer.Reset();
		}
	}                           

	/**
	 * カウンターを更新.
	 */
	void SetCounter()
	{
		// ストレージが初期化されているかどうか
		if(CachedMonoSingleton<DataStorage>.instance.IsInit)
		{
			CEvent eventItem = new CEvent();
			eventItem.GetEventUser(this, CachedMonoSingleton<EventManager>.instance.NowEntryEvent, (res) => {
				if (res != null) {
					dataGame = DataCommon.getGameCurrentData(res.game_vitality, res.game_vitality_update);
				}						
			});

			// 現在時刻を反映
			if (dataGame[0] >= 5) {
				countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			}
			else {
				span = TimeSpan.FromSeconds(dataGame[1]);
				countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
			}

			// スタミナに変化があった場合
			if (m_PrevVital != dataGame[0]) {
				m_PrevVital = dataGame[0];
				SetGlass(dataGame[0]);
			}
		}
	}

	/**
	 * ガラスを設定.
	 */
	public void SetGlass( int staminaCount)
	{
		int i = 0;
		
		// The first staminaCount images get the ON sprite and the rest, up to five, get the OFF
		// sprite, so 3 gives three ON and two OFF. A null sprite slot leaves that image unchanged,
		// and _vital_element needs at least five entries.
		for(; i < staminaCount; i++)
		{
			if (m_VitalSprite[(int)Vital.ON]) {
				_vital_element[i].sprite = m_VitalSprite[(int)Vital.ON];
			}
		}
		
		for(; i < 5; i++)
		{
			if (m_VitalSprite[(int)Vital.OFF]) {
				_vital_element[i].sprite = m_VitalSprite[(int)Vital.OFF];
			}
		}
	}


}
