/*
 * Plays an album voice clip and drains the Timer image while it plays. A press while stopped
 * checks CheckAlbumChange, loads the clip by status id and starts the jingle. Update then steps at
 * a fixed interval, reapplying the slider volume and lowering the fill, and stops once the fill
 * reaches zero. Stopping, by timer or by press, resets the state and calls ActionOk.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

using UnityEngine.EventSystems;

public class album_btn_play : MonoBehaviour,IPointerDownHandler, IPointerUpHandler
{
	public Sprite StartSprite;		///スタートボタン用スプライト
	public Sprite StopSprite;		///ストップボタン用スプライト
	private CIUserAlbum Status;		///アルバムステータス取得
	private Slider Slider;			///スライダー管理
	private AlbumMainManager AlbumMainManager;  ///アルバムメイン管理

	private float downcount;	//スライダー経過削減
	private float count;	// Countフラグ

	private Stopwatch stopwatch;
	private double Interval; // インターバル
	private double StopTime; // ストップタイム

	private Image Timer;

	private Image Button;
	private enum list  
	{  
		play,
		stop,  
	} 
	private list status; 

	private float Volume;

	// Use this for initialization
	private void Start ()
	{
		AlbumMainManager = GameObject.Find("MainBase").transform.GetComponent<AlbumMainManager>();
		Timer = transform.FindChild ("Timer").GetComponent<Image> ();

		Button = transform.GetComponent<Image>();
		status = list.stop;
		count = 1;
		stopwatch = new Stopwatch ();
	}

	/// <summary>
	/// Each step removes 0.005 of the fill, so a full timer empties in about 200 steps, the same
	/// divisor Play uses.
	/// </summary>
	private const float down = 0.005f;	// 切り捨て値

	/// <summary>
	/// Update
	/// </summary>
	private void Update ()
	{
		if (status == list.stop) 
		{
			return;	
		}

		// A step fires each time elapsed ticks pass the next multiple of Interval; count holds
		// which multiple comes next.
		if (stopwatch.ElapsedTicks + StopTime > count * Interval) 
		{
			// Rereading the slider on each step lets volume changes take effect mid-clip.
			Volume = Slider.value;
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleSetMasterVolume(Volume * 1f);
			count++;
			Timer.fillAmount -= down; // タイマー減らす
			if (Timer.fillAmount <= 0)
			{ // タイマー０でストップ処理
				Stop();
			}
		}
	}

	/// <summary>
	/// 押下時の処理
	/// </summary>
	public void OnClick()
	{
		if (this.status == list.stop) 
		{
			if (! AlbumMainManager.CheckAlbumChange())
			{
				return;
			}
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleStop();
			Button.sprite = StopSprite;
			Play();
		} 
		else 
		{
			Stop ();
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleStop();
		}
	}

	/// <summary>
	/// Stop
	/// </summary>
	private void Stop ()
	{
		// Resets the stopwatch, fill and button sprite, then calls ActionOk to pair with the
		// CheckAlbumChange passed when play began.
		stopwatch.Stop ();
		status = list.stop;
		count = 0;
		Timer.fillAmount = 1;
		Button.sprite = StartSprite;
		StopTime = 0;
		stopwatch.Reset ();
		AlbumMainManager.ActionOk();
	}

	/// <summary>
	/// Play
	/// </summary>
	private void Play ()
	{
		if (this.Slider == null) {
			this.Slider = GameObject.Find ("Slider").transform.GetComponent<Slider> ();
		}

		Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo( Status.id.ToString(),
			(Core.Sound.SeInfo info) =>
			{
				Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jinglePlay (info, 1.0f, 0.05f);

				float nowtime = Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleGetCurrentTime();
				float playtime = Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jingleGetPlayTime();

				// Interval splits the jingleGetCurrentTime value into 200 steps and scales it by
				// 10,000,000 to compare with stopwatch ticks; for example, 2.0 gives 0.01 and then
				// 100,000.
				downcount = 200;												//再生時間を200で割る
				Interval = nowtime / downcount;	// 再生時間間隔取得
				Interval *= 10000000;	// ティックに変換
				
				// status becomes play only in this load callback, so Update stays idle until the
				// clip has loaded and started.
				status = list.play;												//ボイスプレイ時
				stopwatch.Start ();												//繰り返し処理ストップウォッチ始め
			});
	}

	/// <summary>
	/// Sets the status.
	/// </summary>
	/// <param name="Status">Status.</param>
	public void SetStatus(CIUserAlbum Status)
	{
		this.Status = Status;
	}

	/// <summary>
	/// Raises the pointer down event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
	}

	/// <summary>
	/// Raises the pointer up event.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
