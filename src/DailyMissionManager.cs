/*
 * Keeps today's daily mission list and reports whether a given mission became cleared during some
 * action. Callers first call SetPrevUserMissionCount to record the mission type and its
 * clear_flag. After the action they call CheckUserMissionComplete, which returns true only when
 * the recorded flag was uncleared and the current entry is cleared, and then resets the record.
 * Every lookup goes through CheckTodayMissionSet. It reloads the list from CUser and accepts it
 * only when the list is non-empty and every entry is dated today. Otherwise
 * SetTodayDailyMissionData requests the missions for the current scene and refreshes the list
 * before the callback runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyMissionManager : Core.Base.CachedMonoSingleton<DailyMissionManager>
{
	//-------------------------------
	// Member
	//-------------------------------
	public float DefaultWaitTime = 0.5f;

	/// <summary>
	/// After UpdateTodayDailyMissionData this is never null, because a null result from CUser is
	/// replaced by an empty list.
	/// </summary>
	List<CIUserDailyMission> TodayDailyMissionData;                                	// 今日のミッションのデータ
	/// <summary>
	/// SetPrevUserMissionCount writes this, and CheckUserMissionComplete sets it back to NONE after
	/// a successful lookup; NONE means no record is held.
	/// </summary>
	MISSION_TYPE m_PrevMissionType = MISSION_TYPE.NONE;                             // 始まる前のミッションタイプ
	/// <summary>
	/// This is the clear_flag of the recorded mission; any value above 0 counts as already cleared.
	/// </summary>
	int m_PrevUserMissionClear = 0;					                              // 始まる前の、クリア状態
	/// <summary>
	/// In this class it is only read and written through LOGIN_CHECK.
	/// </summary>
	bool m_CheckAppliStart = false;                                               // 進捗確認場

	public bool LOGIN_CHECK
	{
		get { return m_CheckAppliStart; }
		set { m_CheckAppliStart = value; }
	}

	//-------------------------------
	// method
	//-------------------------------

	/// <summary>
	/// 今日のミッションデータのセットを行う
	/// </summary>
	/// <returns>The today daily mission data.</returns>
	/// <param name="EndAction">End action.</param>
	public IEnumerator SetTodayDailyMissionData(System.Action EndAction)
	{
		CUser _Cuser = new CUser();
		// Waits one frame before the request is sent.
		yield return null;
		_Cuser.setTodayMission(
			SceneManager.instance.getNowScene(),
			result =>
			{
				// On failure only the error popup opens and EndAction is never invoked, so callers
				// waiting on the callback do not continue.
				if(result)
				{
					// The list is refreshed before EndAction so the callback sees the newly
					// fetched data.
					UpdateTodayDailyMissionData();
					EndAction();
				}
				else
				{
					UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,
					                           "デイリーミッション取得エラー",
					                           "デイリーミッションデータを正しく取得することが出来ませんでした。\nタイトルに戻ります。");
				}
			});
	}

	/// <summary>
	/// 保持している今日のミッションデータを最新情報に更新する
	/// </summary>
	public void UpdateTodayDailyMissionData()
	{
		CUser _Cuser = new CUser();
		TodayDailyMissionData = _Cuser.GetTodayDailyMission();
		// The empty list keeps later Count, Find and ForEach calls from throwing on null.
		if (TodayDailyMissionData == null)
		{
			TodayDailyMissionData = new List<CIUserDailyMission>();
			Debug.Log("eerror");
		}
	}

	/// <summary>
	/// 保持している今日のミッションの全リストを取得する
	/// 保持していなかったらセットする
	/// </summary>
	public IEnumerator GetMissionAll(System.Action<List<CIUserDailyMission>> EndAction)
	{
		// 保持しているか確認
		if (CheckTodayMissionSet())
		{

			// With a valid list the callback runs at once, before the coroutine yields anything.
			EndAction(TodayDailyMissionData);
		}
		else
		{
			// After a fetch the list is passed on even if its entries are not dated today.
			yield return StartCoroutine(SetTodayDailyMissionData(
				() =>
				{
					EndAction(TodayDailyMissionData);
				}
				));
		}
	}
	
	/// <summary>
	/// 保持している今日のミッションの中から渡されたタイプのデータを取得する
	/// 保持していなかったらセットする
	/// 取得出来なかったらnullを返す
	/// </summary>
	/// <param name="type">Type.</param>
	public IEnumerator GetMissionFromType(MISSION_TYPE type, System.Action<CIUserDailyMission> EndAction)
	{
		// 保持しているか確認
		if (CheckTodayMissionSet())
		{
			// Find returns the first entry whose mission_type equals the enum's integer value, or
			// null when none matches; both branches just hand that result on.
			CIUserDailyMission ReturnDta = TodayDailyMissionData.Find((data) => { return data.mission_type == (int)type; });
			if(ReturnDta == null)
			{
				EndAction(null);
			}
			else
			{
				EndAction(ReturnDta);
			}
		}
		else
		{
			yield return StartCoroutine(SetTodayDailyMissionData(
				() =>
				{
					CIUserDailyMission ReturnDta = TodayDailyMissionData.Find((data) => { return data.mission_type == (int)type; });
					if(ReturnDta == null)
					{
						EndAction(null);
					}
					else
					{
						EndAction(ReturnDta);
					}
				}
				));
		}
	}
	
	/// <summary>
	/// 保持しているミッションが今日のミッションかどうかチェックする
	/// </summary>
	/// <returns>The today mission set.</returns>
	private bool CheckTodayMissionSet()
	{
		// The list is reloaded from CUser on every call, so the check uses the latest stored data
		// rather than an earlier copy.
		UpdateTodayDailyMissionData();
		if (TodayDailyMissionData == null) { return false; } // なかったらEnd
		if (TodayDailyMissionData.Count == 0) { return false; } // 保持していなかったらEnd

		System.DateTime Today = DataCommon.GetNowDateTime();

		bool ReturnFlg = true;

		TodayDailyMissionData.ForEach(obj =>
		{
			// Dates are compared as strings against today's "yyyy-MM-dd" text. A single entry
			// dated another day marks the whole list stale and sends callers back to the server.
			if(obj.mission_date.CompareTo(Today.ToString("yyyy-MM-dd")) != 0)
			{
				ReturnFlg = false;
			}
		});

		return ReturnFlg;
	}

	/// <summary>
	/// ミッションのクリア状況を変化させる前に呼ぶ
	/// ミッションのタイプによってClearFlgがどう変化したかを保持する
	/// </summary>
	/// <param name="type">変化させるミッションのタイプ</param>
	public void SetPrevUserMissionCount(MISSION_TYPE type, System.Action end)
	{
		if (CheckTodayMissionSet())
		{
			// データがあれば通信は行わない
			int ClearIndex = TodayDailyMissionData.FindIndex((x) => x.mission_type == (int)type);
			// A type missing from today's list leaves any earlier record untouched; end is still
			// called on every path.
			if (ClearIndex >= 0)
			{
				m_PrevMissionType = type;
				m_PrevUserMissionClear = TodayDailyMissionData[ClearIndex].clear_flag;
				Debug.Log("ミッション内容 : " + TodayDailyMissionData[ClearIndex].description + "\nクリア状態 : " + m_PrevUserMissionClear.ToString());
				end();
			}
			else
			{
				Debug.Log("該当するミッションがありませんでした");
				end();
			}
		}
		else
		{
			// データがなければ通信を行ってから
			StartCoroutine(SetTodayDailyMissionData(
				() =>
				{
					// After a fetch the list may be empty, so that case is handled here, where the
					// cached path relies on CheckTodayMissionSet having rejected it.
					if (TodayDailyMissionData.Count > 0)
					{
						// ミッションの前数を保存
						int ClearIndex = TodayDailyMissionData.FindIndex((x) => x.mission_type == (int)type);
						if (ClearIndex >= 0)
						{
							m_PrevMissionType = type;
							m_PrevUserMissionClear = TodayDailyMissionData[ClearIndex].clear_flag;
							Debug.Log("ミッション内容 : " + TodayDailyMissionData[ClearIndex].description + "\nクリア状態 : " + m_PrevUserMissionClear.ToString());
							end();
						}
						else
						{
							Debug.Log("該当するミッションがありませんでした");
							end();
						}
					}
					else
					{
						Debug.Log("ミッションがありませんでした");
						end();
					}
				}
				));
		}
	}

	/// <summary>
	/// 指定したミッションのタイプがクリアしているかどうかを調べる
	/// </summary>
	/// <param name="type">Type.</param>
	public void CheckUserMissionComplete(MISSION_TYPE type, System.Action<bool> end)
	{
		Debug.Log("直前のミッションタイプ : " + m_PrevMissionType.ToString());
		Debug.Log("今回のミッションタイプ : " + type.ToString());
		Debug.Log("直前のclear_flag : " + m_PrevUserMissionClear.ToString());
		// Only a change from uncleared to cleared is reported. With no record, a record for
		// another type, or a record already cleared, the result is false without any lookup.
		// Example: type A recorded with clear_flag 0, then a call for type B gives false.
		if( m_PrevMissionType == MISSION_TYPE.NONE || 
			m_PrevMissionType != type ||
		    m_PrevUserMissionClear > 0)
		{
			Debug.Log("直前のミッション状況が保持されていません");
			end(false);
			return;
		}

		if (CheckTodayMissionSet())
		{
			if (TodayDailyMissionData.Count > 0)
			{
				int ClearIndex = TodayDailyMissionData.FindIndex((x) => x.mission_type == (int)m_PrevMissionType);
				if (ClearIndex >= 0)
				{
					// The record is reset before the result is reported, so a second call for the
					// same type returns false from the check above. The log below therefore always
					// prints 0.
					m_PrevMissionType = MISSION_TYPE.NONE;
					m_PrevUserMissionClear = 0;
					Debug.Log("ミッション内容 : " + TodayDailyMissionData[ClearIndex].description + "\nクリア状態 : " + m_PrevUserMissionClear.ToString());
					// Example: recorded clear_flag 0 and current clear_flag 1 gives true.
					if (TodayDailyMissionData[ClearIndex].clear_flag > 0)
					{
						end(true);
					}
					else
					{
						end(false);
					}
				}
				else
				{
					Debug.Log("ClearFlagは0のままです");
					end(false);
				}
			}
			else
			{
				Debug.Log("ミッションがありませんでした");
				end(false);
			}
		}
		else
		{
			StartCoroutine(SetTodayDailyMissionData(
				() =>
				{
					if (TodayDailyMissionData.Count > 0)
					{
						// This mirrors the cached branch, but it runs only after the server
						// refresh succeeded.
						int ClearIndex = TodayDailyMissionData.FindIndex((x) => x.mission_type == (int)m_PrevMissionType);
						if (ClearIndex >= 0)
						{
							m_PrevMissionType = MISSION_TYPE.NONE;
							m_PrevUserMissionClear = 0;
							Debug.Log("ミッション内容 : " + TodayDailyMissionData[ClearIndex].description + "\nクリア状態 : " + m_PrevUserMissionClear.ToString());
							if (TodayDailyMissionData[ClearIndex].clear_flag > 0)
							{
								end(true);
							}
							else
							{
								end(false);
							}
						}
						else
						{
							Debug.Log("ClearFlagは0のままです");
							end(false);
						}
					}
					else
					{
						Debug.Log("ミッションがありませんでした");
						end(false);
					}
				}
				));
		}
	}

	public IEnumerator WaitOpenClearPopup(float WaitTime, System.Action EndAct)
	{
		// WaitForSeconds uses scaled time, so the delay stretches when Time.timeScale is below 1.
		yield return new WaitForSeconds(WaitTime);
        EndAct();
	}
}
