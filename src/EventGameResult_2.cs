/*
 * Runs the event mini-game result screen. SetPopUp_2 stores the score, bonus values, localized
 * strings and character, and locks the buttons through m_TouchFlag. StartAnimation picks a rating,
 * a comment and a voice clip, then starts ResultAnimation. ResultAnimation counts up the score,
 * reveals five result lines one after another, and then either unlocks touch or runs
 * ButtonAnimation, which unlocks it at the end. A touch during the animation sets m_SkipFlag in
 * Update, and this makes every loop jump to its end. Retry checks the game's vitality first: it
 * may offer to use or buy recovery items, and it requests the game start from the server before
 * changing scene.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;
using UnityEngine.UI;
public class EventGameResult_2 : MonoBehaviour {
	/// <summary>
	/// This is the number of characters that fit on the first comment line; SetCharaComment moves
	/// the rest to the second Text.
	/// </summary>
	private const int m_max_font_num = 9;

	/// <summary>
	/// These are the thresholds for CheckTotalScore. m_noraml_score is a ratio applied to the
	/// weekly high score, not a score itself.
	/// </summary>
	private const int m_bad_score = 5000;
	private const float m_noraml_score = 0.7f;
	private const int m_high_score  = 30000;

	/// <summary>
	/// All durations are in seconds. The button's shrink phase runs for half of _scale_frame.
	/// </summary>
	private const float _total_score_frame = 0.7f;
	private const float _text_frame = 0.35f;
	private const float _max_button_scale = 1.3f;
	private const float _scale_frame = 0.25f;

	public CommonPopUp _pop_up;
	public Button _story_button;
	public Button _retry_button;
	public Text[] _chara_text;
	public Text[] _result_text;
	public Text[] _result_title_text;
	public Sprite[] _event_chara_spr;
	private CEvent cEvent;
	public EventGameVitalManager vital_manager;
	public GameObject _result_animation;
	public GameObject ItemBuyBasePrefab;
	public Image _mini_chara;

	/// <summary>
	/// The order of these values indexes _result_text, m_Value and m_CommonText alike, and NUM (5)
	/// sizes those arrays and the reveal loop.
	/// </summary>
	private enum PARAM {
		INTERIA,
		AVATAR,
		THIS_WEEK_HIGH_SCORE,
		RANKING,
		STAR,
		NUM
	}

	private enum PARAM_TITLE{
		RESTORE_MESSAGE,
		TOTAL_SCORE,
		INTERIA_TITLE,
		AVATER_TITLE,
		WEEK_SCORE,
		RANK,
		CLOSE_BTN,
		RETRY_BTN,
		STAR,
		NUM
	}
	
	/// <summary>
	/// The order of these values is the row index into m_character_voice_start_id and selects the
	/// comment pair in SetCharaComment.
	/// </summary>
	private enum SCORE{
		BAD,
		NORMAL,
		GOOD,
		NUM
	}

	/// <summary>
	/// Passing true hides the story button at scale zero, so ButtonAnimation grows it in. Passing
	/// false shows it at normal size, and ResultAnimation then unlocks touch without animating it.
	/// </summary>
	public void SetButtonAnimation(bool flag){
		this._button_animation = flag;
		if(flag){
			this._story_button.transform.localScale = Vector3.zero;
		}else{
			this._story_button.transform.localScale = Vector3.one;
		}
	}

	public void SetButtonActive(bool flag){
		this._story_button.gameObject.SetActive(flag);
		if(!flag){
			// When the story button is hidden, the retry button moves to x = 0 and keeps its y and
			// z.
			this._retry_button.transform.localPosition = new Vector3(0,this._retry_button.transform.localPosition.y,this._retry_button.transform.localPosition.z);
		}
	}

	public void OnTapButtonClose(){
		// m_TouchFlag blocks repeat taps until an animation or request finishes, and multi-finger
		// touches are ignored.
		if(m_TouchFlag){return;}
		if(Input.touchCount > 1){return;}
		m_TouchFlag = true;
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGameTop();
	}

	public void OnTapButtonRetry(){
		if(m_TouchFlag){return;}
		if(Input.touchCount > 1){return;}
		m_TouchFlag = true;
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);

		CEvent cevent = new CEvent();
		// This request refreshes dataGame only when its response arrives.
		cevent.GetEventUser(this,CachedMonoSingleton<EventManager>.instance.NowEntryEvent,(CIUserEvent res)=>{
			if(res != null)
				dataGame = DataCommon.getGameCurrentData(res.game_vitality,res.game_vitality_update);
		});
		
		// A false result means a vitality popup has taken over, and the game is started later from
		// that popup's callbacks.
		if(!this.OpenPopUpWindow()){
			return;
		}

		StartGameCheck();
	}

	public void OnTapButtonStory(){
		if(m_TouchFlag){return;}
		if(Input.touchCount > 1){return;}
		m_TouchFlag = true;

		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
		
		// The callback takes the player to the event my page once the scenario finishes.
		Core.Base.MonoSingleton<EpisodeManager>.instance.StartEventScenario(
			false,
			new UICommonButton.ButtonAction(()=>{
				CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventMyPage();
				return true;
			}),
			true);
	}

	/// <summary>
	/// Holds the game's current data from DataCommon.getGameCurrentData; OpenPopUpWindow reads the
	/// VITAL slot. The array starts zero-filled, so vitality reads 0 until a response has been
	/// stored.
	/// </summary>
	private int[] dataGame = new int[2];

	public void SetPopUp_2(int pScore,int pItemBonus,int pAvatarBonus,int total_score,int event_rank,int mainCharaId,int money,List<EventTextResource.EventSceneText> list){
		this.m_TextList = list;
		this.m_CharacterID = mainCharaId;
		// mainCharaId is 1-based, so character 1 uses sprite 0.
		this._mini_chara.sprite = this._event_chara_spr[mainCharaId - 1];

		this.m_MaxScore = pScore;
		// Touch stays locked from here until ResultAnimation or ButtonAnimation clears it.
		this.m_TouchFlag = true;
		int val = (int)PARAM.NUM;
		this.m_TotalHighScore = total_score;

		for(int i = 0 ; i < val ; i++){
			this._result_text[i].gameObject.SetActive(false);
		}

		this.m_Value = new int[val];

		this.m_Value[(int)PARAM.INTERIA] = pItemBonus;
		this.m_Value[(int)PARAM.AVATAR] = pAvatarBonus;
		this.m_Value[(int)PARAM.THIS_WEEK_HIGH_SCORE] = m_TotalHighScore;
		this.m_Value[(int)PARAM.RANKING] = event_rank;
		this.m_Value[(int)PARAM.STAR] = money;

		this.m_CommonText = new string[val];
		// The two bonus lines share format 9, and the star line reuses the week-score format 10.
		this.m_CommonText[(int)PARAM.INTERIA] = this.m_TextList[9].text;
		this.m_CommonText[(int)PARAM.AVATAR] = this.m_TextList[9].text;
		this.m_CommonText[(int)PARAM.THIS_WEEK_HIGH_SCORE] = this.m_TextList[10].text;
		this.m_CommonText[(int)PARAM.RANKING] = this.m_TextList[11].text;
		this.m_CommonText[(int)PARAM.STAR] = this.m_TextList[10].text;

		// Entries 12 to 20 fill the nine title slots in order.
		this._result_title_text[0].text = this.m_TextList[12].text;
		this._result_title_text[1].text = this.m_TextList[13].text;
		this._result_title_text[2].text = this.m_TextList[14].text;
		this._result_title_text[3].text = this.m_TextList[15].text;
		this._result_title_text[4].text = this.m_TextList[16].text;
		this._result_title_text[5].text = this.m_TextList[17].text;
		this._result_title_text[6].text = this.m_TextList[18].text;
		this._result_title_text[7].text = this.m_TextList[19].text;
		this._result_title_text[8].text = this.m_TextList[20].text;
	}

	private void Awake(){
		cEvent = new CEvent();
		this.m_SkipFlag = false;
		this.m_AnimationFlag = false;
		this._button_animation = false;
	}

	private int m_TotalHighScore;
	private int[] m_Value;
	private string[] m_CommonText;
	private int m_MaxScore;
	private bool m_TouchFlag;
	private bool m_AnimationFlag;
	private bool m_SkipFlag;
	private bool _button_animation;

	public void StartAnimation(){
		this.m_AnimationFlag = true;
		// UnityEngine.Random.Range with int arguments excludes the upper bound, so rand is 0 or 1.
		// One pair of rating and rand chooses both the voice ID and the comment.
		int id = (int)CheckTotalScore();
		int rand = UnityEngine.Random.Range(0,2);
		// For example, character 3 with GOOD and rand 1 formats the ID to "735119".
		string get_id = string.Format(m_character_voice_start_id[id,rand],this.m_CharacterID);
		SetCharaComment((SCORE)id,rand);
		// ResultAnimation starts inside the load callback whether or not a clip was found, so the
		// animation waits for loading to finish.
		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(get_id,(SeInfo info)=>{
			if(info != null){
				this.m_VoiceInfo = info;
				StartCoroutine(ResultAnimation());
			}else{
				StartCoroutine(ResultAnimation());
			}
		});
	}

	protected List<EventTextResource.EventSceneText> m_TextList;

	private SeInfo m_VoiceInfo;

	private int m_CharacterID;

	private readonly string[,] m_character_voice_start_id = new string[,]{
		{"7{0}5116","7{0}5118"},
		{"7{0}5114","7{0}5117"},
		{"7{0}5115","7{0}5119"}
	};

	/// <summary>
	/// BAD is tested first. For example, with a weekly high of 20000 the cut is 14000: 4000 is BAD
	/// (below 5000), 12000 is BAD (below 14000), 18000 is NORMAL, and 25000 is GOOD. With a weekly
	/// high of 50000, 32000 is still BAD, because it is below 35000.
	/// </summary>
	private SCORE CheckTotalScore(){
		float check_score = m_TotalHighScore*m_noraml_score;
		if(m_MaxScore < m_bad_score || m_MaxScore < check_score){
			return SCORE.BAD;
		}else if(m_MaxScore < m_high_score){
			if(m_MaxScore < m_TotalHighScore){
				return SCORE.NORMAL;
			}else{
				return SCORE.GOOD;
			}
		}else{
			return SCORE.GOOD;
		}
	}

	/// <summary>
	/// Characters 1 to 5 each use six consecutive entries starting at 21, at 21 + (id − 1) × 6 +
	/// rating × 2 + rand. For example, character 2, NORMAL, rand 1 gives entry 30. Any other ID
	/// leaves the comment empty.
	/// </summary>
	private void SetCharaComment(SCORE id,int rand){
		string refer = string.Empty;
		switch(this.m_CharacterID){
		case 1:
			switch(id){
			case SCORE.BAD:
				if(rand <= 0){
					refer = this.m_TextList[21].text;
				}else{
					refer = this.m_TextList[22].text;
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					refer = this.m_TextList[23].text;
				}else{
					refer = this.m_TextList[24].text;
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					refer = this.m_TextList[25].text;
				}else{
					refer = this.m_TextList[26].text;
				}
				break;
			}
			break;
			
		case 2:
			switch(id){
			case SCORE.BAD:
				if(rand <= 0){
					refer = this.m_TextList[27].text;
				}else{
					refer = this.m_TextList[28].text;
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					refer = this.m_TextList[29].text;
				}else{
					refer = this.m_TextList[30].text;
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					refer = this.m_TextList[31].text;
				}else{
					refer = this.m_TextList[32].text;
				}
				break;
			}
			break;
			
		case 3:
			switch(id){
			case SCORE.BAD:
				if(rand <= 0){
					refer = this.m_TextList[33].text;
				}else{
					refer = this.m_TextList[34].text;
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					refer = this.m_TextList[35].text;
				}else{
					refer = this.m_TextList[36].text;
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					refer = this.m_TextList[37].text;
				}else{
					refer = this.m_TextList[38].text;
				}
				break;
			}
			break;
			
		case 4:
			switch(id){
			case SCORE.BAD:
				if(rand <= 0){
					refer = this.m_TextList[39].text;
				}else{
					refer = this.m_TextList[40].text;
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					refer = this.m_TextList[41].text;
				}else{
					refer = this.m_TextList[42].text;
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					refer = this.m_TextList[43].text;
				}else{
					refer = this.m_TextList[44].text;
				}
				break;
			}
			break;
		case 5:
			switch(id){
			case SCORE.BAD:
				if(rand <= 0){
					refer = this.m_TextList[45].text;
				}else{
					refer = this.m_TextList[46].text;
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					refer = this.m_TextList[47].text;
				}else{
					refer = this.m_TextList[48].text;
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					refer = this.m_TextList[49].text;
				}else{
					refer = this.m_TextList[50].text;
				}
				break;
			}
			break;
		}

		if(refer.Length <= m_max_font_num){
			this._chara_text[0].text = refer;
			this._chara_text[1].gameObject.SetActive(false);
		}else{
			int length = refer.Length-m_max_font_num;
			this._chara_text[0].text = refer.Substring(0,m_max_font_num);
			this._chara_text[1].text = refer.Substring(m_max_font_num,length);
		}
	}

	public GameObject _total_score_counter;

	private IEnumerator ResultAnimation(){
		UINumberManager totalScore = this._total_score_counter.GetComponent<UINumberManager>();

		float frame = 0;
		float value = 0;
		int se_count = 0;
		// A zero score skips the count-up entirely.
		if(m_MaxScore > 0){
			while(frame < _total_score_frame){
				frame += Time.deltaTime;
				if(frame > _total_score_frame){
					frame = _total_score_frame;
				}

				// Skipping forces the fraction to 1, so the final total appears in a single frame.
				if(m_SkipFlag){
					frame = _total_score_frame;
				}

				value = m_MaxScore;
				totalScore.count = (int)Mathf.Lerp(0,value,frame/_total_score_frame);


				if(se_count > EventGameGlobalValue.COUNT_SE_PLAY){
					se_count = 0;
					// While skipping, the tick sound stays silent but its counter keeps cycling.
					if(!m_SkipFlag){
						Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.tensuu);
					}
				}else{
					se_count++;
				}
				yield return null;
			}
		}

		this.PlayVoice();
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.tensuu);
		int id_num = 0;
		frame = 0;
		// Each line is made active and formatted with its value. Without skipping, lines appear
		// 0.35 seconds apart; when skipping, all remaining lines appear in the same frame.
		while(id_num < (int)PARAM.NUM){
			if(!m_SkipFlag){
				Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.tumse);
			}
			this._result_text[id_num].gameObject.SetActive(true);
			this._result_text[id_num].text = string.Format(this.m_CommonText[id_num],this.m_Value[id_num]);
			id_num++;
			if(!m_SkipFlag){
				yield return new WaitForSeconds(_text_frame);
			}
		}

		yield return null;
		// With the button animation off, skip and touch are released here; otherwise
		// ButtonAnimation releases them when it finishes.
		if(this._button_animation){
			StartCoroutine(ButtonAnimation());
		}else{
			this.m_SkipFlag = false;
			this.m_TouchFlag = false;
		}
	}

	private void PlayVoice(){
		// A voice plays only if StartAnimation's load returned a clip.
		if(this.m_VoiceInfo != null){
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.jinglePlay(this.m_VoiceInfo,1.0f,0.05f);
		}
	}
	
	/// <summary>
	/// Grows the story button from its current scale to 1.3 over 0.25 seconds, then eases it back
	/// to 1 over 0.125 seconds. A skip cuts the grow phase short after one step and completes the
	/// shrink in one frame.
	/// </summary>
	private IEnumerator ButtonAnimation(){
		if(!m_SkipFlag){
			Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.tumclear);
		}

		float frame = 0;
		float animation_frame = _scale_frame;
		Vector3 scale = this._story_button.transform.localScale;
		float size = scale.x;
		float start = size;
		while (frame < animation_frame) {
			frame += Time.deltaTime;
			if(frame > animation_frame){
				frame = animation_frame;
			}
			
			size = Mathf.Lerp(start,_max_button_scale,frame/animation_frame);
			scale = new Vector3(size, size, size);
			this._story_button.transform.localScale = scale;

			if(m_SkipFlag){
				break;
			}

			yield return null;
		}

		frame = 0;
		animation_frame *= 0.5f;
		size = this._story_button.transform.localScale.x;
		start = size;
		while (frame < animation_frame) {
			frame += Time.deltaTime;
			if(frame > animation_frame){
				frame = animation_frame;
			}

			if(m_SkipFlag){
				frame = animation_frame;
			}
			
			size = Mathf.Lerp(start,1,frame/animation_frame);
			scale = new Vector3(size, size, size);
			this._story_button.transform.localScale = scale;
			
			yield return null;
		}
		this.m_TouchFlag = false;
		this.m_SkipFlag = false;
	}

	/// <summary>
	/// Returns true at once when vitality is above zero. Otherwise it looks up the recovery item
	/// and fetches the user's items, then returns false while popups continue asynchronously. If
	/// the player owns recovery items, they are offered for use, and after a successful use an OK
	/// popup starts the game. If not, a purchase is offered. Both cancel buttons reset m_TouchFlag.
	/// </summary>
	private bool OpenPopUpWindow(){
		CEvent cevent = new CEvent();
		cevent.GetEventUser(this,CachedMonoSingleton<EventManager>.instance.NowEntryEvent,(CIUserEvent res)=>{
			if(res != null)
				dataGame = DataCommon.getGameCurrentData(res.game_vitality,res.game_vitality_update);
		});

		if(dataGame[(int)Constants.GAME_VITAL_DATA_INDEX.VITAL] <= 0){
			List<CIMstItem> mItems = new List<CIMstItem>(); 
			int recovery_item_id;
			recovery_item_id = (int)Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY;
			string vital_name = m_TextList[51].text;

			mItems = DataControllerBase.GetMasterItem(this,"effect_type = " + recovery_item_id);
			// The first master item matching the effect type supplies the name shown in the
			// messages.
			string item_name = mItems[0].name;
			CItem cItem = new CItem();
			cItem.getUserItems(this,(List<CIUserItem> item)=>{
				int itemNum = 0;
				int itemId = 0;
				// itemNum sums every matching stack, while itemId keeps the last match. For
				// example, stacks of 2 and 3 give 5.
				for(int i = 0; i < item.Count; i++)
				{
					if((int)item[i].effect_type == recovery_item_id){
						itemId = item[i].id;
						itemNum += item[i].value;
					}
				}

				if(itemNum > 0) {
					MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple(m_TextList[3].text,string.Format(m_TextList[52].text,vital_name),Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY,itemNum,dataGame[(int)Constants.GAME_VITAL_DATA_INDEX.VITAL],(int itemUseNum) =>
					{
						// When CheckEventVital returns false, the chosen amount is used; otherwise
						// a message popup appears and its OK only unlocks touch.
						if(!cEvent.CheckEventVital(Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY,false,null,null)){
							cEvent.useItemForEvent(this,itemId,Constants.ITEM_EFECT_TYPE.RECOVER_EVENT_GAME_VITALITY,itemUseNum,CachedMonoSingleton<EventManager>.instance.NowEntryEvent,CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),(bool result) => 
							{
								if(result) {
									// The arguments are the name, the used count twice, and the
									// remainder. For example, owning 5 and using 2 leaves 3.
									string title = string.Format(m_TextList[53].text,new object[] {item_name,itemUseNum,itemUseNum,itemNum - itemUseNum});
									_pop_up.Reset();
									_pop_up.SetText(title);
									_pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
									_pop_up.SetPosition(new Vector3(35,0,0));
									_pop_up.SetHeight(150.0f);
									UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,m_TextList[3].text,title,_pop_up,
										new UICommonButton.ButtonAction(()=>{
											StartGameCheck();
											return true;
										})
									);
								}else{
									m_TouchFlag = false;
								}
							});
						}else{
							_pop_up.Reset();
							_pop_up.SetText(string.Format(m_TextList[54].text,m_TextList[55].text));
							_pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
							_pop_up.SetFontSize(25);
							_pop_up.SetHeight(70.0f);
							UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK,m_TextList[56].text,string.Empty,_pop_up,
								new UICommonButton.ButtonAction(()=>{
									m_TouchFlag = false;
									return true;
								})
							);
						}
						return true;
					},
					new UICommonButton.ButtonAction(()=>{
						m_TouchFlag = false;
						return true;
					})
					);
				}else{
					_pop_up.Reset();
					_pop_up.SetText(m_TextList[57].text + m_TextList[58].text + string.Format(m_TextList[59].text,item_name));
					_pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
					_pop_up.SetHeight(100.0f);
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK,m_TextList[3].text,m_TextList[60].text,_pop_up,
						new UICommonButton.ButtonAction(()=>{
							GameObject obj = Instantiate(ItemBuyBasePrefab) as GameObject;
							BuyItemOtherScene itemBuy = obj.GetComponent<BuyItemOtherScene>();
							itemBuy.BuyItem(9,()=>{
								// A successful purchase only unlocks touch; the player then taps
								// retry again.
								m_TouchFlag = false;
							},()=>{
							});
							return true;
						}),
						new UICommonButton.ButtonAction(()=>{
							m_TouchFlag = false;
							return true;
						})
					);
				}
			});
			return false;
		}
		return true;
	}

	/// <summary>
	/// Asks the server to start the game. On an OK result code, it fills the fever campaign (or
	/// sets its type to NONE when no time remains), stores the game key and switches scene. Any
	/// other outcome unlocks touch.
	/// </summary>
	private void StartGameCheck(){
		cEvent.StartEventGame(this,CachedMonoSingleton<EventManager>.instance.NowEntryEvent,CachedMonoSingleton<EventManager>.instance.GetMainCharacterID(),(CIGameStartInfo result) => {
			if(result!= null){
				if((int)result.result_code == (int)Constants.API_RESULT_CODE.OK){
					EventGameGlobalValue.FEVER_DETAIL = new BonusManager.FEVER_STRUCT();
					CachedMonoSingleton<BonusManager>.instance.CheckGameFever(
						(BonusManager.FEVER_STRUCT res)=>{
							if(res.span.TotalSeconds > 0){
								EventGameGlobalValue.FEVER_DETAIL.campaign = res.campaign;
							}else{
								EventGameGlobalValue.FEVER_DETAIL.campaign.type = (int)CimlGlobalParams.CAMPAIGN_TYPE.NONE;
							}
						},
						CachedMonoSingleton<EventManager>.instance.NowEntryEvent);
					EventGameGlobalValue.GAME_KEY = result.game_key;
					CachedMonoSingleton<EventManager>.instance.ChangeSceneToEventGame();
				}else{
					m_TouchFlag = false;
				}
			}else{
				m_TouchFlag = false;
			}
		});
	}

	public void SetFeverAnimation(){
		this._result_animation.gameObject.SetActive(true);

		// Grows this object's height by the animation's height. For example, 400 plus 120 gives
		// 520.
		Vector2 mark_size = base.gameObject.GetComponent<RectTransform>().sizeDelta;
		mark_size.y += this._result_animation.gameObject.GetComponent<RectTransform>().sizeDelta.y;
		base.gameObject.GetComponent<RectTransform>().sizeDelta = mark_size;
	}

	/// <summary>
	/// Once the animation has started and no skip is pending, any touch requests a skip. The
	/// animation coroutines clear the flag again when they finish.
	/// </summary>
	private void Update(){
		if(m_SkipFlag){
			return;
		}

		if(!m_AnimationFlag){
			return;
		}

		if(Input.touchCount > 0){
			this.m_SkipFlag = true;
		}
	}
}
