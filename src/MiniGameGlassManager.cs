/*
 * Shows the mini-game stamina as a row of glass sprites and a countdown to the next recovery.
 * Start reads the current vitality and the remaining seconds once and draws the glasses. After
 * that, Update refreshes the countdown whenever a 0.2 timer ends. Each refresh reads values from
 * the current profile, then replaces it with a new ModUserProfile so the next refresh reads fresh
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// MiniGameの体力を表示しておくマネージャ
/// </summary>
public class MiniGameGlassManager : MonoBehaviour
{
	/// <summary>
	/// ON and OFF are used as indexes into galssSprite, so that array needs the lit sprite at 0 and
	/// the empty sprite at 1.
	/// </summary>
	enum Vital
	{
		ON,
		OFF,
		NUM
	}
	
	public Text countDown;
	public Image[] glassOffElements;
	public Sprite[] galssSprite;
	
	private float glassTimer;
	
	private Timer counUpdateTimer    = new Timer(0.2f);
		
	private System.TimeSpan span;
	
	private int[] dataGame = new int[2];
	
	private ModUserProfile modProfile;

	private int m_PrevVital;

	/// <summary>
	/// プロフィールをセット
	/// </summary>
	public void ResetVitalParameter()
	{
		modProfile = new ModUserProfile();	
	}
		
	/// <summary>
	/// ゲーム開始
	/// </summary>
	void Start()
	{
		ResetVitalParameter();
		// Index 0 of the result is used as the current vitality and index 1 as the seconds until
		// the next recovery; ResetVitalParameter must run first so that modProfile is set.
		dataGame  = DataCommon.getGameCurrentData(modProfile.GameVitality, modProfile.GameVitalityUpdate);
		m_PrevVital = dataGame[0];
		SetGlass(m_PrevVital);
		SetCounter();
	}
	
	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		counUpdateTimer.Update(Time.deltaTime);
		if (counUpdateTimer.IsEnd()) {
			SetCounter();
			counUpdateTimer.Reset();
		}
	}
	
	/// <summary>
	/// カウンタースプライトをセットする
	/// </summary>
	private void SetCounter()
	{
		var storageInstance = Core.Base.CachedMonoSingleton<DataStorage>.instance;

		if(storageInstance.IsInit)
		{
			//体力みるのここ
			dataGame = DataCommon.getGameCurrentData(modProfile.GameVitality, modProfile.GameVitalityUpdate);

			// The profile is replaced only after it has been read, so the next tick uses a new
			// ModUserProfile.
			modProfile = new ModUserProfile();
			// カウンター処理	
			if(dataGame[0] >= 5)
			{
				countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", 0, 0, 0);
			} 
			else 
			{
				// Below 5 vitality the seconds are shown as hours, minutes and seconds: 3725 gives
				// 01:02:05. At 5 or more the countdown shows 00:00:00.
				span = System.TimeSpan.FromSeconds(dataGame[1]);
                countDown.text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
			}

			// Compares against the vitality last drawn, and redraws the glasses when the
			// current value differs from it.
			if (m_PrevVital != dataGame[0])
			{
				m_PrevVital = dataGame[0];
				SetGlass(dataGame[0]);
			}
		}
	}
	
	/// <summary>
	/// 体力をスプライトに反映　
	/// </summary>
	/// <param name="staminaCount">Stamina count.</param>
	public void SetGlass(int staminaCount) {
		// The first staminaCount slots get the lit sprite and the rest, up to index 4, the empty
		// one, so glassOffElements needs at least 5 entries. For a count of 3, slots 0 to 2 are
		// lit and 3 to 4 are empty. A missing sprite leaves that slot's current image unchanged.
		int i = 0;
		// ON 
		for (; i < staminaCount; ++i) {
			if ( galssSprite [(int)Vital.ON] )
			{
				glassOffElements[i].sprite = galssSprite[(int)Vital.ON];
			}
		}
		// OFF
		for (; i < 5; ++i) {
			if ( galssSprite [(int)Vital.OFF] )
			{
				glassOffElements[i].sprite = galssSprite[(int)Vital.OFF];
			}
		}
	}
}
