/*
 * Shows the daily login bonus board: a 28-slot grid laid out as four chains of seven icons. Start
 * fetches the user's login bonus state, then the bonus list from today to the end of the 28-day
 * cycle. ReadIcon preloads one thumbnail per distinct present, and SetBonusIcon waits for those
 * loads through CheckReadEnd. SetBonusIcon then stamps past days and fills today and later slots,
 * after which MoveIcon starts the swinging and today's stamp animation. When a grade bonus falls
 * on today, the OK button stays locked until the grade-up popup closes; pressing OK destroys the
 * sparkles and this panel and reloads the scene's header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Scene;
using Core.Base;
using Core.Extension;
using NetworkTemplate;

public class UILoginBonus : UIPartsBase {
	public int TestDay;
	public Sprite Get;
	public Sprite MiniChara1,MiniChara2,MiniChara3,MiniChara4,MiniChara5;
	public Sprite SpecialBonus;
	public Sprite[] LoginTitleSpr;
	/// <summary>
	/// Total login days reported by the server; drives the Day label, the slot positions and the
	/// grade bonus lookups.
	/// </summary>
	private int LoginCount;
	/// <summary>
	/// Slots per cycle: four chains of IconAtChain slots each.
	/// </summary>
	public const int IconCountMAX = 28;
	public const int IconAtChain = 7;
	public GameObject Chain1,Chain2,Chain3,Chain4;
	public GameObject Day;
	public GameObject BtnOk;
	public GradeBonusEffect BonusKiraEffect;
	public ImageFadeAnimation	_fade_anim;
	/// <summary>
	/// Position of today within the current cycle, from 1 to 28; SetBonusIcon decrements it to the
	/// count of earlier slots, which is also today's zero-based slot.
	/// </summary>
	private int AlreadyGetCount;
	/// <summary>
	/// SpriteCount counts finished thumbnail loads and ReadCount counts distinct presents requested
	/// by ReadIcon; SetBonusIcon proceeds once SpriteCount reaches ReadCount.
	/// </summary>
	private int SpriteCount;
	private int ReadCount;
	private const float _get_anim_delay = 1f;		 
	private const float _get_anim_time = 0.5f;		 
	private CUser cUser;
	private CIUserLoginBonus UserLoginBonus;
	private List<CIUserLoginBonus> UserLoginBonusList;
	private MyPageScene MyPage;
	private GameObject TodayGetItemIcon;
	private int RotateEndCount;
	public List<float> ZPos = new List<float>();
	public Image CharacterImg;
	public Image LoginTitle;
	public Text Message;
	private System.Random cRandom = new System.Random ();
	private List<CIMstGradeBonus> m_GradeList;
	private List<GradeBonusEffect>	m_EffectList;
	private LoginGradePopup.GradeStruct m_GradeInfo;
	/// <summary>
	/// True when any grade bonus master row has a day at or after LoginCount; enables the special
	/// icon, sparkle, message and popup paths.
	/// </summary>
	private bool m_StillGradeUp;
	/// <summary>
	/// Gates the OK button; cleared while the grade-up popup is pending and set again by the
	/// popup's close callback.
	/// </summary>
	private bool m_PushFlag = false;
	/// <summary>
	/// Thumbnail cache keyed by the URL from MakeThumbUrl, filled by ReadIcon's preload so later
	/// icon assignments can reuse the sprite.
	/// </summary>
	private Dictionary<string, Sprite> LoginBonusSpriteDic = new Dictionary<string, Sprite> ();

	void Start () {
		m_GradeInfo = new LoginGradePopup.GradeStruct ();
		m_EffectList = new List<GradeBonusEffect> ();
		m_GradeList = DataControllerBase.GetMasterGradeBonus (this);
		Message.text = null;

		NonBasePopUp nbp = new NonBasePopUp ();

		cUser = new CUser ();
		SetCharacterImage ();
		UserLoginBonus = new CIUserLoginBonus ();
		m_PushFlag = true;
		// Ignored while m_PushFlag is false. Otherwise tears down the sparkles and this panel, and
		// unless the login bonus guide starts, loads the header matching the current scene and
		// sets that scene's LoginBonusFlg.
		BtnOk.GetComponent<Button> ().onClick.AddListener (() => {
			if(!m_PushFlag){
				return;
			}
			if(m_EffectList.Count > 0){
				GameObject	tObj = null;
				while(m_EffectList.Count > 0){
					tObj = m_EffectList[0].gameObject;
					m_EffectList.Remove(m_EffectList[0]);
					Destroy(tObj);
				}
			}

			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UILoginBonus);
			if(!MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Loginbonus)){

				if (CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "02_MyPage"){
					CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader , UIPartsManager.GrobalType.Normal);
					CachedMonoSingleton<SceneManager>.instance.getNowScene().GetComponent<MyPageScene>().LoginBonusFlg = true;
				}
				else if (CachedMonoSingleton<SceneManager>.instance.getNowScene().name == "21_EventMyPage"){
					CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader , UIPartsManager.GrobalType.Normal);
					CachedMonoSingleton<SceneManager>.instance.getNowScene().GetComponent<EventMyPageScene>().LoginBonusFlg = true;
				}
			}
		});
		cUser.getUserProfile(this, res => {
			m_GradeInfo.before_grade = res.grade_id;
		});

		cUser.getUserLoginBonus (this, result => {
			// A null result or zero total days shows the error message and leaves the board empty.
			if(result != null && result.total_login_day != 0){
				Utiles.setLoginBonusFlag(0);
				this.UserLoginBonus = result;
				this.LoginCount = UserLoginBonus.total_login_day;
				m_GradeInfo.after_grade = result.after_grade_id;
				m_GradeInfo.before_grade = result.before_grade_id;
				if(m_GradeList.Count <= 0){
					m_StillGradeUp = false;
				}else{
					if(m_GradeList.Exists(x=>x.day >= LoginCount)){
						m_StillGradeUp = true;
					}else{
						m_StillGradeUp = false;
					}
				}

				// Maps the total to a 1..28 cycle position, where a multiple of 28 is the last
				// slot rather than slot zero. For example, 30 days gives 2 and requests 28 - 2 + 1
				// = 27 entries; 28 days gives 28 and requests 1.
				AlreadyGetCount = this.LoginCount % IconCountMAX;
				if (AlreadyGetCount == 0) {
					AlreadyGetCount = IconCountMAX;
				}
				int getcount = (IconCountMAX - AlreadyGetCount) + 1;
				cUser.getLoginBonusALL (this, LoginCount, getcount, 0, result2 => {
					if(result2 != null){
						UserLoginBonusList = result2;
						ReadIcon();
						// Today's and tomorrow's entries are looked up by day only to build the
						// message text.
						CIUserLoginBonus tl = UserLoginBonusList.Find(item => item.day == this.LoginCount);
						string toDayBonus = string.Format("{0}×{1}",tl.name,tl.value);
						CIUserLoginBonus tl2 = UserLoginBonusList.Find(item => item.day == this.LoginCount + 1);
						string TomorrowBonus = string.Format("{0}×{1}",tl2.name,tl2.value);
						string MessageText = string.Empty;
						// When a grade bonus row exists for tomorrow, the second line announces
						// the special item, worded by whether the episode's character_id is at
						// most zero. Otherwise it names tomorrow's regular bonus.
						if(m_StillGradeUp){

							List<CIMstGradeBonus> bonuslist = DataControllerBase.GetMasterGradeBonus(this, "day = " + (LoginCount+1).ToString());
							if(bonuslist.Count > 0){
								MessageText = string.Format("今日のログインボーナスは\n「{0}」だよ。",toDayBonus);
								List<CIMstPresent> present = DataControllerBase.GetMasterPresent(this, "present_id = " + bonuslist[0].present_id);
								if(present.Count > 0){
									List<CIMstReward> reward = DataControllerBase.GetMasterReward(this, "reward_id = " + present[0].reward_id);
									List<CIMstEpisode> episode = DataControllerBase.GetMasterEpisode("id =" + reward[0].id);
									if(episode.Count > 0){
										if(episode[0].character_id <= 0){
											MessageText += "\n明日は「SPアイテム　フルボイスストーリー」がもらえるよ！";
										}else{
											MessageText += "\n明日は「SPアイテム　ボイス付きストーリー」がもらえるよ！どのカレのストーリーになるかは当日のお楽しみ♪";
										}
									}
								}
							}else{
								MessageText = string.Format("今日のログインボーナスは\n「{0}」だよ。",toDayBonus);
								MessageText += string.Format("\n明日は「{0}」がもらえるよ。\n明日も遊びに来てネ！",TomorrowBonus);
							}
						}else{
							MessageText = string.Format("今日のログインボーナスは\n「{0}」だよ。",toDayBonus);
							MessageText += string.Format("\n明日は「{0}」がもらえるよ。\n明日も遊びに来てネ！",TomorrowBonus);
						}
						this.Message.text = MessageText;
						// Icon setup starts only here because SetBonusIcon reads
						// UserLoginBonusList, which is set just above.
						MakeLoginBonus ();
						//プレゼント未開封数取得
						DataCommon.GetPresentCount(true, (int chk)=>{});
					}else{
						this.Message.text = "ログインボーナス情報が正しく取得できませんでした。";
					}
				});
			}else{
				this.Message.text = "ログインボーナス情報が正しく取得できませんでした。";
			}

		}, nbp);
	}

	/// <summary>
	/// Registers each distinct present_id once, raising ReadCount, then requests its thumbnail with
	/// day 0 and no target image so only the cache is filled. SpriteCount rises only in the load
	/// callback, so CheckReadEnd waits for every requested download.
	/// </summary>
	private void ReadIcon(){
		SpriteCount = 0;
		Dictionary<int, int> IdTypeDic = new Dictionary<int, int> ();
		UserLoginBonusList.ForEach (obj => {
			if(!IdTypeDic.ContainsKey(obj.present_id)){
				IdTypeDic[obj.present_id] = (int)obj.type;
				ReadCount++;
			}
		});
		foreach(KeyValuePair<int, int> item in IdTypeDic){
			GetSetSprite(0,item.Key,(int)item.Value,null);
		}
	}
	/// <summary>
	/// 初期化及びアイコンセットの進行
	/// </summary>
	private void MakeLoginBonus() {
		Day.GetComponent<Text>().text = "Day " + this.LoginCount;
		StartCoroutine (this.SetBonusIcon ());
	}

	/// <summary>
	/// アイコンセット
	/// </summary>
	private IEnumerator SetBonusIcon() {
		yield return StartCoroutine (this.CheckReadEnd ());
		// Now the count of earlier days in the cycle; those slots get the Get stamp, one per
		// frame.
		AlreadyGetCount--;
		for(int ii = 0; ii < AlreadyGetCount; ii++) {
				Image Icon = SelectChainAndIcon(ii).transform.Find("GetItem/Get").GetComponent<Image>();
				this.SetAlreadyGet(Icon);
				yield return null;
		}
		// Slot AlreadyGetCount is today; it and every later slot take UserLoginBonusList[tt -
		// AlreadyGetCount], so list index 0 fills today's slot. For example, with 30 days slot 0
		// is stamped and slots 1..27 use entries 0..26.
		TodayGetItemIcon = SelectChainAndIcon (AlreadyGetCount);
		for (int tt = AlreadyGetCount; tt < IconCountMAX; tt++) {
			Image Icon = SelectChainAndIcon(tt).transform.Find("GetItem/Icon").GetComponent<Image>();
			int ListIndex= tt - AlreadyGetCount;
			this.GetSetSprite(UserLoginBonusList[ListIndex].day , UserLoginBonusList[ListIndex].present_id,UserLoginBonusList[ListIndex].type,Icon);
			yield return null;
		}
		//Iconのセットが完了したので、移動を始める
	    //tween を開始させるのは最後のアイコンのセットアップが終わってから
		this.MoveIcon ();
		//ランクタイトル
		cUser.getUserProfile(this, res => {
			if( res != null ){
				// The title sprite array is indexed directly by grade_id.
				LoginTitle.sprite = LoginTitleSpr [res.grade_id];
			}
		});
		// エフェクトは最後でよい
		while (MonoSingleton<ChangeSceneManager>.instance.IsUse) {
			yield return null;
		}
		_fade_anim.gameObject.SetActive(true);
	}

	/// <summary>
	/// Day数によって、Chainとアイコンの番号を計算する
	/// </summary>
	private GameObject SelectChainAndIcon(int Day) {
		// Maps a zero-based slot to its chain of seven and to a child counted from the chain's
		// end: slot 9 is Chain2, child 6 - 2 = 4. Slots of 28 or more return null.
		int DisplayDay = Day % 7;
		int i = 7 - DisplayDay - 1;
		if (Day < 7) {
			return 	this.Chain1.transform.GetChild(i).gameObject;
		}
		if (Day < 14) {
			return 	this.Chain2.transform.GetChild(i).gameObject;
		}
		if (Day < 21) {
			return 	this.Chain3.transform.GetChild(i).gameObject;
		}
		if (Day < IconCountMAX) {
			return 	this.Chain4.transform.GetChild(i).gameObject;
		}
		return null;
	}

	/// <summary>
	/// すでに入手済みか
	/// </summary>
	private void SetAlreadyGet(Image Icon) {
		Icon.sprite = Get;
		Icon.enabled = true;
	}

	/// <summary>
	/// With a grade bonus row for this day, the slot shows SpecialBonus and, except on today's
	/// slot, gets a sparkle that m_EffectList keeps for removal on OK. Otherwise the thumbnail
	/// comes from the cache or is loaded and then cached. This reassigns m_GradeList, which
	/// GetAnimationStart sets again before reading it.
	/// </summary>
	private void GetSetSprite(int day, int Id, int Type,Image Icon) {
		bool check = false;
		if (m_StillGradeUp) {
			m_GradeList = DataControllerBase.GetMasterGradeBonus (
				this,
				"day = " + day.ToString()
			);
			if (m_GradeList.Count > 0){
				check = true;
			}
		}
		if(check){
				if(Icon != null){
					Icon.sprite = this.SpecialBonus;
					Icon.enabled = true;

					if (this.LoginCount != day) {
						GradeBonusEffect t = Instantiate (this.BonusKiraEffect) as GradeBonusEffect;
						t.transform.SetParent (Icon.transform);
						t.transform.localScale = Vector3.one;
						t.transform.localPosition = Vector3.zero;
						m_EffectList.Add (t);
					}
				}
		}else{

			Sprite spr = null;
			string ThumbUrl = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(Id,Type);
			if(LoginBonusSpriteDic.TryGetValue(ThumbUrl, out spr))
			{
				if(Icon != null){
					Icon.sprite = spr;
					Icon.enabled = true;
				}
			}
			else
			{
				CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbUrl,(sprite) => {
					LoginBonusSpriteDic[ThumbUrl] = sprite;
					if(Icon != null){
						Icon.sprite = sprite;
						Icon.enabled = true;
					}
					MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();//初めてスプライトを取得した時はseやモデルを取得する時間がかかるのでここでリセット
					SpriteCount++;
				});
			}
		}
	}

	/// <summary>
	/// 全部クリアしたらはじめて進む
	/// </summary>
	private IEnumerator CheckReadEnd() {
		while (ReadCount > SpriteCount) {
			yield return null;
		}
	}

	/// <summary>
	/// キャラ画像読み込み
	/// </summary>
	private void SetCharacterImage() {
		// Character ids 1 to 5 pick a mini sprite; any other id keeps the current sprite but still
		// enables the image.
		cUser.getMainCharacter (this, result => {
			if (result != null) {
				int Charaid = result.id;
				switch (Charaid) {
					case 1:
					this.CharacterImg.sprite = this.MiniChara1;
					break;
					case 2:
					this.CharacterImg.sprite = this.MiniChara2;
					break;
					case 3:
					this.CharacterImg.sprite = this.MiniChara3;
					break;
					case 4:
					this.CharacterImg.sprite = this.MiniChara4;
					break;
					case 5:
					this.CharacterImg.sprite = this.MiniChara5;
					break;
				}
				this.CharacterImg.enabled = true;

			} else {
				Debug.Log ("Main Character Not Found");
			}
		});
	}

	/// <summary>
	/// アイコンを可変で動かすことで、止まっているように見せる。5秒で初期位置に戻る
	/// </summary>
	private void MoveIcon() {
		// Seven resting z angles, one per slot position in a chain; entries are appended on each
		// call, and only indices 0 to 6 are read.
		ZPos.Add(27.0f);
		ZPos.Add(17.8f);
		ZPos.Add(8);
		
		ZPos.Add(358.82f);
		ZPos.Add(349.7f);
		ZPos.Add(340.27f);
		ZPos.Add(331.35f);

		// Each slot's inner icon is pre-tilted and set swinging, while the slot itself eases to
		// its resting angle over five seconds with an elastic ease.
		for (int i = 0;i < 7;i++) {
			this.SetRotateIcon (this.Chain1 , i);
			this.SetRotateIcon (this.Chain2 , i);
			this.SetRotateIcon (this.Chain3 , i);
			this.SetRotateIcon (this.Chain4 , i);
		}
		this.ChainMove (this.Chain1);
		this.ChainMove (this.Chain2);
		this.ChainMove (this.Chain3);
		this.ChainMove (this.Chain4);
		CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting ();
		this.TodayGetAnimation();
	}
	/// <summary>
	/// Today's stamp starts at four times its scale, and GetAnimationStart shrinks it back to 1
	/// over half a second after a one-second delay.
	/// </summary>
	private void TodayGetAnimation(){
		Transform GetItem = TodayGetItemIcon.transform.Find("GetItem/Get");
		GetItem.localScale *= 4.0f;
        GetAnimationStart();
	}
    //iTweenて、途中でスケールに音付けられないし、scaletoは委任できないから
    //そのtimeの時間だけいじればいいかなーって
	private void GetAnimationStart(){
		Transform GetItem = TodayGetItemIcon.transform.Find("GetItem/Get");
		// iTween calls startaction on this object by name when the shrink begins. If a grade-up is
		// pending and today has a grade bonus row, OK is locked and the popup is scheduled.
		iTween.ScaleTo (GetItem.gameObject, iTween.Hash ("x", 1, "y", 1, "time", _get_anim_time, "delay", _get_anim_delay, "easetype", iTween.EaseType.easeInBack, "onstart", "startaction", "onstarttarget", this.gameObject));
		m_GradeList = DataControllerBase.GetMasterGradeBonus (this, "day = " + this.LoginCount.ToString());
		if (m_StillGradeUp && m_GradeList.Count > 0) {
			m_PushFlag = false;
			StartCoroutine(OpenLoginPopup());
		}
	}

	/// <summary>
	/// After two seconds, pauses the sparkles, resolves the episode through the present, reward and
	/// episode masters, reloads the header and opens the grade-up popup. The popup's close callback
	/// re-enables OK and the sparkles. Relies on m_GradeList holding today's row from
	/// GetAnimationStart.
	/// </summary>
	private IEnumerator OpenLoginPopup(){
		yield return new WaitForSeconds(2f);
		foreach(GradeBonusEffect list in m_EffectList){
			list.SetEffectEmit(false);
		}
		List<CIMstPresent> present = DataControllerBase.GetMasterPresent(this, "present_id = " + m_GradeList[0].present_id);
		if(present.Count > 0){
			List<CIMstReward> reward = DataControllerBase.GetMasterReward(this, "reward_id = " + present[0].reward_id);
			List<CIMstEpisode> episode = DataControllerBase.GetMasterEpisode("id =" + reward[0].id);
			if(reward.Count > 0 && episode.Count > 0){
				m_GradeInfo.episode = episode[0];
			}
		}
		m_GradeInfo.bonus_info = m_GradeList[0];
		UIHeader head = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;
		head.Reload(null);

		CachedMonoSingleton<AppManager>.instance.OpenGradeUpPopup(m_GradeInfo, null, () => {
					m_PushFlag = true;
					foreach(GradeBonusEffect list in m_EffectList){
						list.SetEffectEmit(true);
					}
				});
	}

	/// <summary>
	/// Public because iTween's onstart invokes it by name. Moves today's slot up one level, out of
	/// its chain, and reveals the stamp image.
	/// </summary>
	public void startaction(){
		TodayGetItemIcon.transform.SetParent(TodayGetItemIcon.transform.parent.parent);
		Transform GetItem = TodayGetItemIcon.transform.Find("GetItem/Get");
		GetItem.GetComponent<Image> ().enabled = true;
	}
	/// <summary>
	/// アイコンが無限に回転し続けているように見せる
	/// </summary>
	private void SetRotateIcon(GameObject Chain , int Index) {
		GameObject Posision = Chain.transform.GetChild (Index).gameObject;
		GameObject Icon = Posision.transform.GetChild(0).gameObject;
		Icon.transform.localRotation = Quaternion.identity;
		Icon.transform.Rotate(0 , 0 , -this.ZPos[Index]);
		Icon.transform.Rotate(0 , 0 , -20);
		StartCoroutine (this.RotateIcon(Icon));
	}

	/// <summary>
	/// 初期位置にぴったり戻す
	/// </summary>
	private void ChainMove(GameObject Chain) {
		for (int i = 0;i < 7;i++) {
			GameObject Icon = Chain.transform.GetChild(i).gameObject;
			this.Rotate(Icon , this.ZPos[i]);
		}
	}

	/// <summary>
	/// 初期右置に戻す
	/// </summary>
	private void Rotate(GameObject Icon , float Z) {
		iTween.RotateTo (Icon , iTween.Hash ("z" , Z , "time" , 5 , "easetype" , iTween.EaseType.easeOutElastic));
	}

	/// <summary>
	/// アイコン回し
	/// </summary>
	private IEnumerator RotateIcon(GameObject Icon) {
		// Random delay of Rand × 0.003 s with Rand in 1..998, so under 3 s (for example, 500 gives
		// 1.5 s). This staggers the icons before an endless 40-degree ping-pong swing.
		int Rand = this.cRandom.Next (1 , 999);
		float RandF = Rand * 0.003f;
		yield return new WaitForSeconds (RandF);
		iTween.RotateAdd (Icon , iTween.Hash ("z" , 40 , "time" , 10 , "speed" , 30 , "looptype" , iTween.LoopType.pingPong , "easetype" , iTween.EaseType.easeInOutSine));
	}
}
