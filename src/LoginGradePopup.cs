/*
 * Fills a login-grade reward popup from a GradeStruct. Create looks up the new grade's name and
 * the episode's character name in master data. It picks the full-voice case when there is no
 * episode or its character_id is not positive, then sets the title and icon. SetRewardInfo and
 * SetMessageInfo then fill the reward line, the next-grade message and the caution note,
 * destroying texts whose data is missing. Update keeps the popup height at the content height plus
 * 50.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class LoginGradePopup : DefaultPopupBase
{
	/// <summary>
	/// Holds the bonus row, the grades before and after, and the rewarded episode; a null episode
	/// is treated as full voice.
	/// </summary>
	public class GradeStruct
	{
		public CIMstGradeBonus 	bonus_info;
		public int 				before_grade;
		public int 				after_grade;
		public CIMstEpisode		episode;

		public GradeStruct()
		{
			bonus_info		= null;
			before_grade	= 0;
			after_grade		= 0;
			episode			= null;
		}

		public GradeStruct(CIMstGradeBonus _bonus_info, int _before, int _after, CIMstEpisode _episode)
		{
			bonus_info		= _bonus_info;
			before_grade	= _before;
			after_grade		= _after;
			episode			= _episode;
		}

	}
	public Sprite[]	_popup_spr;
	public Image _popup_bg;
	public RectTransform _content_rect;
	public Text _title_text;
	public Text _item_text;
	public Text _message_text;
	public Text _caution;
	public Image _icon;
	public Sprite[]	_thum;
	public Sprite _full_voice_thum;
	private string	m_GradeName;
	private string	m_CharacterName;
	private bool	m_GradeUp;
	private bool	m_FullVoice;
	private float m_offset_height = 50;
	private RectTransform m_Rect;
	private GradeStruct m_GradeInfo;
	void Update()
	{
		if(_content_rect != null)
		{
			if(m_Rect == null)
			{
				m_Rect = GetComponent<RectTransform>();
			}

			// Example: content 300 tall gives a popup height of 350; the width is kept.
			m_Rect.sizeDelta = new Vector2(m_Rect.sizeDelta.x,_content_rect.sizeDelta.y + m_offset_height);
		}
	}

	public void Create(GradeStruct info)
	{
		m_GradeInfo = info;
		List<CIMstLoginGrade> gradeMaster;

		// ランク名の取得
		m_GradeName = string.Empty;
		gradeMaster = DataControllerBase.GetMasterLoginGrade(this, "grade_id = " + m_GradeInfo.after_grade);
		if (gradeMaster.Count > 0)
		{
			m_GradeName = gradeMaster[0].name;
		}

		m_CharacterName = string.Empty;
		// Full voice when there is no episode or its character_id is 0 or less; only otherwise is
		// a character name fetched.
		m_FullVoice = (m_GradeInfo.episode == null);
		if (m_GradeInfo.episode != null)
		{
			if(m_GradeInfo.episode.character_id <= 0)
			{
				m_FullVoice = true;
			}
			else
			{
				// キャラ名の取得
				m_CharacterName = AssetBundleManager.instance.GetCharacterName(m_GradeInfo.episode.character_id);
			}
		}

		CUser user = new CUser();
		Debug.Log("m_GradeInfo.after_grade" + m_GradeInfo.after_grade);
		// The background is set inside the profile callback, so it changes when the request
		// returns, after the rest is filled. Grade g uses _popup_spr[g - 1], and a grade of 0 or
		// less leaves it unchanged.
		user.getUserProfile(this,
			(user_profile) =>
		{
			if(user_profile != null)
			{
				if(_popup_bg != null && m_GradeInfo.after_grade > 0)
				{
					_popup_bg.sprite = _popup_spr[m_GradeInfo.after_grade - 1] as Sprite;
				}
			}
		});

		m_GradeUp = false;
		// Only a strictly higher grade counts as a grade up; an equal grade gets the special-item
		// wording.
		if (m_GradeInfo.after_grade > m_GradeInfo.before_grade)
		{
			m_GradeUp = true;
		}
	
		// タイトルの表示
		if (_title_text != null)
		{
			if (m_GradeUp)
			{
				_title_text.text = string.Format ("{0}ランク!!", m_GradeName);
			}
			else
			{
				_title_text.text = "スペシャルアイテム";
			}
		}

		// アイコンの表示

		if(_icon != null)
		{
			if(!m_FullVoice)
			{
				// Character id n selects _thum[n - 1].
				_icon.sprite = _thum[m_GradeInfo.episode.character_id - 1];
			}
			else
			{
				_icon.sprite = _full_voice_thum;
			}

			// Sets the minimum layout size to the sprite's preferred size so the layout makes room
			// for the new icon.
			var layout = _icon.GetComponent<UnityEngine.UI.LayoutElement>();
			layout.minWidth = _icon.preferredWidth;
			layout.minHeight = _icon.preferredHeight;
		}

		// 報酬情報の設定
		SetRewardInfo();

		// メッセージ情報の設定
		SetMessageInfo();

		if(_content_rect != null && m_Rect == null)
		{
			m_Rect = GetComponent<RectTransform>();
		}
	}

	// 報酬情報の設定
	void SetRewardInfo()
	{
		List<CIMstPresent>	present_data;
		List<CIMstReward>	reward_data;

		// 報酬アイテム
		if (_item_text != null)
		{
			// With no matching present the item text is destroyed; a present without a reward or
			// episode leaves the authored text.
			present_data = DataControllerBase.GetMasterPresent(this, "present_id = " + m_GradeInfo.bonus_info.present_id);
			if(present_data.Count > 0)
			{
				reward_data = DataControllerBase.GetMasterReward(this, "reward_id = " + present_data[0].reward_id);

				if (reward_data.Count > 0 && m_GradeInfo.episode != null)
				{
					if(!m_FullVoice)
					{
						if (m_GradeUp)
						{
							_item_text.text = string.Format ("{0}ランク特典　{1}ボイス付きストーリー「{2}」をプレゼント♪", m_GradeName, m_CharacterName, m_GradeInfo.episode.name);
						} else {
							_item_text.text = string.Format ("スペシャルアイテム　{0}ボイス付きストーリー「{1}」をプレゼント♪", m_CharacterName, m_GradeInfo.episode.name);
						}
					}
					else
					{
						_item_text.text = string.Format ("{0}ランク特典　フルボイスストーリー「{1}」をプレゼント♪", m_GradeName, m_GradeInfo.episode.name);
					}
				}
			}
			else
			{
				DestroyObject(_item_text.gameObject);
			}
		}
	}

	// メッセージ情報の設定
	void SetMessageInfo()
	{
		List<CIMstGradeBonus>	bonus_data;
		List<CIMstLoginGrade>	login_data;

		// メッセージ
		//　次の日数
		if (_message_text != null)
		{
			// If no bonus has a later day, this is the last bonus, and only grade 5 then gets the
			// top-grade message.
			bonus_data = DataControllerBase.GetMasterGradeBonus(this, "day > " + m_GradeInfo.bonus_info.day);

			if (bonus_data.Count > 0)
			{
				if (m_GradeUp)
				{
					// 次のランクを取得
					bonus_data = DataControllerBase.GetMasterGradeBonus(this, "grade_id = " + (m_GradeInfo.after_grade + 1));

					// ランク情報を取得
					if (bonus_data.Count > 0)
					{
						login_data = DataControllerBase.GetMasterLoginGrade(this, "grade_id = " + (m_GradeInfo.after_grade + 1));
						if (login_data.Count > 0){
							if (login_data.Count > 0){
								m_GradeName = login_data[0].name;
							}

							_message_text.text = string.Format ("おめでとう!!\n次の{0}ランクまであと{1}日だよ！", m_GradeName, bonus_data[0].day - m_GradeInfo.bonus_info.day);
						}else{
							DestroyObject (_message_text.gameObject);
						}
					}
					else
					{
						DestroyObject (_message_text.gameObject);
					}
				}
				else
				{
					DestroyObject (_message_text.gameObject);
				}
			}
			else
			{
				if(m_GradeInfo.after_grade == 5)
				{
					_message_text.text = string.Format ("最高ランク到達おめでとう！");
				}
				else
				{
					DestroyObject(_message_text.gameObject);
				}
			}
		}

		// 注釈情報
		if (m_FullVoice)
		{
			_caution.text = "※フルボイスストーリーはAlbumにて読むことができます。\nAlbumページにて「イベント」→「Otherのタブ」→「ストーリー」と選択してください。";
		}
		else
		{
			_caution.text = string.Format("※ボイス付きストーリーはAlbumにて読むことができます。\nAlbumページにて「イベント」→「{0}のタブ」→「ストーリー」と選択してください。", m_CharacterName);
		}
	}
}
