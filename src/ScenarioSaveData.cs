/*
 * Persists story playback settings through CHash under keys prefixed "SCENARIO_". Name, background
 * alpha, speed and key are shared by every slot, while AnswerList, StoryLine and SelectType take a
 * suffix from an id or the main character's id. Load and Save pick the slot the same way: 0 means
 * the main character, -1 means shared fields only, and any other value is used directly as the
 * suffix.
 */
using System;
using UnityEngine;
using Core.Base;

public class ScenarioSaveData
{
	/// <summary>
	/// Stored in StorySpeed as its int value; Nomal (0) is the default when no speed is saved.
	/// </summary>
	public enum eStorySpeed
	{
		Nomal,
		Slow,
		High,
	}

	/// <summary>
	/// Every key starts with this prefix, e.g. the slot-3 line position is stored as
	/// "SCENARIO_StoryLine_3".
	/// </summary>
	private const string TBL_TOP = "SCENARIO_";

	//-------------------------------------------------------------------------
	/** 背景の暗さ */
	public float BgAlpha;							// 背景の暗さ
	/** シナリオ名 */
	public string ScenarioName;						// シナリオ名
	/** 回答リスト */
	public string AnswerList;						// 回答リスト
	/** 行の位置 */
	public int StoryLine;							// 行の位置
	/** 回答選択肢のタイプ */
	public int SelectType;							// 回答選択肢のタイプ
	/** チャプションオーバー時のキー */
	public string StoryKey;							// チャプションオーバー時のキー

	public int StorySpeed;							// ストーリー再生速度

	/// <summary>
	/// Each missing key falls back to a default: empty strings, 0.5 for BgAlpha, Nomal for speed
	/// and 0 for line and select type.
	/// </summary>
	public void Load(int id = 0)
	{
		if (CHash.isExistKey(TBL_TOP + "ScenarioName"))
		{
			ScenarioName = CHash.Get<string>(TBL_TOP + "ScenarioName");
		}
		else
		{
			ScenarioName = string.Empty;
		}

		if (CHash.isExistKey(TBL_TOP + "BgAlpha"))
		{
			// Save writes BgAlpha as text, so it is read as a string and parsed with
			// Convert.ToSingle.
			BgAlpha = Convert.ToSingle(CHash.Get<string>(TBL_TOP + "BgAlpha"));
		}
		else
		{
			BgAlpha = 0.5f;
		}

		if (CHash.isExistKey(TBL_TOP + "StorySpeed"))
		{
			StorySpeed = CHash.Get<int>(TBL_TOP + "StorySpeed");
		}
		else
		{
			StorySpeed = (int)eStorySpeed.Nomal;
		}

		if (CHash.isExistKey(TBL_TOP + "StoryKey"))
		{
			StoryKey = CHash.Get<string>(TBL_TOP + "StoryKey");
		}
		else
		{
			StoryKey = string.Empty;
		}

		if(id == 0) {
			CUser _User = new CUser();

			// The per-slot fields are set only inside this callback, so they keep their old values
			// until it runs.
			_User.getMainCharacter(AppManager.instance, (CIUserCharacter mainChara) =>
			{
				if (CHash.isExistKey(TBL_TOP + "AnswerList_" + mainChara.id))
				{
					AnswerList = CHash.Get<string>(TBL_TOP + "AnswerList_" + mainChara.id);
				}
				else
				{
					AnswerList = string.Empty;
				}
				
				if (CHash.isExistKey(TBL_TOP + "StoryLine_" + mainChara.id))
				{
					StoryLine = CHash.Get<int>(TBL_TOP + "StoryLine_" + mainChara.id);
				}
				else
				{
					StoryLine =  0;
				}
				
				if (CHash.isExistKey(TBL_TOP + "SelectType_" + mainChara.id))
				{
					SelectType = CHash.Get<int>(TBL_TOP + "SelectType_" + mainChara.id);
				}
				else
				{
					SelectType =  0;
				}
			});
		}
		else if(id != -1) {
			
			if (CHash.isExistKey(TBL_TOP + "AnswerList_" + id))
			{
				AnswerList = CHash.Get<string>(TBL_TOP + "AnswerList_" + id);
			}
			else
			{
				AnswerList = string.Empty;
			}
			
			if (CHash.isExistKey(TBL_TOP + "StoryLine_" + id))
			{
				StoryLine = CHash.Get<int>(TBL_TOP + "StoryLine_" + id);
			}
			else
			{
				StoryLine =  0;
			}
			
			if (CHash.isExistKey(TBL_TOP + "SelectType_" + id))
			{
				SelectType = CHash.Get<int>(TBL_TOP + "SelectType_" + id);
			}
			else
			{
				SelectType =  0;
			}
		}
	}

	//-------------------------------------------------------------------------
	public void Clear()
	{
		BgAlpha = 0.5f;
		ScenarioName = string.Empty;				
		AnswerList = string.Empty;
		StoryLine = 0;
		SelectType = (int)eStorySpeed.Nomal;
		StorySpeed = (int)eStorySpeed.Nomal;
		StoryKey = string.Empty;
	}

	/// <summary>
	/// 永続的なものを指定してクリアしたい時の
	/// </summary>
	public void AllClear()
	{
		// Resets the fields and writes those defaults to the shared keys and to slots 1 through 5;
		// other slots keep their saved data.
		Clear();

		for (int i = 1; i <= 5; ++i)
		{
			Save(i);
		}
	}

	//-------------------------------------------------------------------------
	public void Save(int id = 0)
	{
		CHash.Add(TBL_TOP + "ScenarioName", ScenarioName);
		CHash.Add(TBL_TOP + "BgAlpha", "" + BgAlpha);
		CHash.Add(TBL_TOP + "StorySpeed", StorySpeed);
		CHash.Add(TBL_TOP + "StoryKey", StoryKey);

		if(id == 0) {
			CUser _User = new CUser();
			
			_User.getMainCharacter(AppManager.instance, (CIUserCharacter mainChara) =>
			{
				CHash.Add(TBL_TOP + "AnswerList_" + mainChara.id, AnswerList);
				CHash.Add(TBL_TOP + "StoryLine_" + mainChara.id, StoryLine);
				CHash.Add(TBL_TOP + "SelectType_" + mainChara.id, SelectType);
			});
		}
		else if(id != -1) {
			CHash.Add(TBL_TOP + "AnswerList_" + id, AnswerList);
			CHash.Add(TBL_TOP + "StoryLine_" + id, StoryLine);
			CHash.Add(TBL_TOP + "SelectType_" + id, SelectType);
		}
	}
}
