/*
 * Drives the mini-game event banner carousel. Awake keeps only master events of type 3 whose date
 * range passes CheckDate; it destroys the object when none remain and disables scrolling when one
 * remains. Update auto-advances the DialRect on a 3.0 timer, and a manual horizontal change
 * restarts the timer. GetEvent maps any item index onto the event list and sets how many items
 * InfiniteScroll creates. PushAction opens the gacha screen for the pressed event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// 現在のイベントBanner
/// </summary>
public class MiniGameBannerObject : MonoBehaviour
{
	
	#region member valuables

	/// <summary>
	/// Period between automatic advances; it is reset both by the advance itself and by horizontal
	/// changes.
	/// </summary>
	Timer ChangeTimer = new Timer(3.0f);
	DialRect mRect = null;
	InfiniteScroll mInfinite = null;

	public MiniGameBanner _icon;
	private  DialRect dialRect
	{
		get
		{
			if (mRect == null) {
				mRect = GetComponent<DialRect> ();
			}
			return mRect;
		}
	}
	private InfiniteScroll infiniteScr
	{
		get
		{
			if(mInfinite == null) {
				mInfinite = dialRect.content.GetComponent<InfiniteScroll> ();
			}
			return mInfinite;
		}
	}
	
	// 実際のイベント情報
	List<CIMstEvent> allEvents = new List<CIMstEvent>();

#endregion

	/// <summary>
	/// アイコンの読み込みが終わったか
	/// </summary>
	public bool GetLoadIcon()
	{
		return _icon.GetLoadNum();
	}

#region MonoBehaviour functions

	/// <summary>
	/// ミニゲームでは、ミニゲームのイベントしか表示をしない
	/// </summary>
	void Awake()
	{
		int arg_type = 3;
		var buf = DataControllerBase.GetMasterEvent(this, "type = " + arg_type);

		// Removes every event whose from and to dates fail CheckDate, leaving only events in
		// range.
		buf.RemoveAll(
			// 期間外のイベントを除外
			(a) => 
		   	{
				return !Drasavio.Mathematics.CheckDate(a.date_from,a.date_to);
			   	
			}
		
		);

		allEvents = buf;

		// Destroy is deferred to the end of the frame, so the rest of Awake still runs; with zero
		// events the single-event check below does not match.
		if(allEvents.Count <= 0)
		{
			Destroy(gameObject);
		}

		// 一つしかないのならばスクロールを機能させない
		if(allEvents.Count == 1)
			dialRect.enabled = false;
	}

	
	/// <summary>
	/// スタート関数
	/// </summary>
	void Start()
	{
		dialRect.HOEIZONTAL_SIZE = 378;
		dialRect.VERTICAL_SIZE = 240;

		// スクロールの時間をリセット
		dialRect.OnHorizontalChange += () =>
		{
			// Restarting the timer here means the carousel waits a full period after a swipe
			// before it advances on its own.
			ChangeTimer.Reset();
		};

	}
	
	/// <summary>
	/// アップデート関数
	/// </summary>
	void Update()
	{
		//一つしかないならスクロールさせない
		if ( allEvents.Count == 1 )
			return;

		ChangeTimer.Update(Time.deltaTime);
		if (ChangeTimer.IsEnd()) {
			ChangeTimer.Reset();
			// Advances the carousel by one through AddHorizontalId, the same path that raises
			// OnHorizontalChange.
			dialRect.AddHorizontalId(0);
		}
	}

	/// <summary>
	/// 実際のイベント情報を返す
	/// </summary>
	/// <param name="countId">Count identifier.</param>
	public CIMstEvent GetEvent(int countId)
	{
		if ( allEvents.Count == 0 )
		{
			return null;
		}
		
		// 5個以上の場合はそのままで大丈夫
		// 以下の場合だとスクロールが正しく動かないため合体させている
		infiniteScr.setInstantateItemCount(MinObjectCount());
		
		// Abs plus modulo lets negative or large indexes repeat the event list; with 3 events,
		// index -7 gives 7 % 3 = 1.
		var id = Mathf.Abs(countId) % allEvents.Count;

		return allEvents[id];
	}

	/// <summary>
	/// アイコンを押して呼ばれる
	/// </summary>
	/// <param name="countId">Count identifier.</param>
	public void PushAction(int countId)
	{
		// マルチタッチなら除外
		if ( Input.touchCount > 1 ) 
		{
			return;
		}
		
		// Presses during a scene change are ignored, so no second transition starts.
		if ( Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange ) return;

		var c_event = GetEvent(countId);
		if ( c_event == null) return;

		var t_type = Core.Extension.EnumExtension.IndexToEnum<event_type>(c_event.type);
		// The event's type is converted to event_type, and events mapped to
		// MYPAGE_BANNER_JUMP_NONE get no sound and no navigation.
		if ( t_type == event_type.MYPAGE_BANNER_JUMP_NONE) return;

		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		// The event's option string has to hold an integer gacha id, because Convert.ToInt32
		// throws on text that is not numeric.
		Gacha.GachaGlobalValue.GACHA_ID = System.Convert.ToInt32(c_event.option);
		Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_gacha();
	}

	/// <summary>
	/// イベントの数によってスクロールが正しく動かないのを合体させて数を増やしてる
	/// </summary>
	/// <returns>The object count.</returns>
	private int MinObjectCount()
	{
		var count = allEvents.Count;
		if(count == 1) return count;

		// 5個未満のときのみ合体させる
		if ( allEvents.Count < 5) {
			
			// Adds whole copies of the list until there are at least 5 items: 2 events give 2, 4,
			// 6 items, 3 events give 6 and 4 events give 8. A single event stays at 1, and 5 or
			// more are left as they are.
			while ( count < 5) {	
				count += allEvents.Count;
			}
		}
		return count;
	}
#endregion
}
