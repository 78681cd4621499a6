/*
 * Provides a sound test scene where buttons step through every BGMID, every SEID and the voice
 * master list with wraparound, show the current entry's name or id, and play it. Each index starts
 * at -1 and UpdateStart_Action steps it forward once, so the first entries are selected when the
 * scene starts. The exit button resets the application.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;
using Core.Extension;

public class SoundTestScene : SceneBase {
	public override string mSceneName { get {return "96_SoundTest";}}

	[Serializable]
	private class uis {
		public Button com_exit;
		public Text bgm_title;
		public Button bgm_next;
		public Button bgm_prev;
		public Button bgm_play;
		public Button bgm_stop;
		public Text se_title;
		public Button se_next;
		public Button se_prev;
		public Button se_play;
		public Text voice_title;
		public Button voice_next;
		public Button voice_prev;
		public Button voice_play;
	}
	[SerializeField]
	uis mUIs;
	/// <summary>
	/// -1 means nothing is selected yet; the first ChangeBGM(1) or ChangeSE(1) turns it into 0.
	/// </summary>
	int bgmId = -1;
	int seId = -1;

	List<CIMstVoice> voiceList;
	int voiceId = -1;

	public override float GameMainSize_W { get {return 1f;}}
	public override float GameMainSize_H { get {return 1f;}}

	public override IEnumerator Wait_Action() {
		yield return 0;
	}

	public override void UpdateStart_Action() {
		mUIs.com_exit.onClick.AddListener (() => {
			AppManager.instance.ResetApplication();
		});

		mUIs.bgm_next.onClick.AddListener(()=> {
			ChangeBGM(1);
		});
		mUIs.bgm_prev.onClick.AddListener(()=> {
			ChangeBGM(-1);
		});
		mUIs.bgm_play.onClick.AddListener(()=> {
			// The index is converted to its enum value when play is pressed, so the sound played
			// matches the title shown.
			BGMID id = bgmId.IndexToEnum<BGMID>();
			SoundManager.instance.bgmPlay(id, 1, false, 0.8f);
		});
		mUIs.bgm_stop.onClick.AddListener(()=> {
			SoundManager.instance.bgmStop(0.8f);
		});

		mUIs.se_next.onClick.AddListener(()=> {
			ChangeSE(1);
		});
		mUIs.se_prev.onClick.AddListener(()=> {
			ChangeSE(-1);
		});
		mUIs.se_play.onClick.AddListener(()=> {
			SEID id = seId.IndexToEnum<SEID>();
			SoundManager.instance.sePlay(id);
		});

		// The voice list has to be loaded before ChangeVOICE(1) below runs and before the play
		// button indexes it.
		voiceList = DataControllerBase.GetMasterVoice (this);
		mUIs.voice_next.onClick.AddListener(()=> {
			ChangeVOICE(1);
		});
		mUIs.voice_prev.onClick.AddListener(()=> {
			ChangeVOICE(-1);
		});
		mUIs.voice_play.onClick.AddListener(()=> {
			// The voice's sound info is looked up by its id and played as a jingle once it has
			// loaded.
			LoadAssetBundle.instance.LoadSEInfo(voiceList[voiceId].id.ToString(), delegate(SeInfo seinfo) {
				SoundManager.instance.jinglePlay(seinfo);
			});
		});

		ChangeBGM(1);
		ChangeSE(1);
		ChangeVOICE(1);
	}

	public override void Update_Action() {
	}

	public override IEnumerator StackIn_Action() {
		yield return 0;
	}

	public override IEnumerator Removeing_Action() {
		yield return 0;
	}


	/// <summary>
	/// BGM変える
	/// </summary>
	void ChangeBGM(int vec) {
		// Steps bgmId by vec and wraps at both ends: with 5 values, 4+1 becomes 0 and 0-1 becomes
		// 4.
		int max = EnumExtension.GetEnumNum<BGMID>();
		bgmId += vec;
		if (bgmId < 0) {
			bgmId = max - 1;
		} else if (max <= bgmId) {
			bgmId = 0;
		}

		BGMID id = bgmId.IndexToEnum<BGMID>();
		mUIs.bgm_title.text = id.ToString();
	}

	/// <summary>
	/// SE変える
	/// </summary>
	void ChangeSE(int vec) {
		// Same wraparound as ChangeBGM, over the SEID values.
		int max = EnumExtension.GetEnumNum<SEID>();
		seId += vec;
		if (seId < 0) {
			seId = max - 1;
		} else if (max <= seId) {
			seId = 0;
		}

		SEID id = seId.IndexToEnum<SEID>();
		mUIs.se_title.text = id.ToString();
	}

	/// <summary>
	/// Voice変える
	/// </summary>
	void ChangeVOICE(int vec) {
		// Same wraparound as ChangeBGM, over the voice list's entry count; the title shows the
		// entry's id.
		int max = voiceList.Count;
		voiceId += vec;
		if (voiceId < 0) {
			voiceId = max - 1;
		} else if (max <= voiceId) {
			voiceId = 0;
		}

		mUIs.voice_title.text = voiceList [voiceId].id.ToString();
	}
}
