/*
 * Fills the result popup's layout rows. Set shows or hides the chapter logo, character, choice
 * image, love, fab, ticket and side story rows depending on which values changed, and builds the
 * note from those changes; EventSet shows only a logo for event results. Both find children by
 * path under Content, which is looked up once and cached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Sound;

public class StoryResultPopup : PopupContentBase {

	/// <summary>
	/// Set on the first access of Content and reused afterwards.
	/// </summary>
	private RectTransform m_Content;
	public Sprite NormalImage;
	public Sprite GoodImage;

	public enum eChoiceType
	{
		None,
		Normal,
		Good
	}
	public override float ContentHeight {
		get {return Content.sizeDelta.y;}
	}

	public RectTransform Content {
		get {
			if (m_Content == null) { m_Content = cachedTransform.FindChild("VerticalLayoutGroup").GetComponent<RectTransform>();}
			return m_Content;
		}
	}

	/// <summary>
	/// A row is shown only when its old and new values differ. Apart from chap_logo, rows are only
	/// ever deactivated here, so a row hidden by one call stays hidden on a later call to the same
	/// instance.
	/// </summary>
	public void Set(bool ChapterClear,bool SELECT,eChoiceType choice,Sprite charaSprite,int oldLove,int aftLove,int maxLove,int oldFab,int aftFab,int oldTick,int aftTick,int CharacterId,string firstMessage="",string lastMessage="",string sideStoryText="",string sideStoryValue="")
	{
		string message = string.Empty;
		Content.FindChild ("episode_logo").gameObject.SetActive (false);
		if (ChapterClear) {
			Content.FindChild ("chap_logo").gameObject.SetActive (true);
		} else {
			Content.FindChild ("chap_logo").gameObject.SetActive (false);
		}

		// The character image stays when a chapter is cleared or a choice is shown; SELECT with
		// choice None still hides the choice image.
		if (ChapterClear||SELECT) {
			Content.FindChild ("chara").GetComponent<Image> ().sprite = charaSprite;
		} else {
			Content.FindChild ("chara").gameObject.SetActive (false);
		}
		if (SELECT) {
			if (choice == eChoiceType.Normal) {
				Content.FindChild ("choice").GetComponent<Image> ().sprite = NormalImage;
			} else if (choice == eChoiceType.Good) {
				Content.FindChild ("choice").GetComponent<Image> ().sprite = GoodImage;
			} else {
				Content.FindChild ("choice").gameObject.SetActive (false);
			}
		} else {
			Content.FindChild ("choice").gameObject.SetActive (false);
		}

		// Example: oldLove 10 and aftLove 25 show "10→25" and append a message with 15.
		if (oldLove != aftLove) {
			Content.FindChild ("lave_game/Txt_HaveStar").GetComponent<Text> ().text = "ラブ度";
			Content.FindChild ("lave_game/HaveStarNum").GetComponent<Text> ().text = string.Format ("{0}→{1}", oldLove, aftLove);
			message += string.Format("{0}が{1}増えました\n","ラブ度",aftLove-oldLove);
			// The gauge reaches three quarters at maxLove: 60 of 100 gives 0.45. Values past
			// maxLove are clamped, so 200 of 100 gives 1.5 and then 1.
			float rate=(float)aftLove/maxLove*0.75f;
			Content.FindChild ("LoveGage/base/LoveGauge").GetComponent<Slider>().value = Mathf.Clamp01(rate);
		} else {
			Content.FindChild ("lave_game").gameObject.SetActive (false);
			Content.FindChild ("LoveGage").gameObject.SetActive (false);
		}
		if (oldFab != aftFab) {
			Content.FindChild ("fab_game/Txt_HaveStar").GetComponent<Text> ().text = "親密度";
			Content.FindChild ("fab_game/HaveStarNum").GetComponent<Text> ().text = string.Format ("{0}→{1}", oldFab, aftFab);
			string charaName=string.Empty;
			Debug.Log("CharacterId : "+CharacterId);
			List<CIMstCharacter> mastCharaList=DataControllerBase.GetMasterCharacter (this);
			CIMstCharacter mastChara = mastCharaList.Find(chara=>chara.id==CharacterId);
			// A missing master entry leaves the name empty but still appends the message.
			if (mastChara != null) {
				charaName = mastChara.last_name + mastChara.first_name;
			} else {
				Debug.Log("CharacterName is null!! : "+CharacterId);
			}
			message += string.Format("{0}との{1}が{2}増えました\n",charaName,"親密度",aftFab-oldFab);
		} else {
			Content.FindChild ("fab_game").gameObject.SetActive (false);
		}

		if (oldTick != aftTick) {
			Content.FindChild ("ticket/Txt_HaveStar").GetComponent<Text> ().text = "ストーリーチケット";
			Content.FindChild ("ticket/HaveStarNum").GetComponent<Text> ().text = string.Format ("{0}→{1}枚", oldTick, aftTick);
			// Consumed count is old minus new, so 5→4 appends 1.
			message += string.Format("{0}を{1}枚消費しました。","ストーリーチケット",oldTick-aftTick);
		} else {
			Content.FindChild ("ticket").gameObject.SetActive (false);
		}
		// firstMessage and lastMessage wrap the generated lines; StoryResult passes the side story
		// hint as lastMessage.
		Content.FindChild ("note").GetComponent<Text> ().text = firstMessage+message+lastMessage;

		// Both sideStoryText and sideStoryValue must be non-empty for the row to stay visible.
		if (string.IsNullOrEmpty (sideStoryText) || string.IsNullOrEmpty (sideStoryValue)) {
			Content.FindChild ("SideStory").gameObject.SetActive (false);
		} else {
			Content.FindChild ("SideStory/text").GetComponent<Text> ().text = sideStoryText;
			Content.FindChild ("SideStory/value").GetComponent<Text> ().text = sideStoryValue;
		}
	}

	/// <summary>
	/// Adds 20 bottom padding, shows either chap_logo or episode_logo, and hides every other row.
	/// </summary>
	public void EventSet(bool ChapterFlg=false) {
		Content.GetComponent<VerticalLayoutGroup> ().padding.bottom = 20;
		if (ChapterFlg) {
			Content.FindChild ("chap_logo").gameObject.SetActive (true);
			Content.FindChild ("episode_logo").gameObject.SetActive (false);
		} else {
			Content.FindChild ("chap_logo").gameObject.SetActive (false);
			Content.FindChild ("episode_logo").gameObject.SetActive (true);
		}
		Content.FindChild ("chara").gameObject.SetActive (false);
		Content.FindChild ("choice").gameObject.SetActive (false);
		Content.FindChild ("lave_game").gameObject.SetActive (false);
		Content.FindChild ("LoveGage").gameObject.SetActive (false);
		Content.FindChild ("fab_game").gameObject.SetActive (false);
		Content.FindChild ("ticket").gameObject.SetActive (false);
		Content.FindChild ("note").gameObject.SetActive (false);
		Content.FindChild ("SideStory").gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns no result to the popup window.
	/// </summary>
	public override object OnClose ()
	{
		return null;
	}
}
