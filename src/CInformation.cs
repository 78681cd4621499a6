/*
 * Builds the list of notices to show from the local master information table, keeping only those
 * whose date window covers the current time and adding beginner banners for users registered
 * within the last seven days. getUserInformations does the filtering and the final sort, and
 * CheckBeginnerBanner supplies the extra banners from the user profile's creation time.
 */
using System;
using System.Collections.Generic;
using Core.Base;


public class CInformation : DataControllerBase
{

//--------------------------------------------------------------
#region メンバー変数


	// Modelインスタンス;
	private ModMasterInformation	userInfo;

#endregion

//--------------------------------------------------------------
#region 初期化


	public CInformation()
	{
		userInfo = new ModMasterInformation();
	}


#endregion

//--------------------------------------------------------------
#region メンバー関数

	/// <summary>
	/// お知らせ取得処理;
	/// </summary>
    public List<CIMstInformation> getUserInformations()
    {
        // お知らせ取得;
        string orderColumn = "priority";
        string queryWhere = string.Empty;

        List<CIMstInformation> returnValues = new List<CIMstInformation>();

        List<MstInformation> dataSet = userInfo.FindAll(queryWhere, orderColumn, "DESC");


        foreach (MstInformation setValue in dataSet)
        {
            CIMstInformation resultValues = new CIMstInformation();
            resultValues.SetValues(setValue);
            returnValues.Add(resultValues);
        }

        // 日付を終えていないお知らせだけ取得するように変更;
        DateTime nowTime = DataCommon.GetNowDateTime();
        // Beginner-banner rows are always dropped here, because CheckBeginnerBanner adds them back
        // under its own rule. Other rows stay only when date_from <= now < date_to: with from
        // 10:00 and to 12:00, a notice is kept at 11:59 and dropped at 12:00.
        returnValues.RemoveAll(a =>
        {
            if (a.type == (int)information_type.BEGINNER_ITEM) return true;

            DateTime from = DateTime.Parse(a.date_from);
            DateTime to = DateTime.Parse(a.date_to);

            return !((from.Ticks <= nowTime.Ticks) && (nowTime.Ticks < to.Ticks));
        });

        // 新規バナーチェック;
        returnValues.AddRange(CheckBeginnerBanner());



        // 優先度で並び順を降順にする;
        returnValues.Sort((a, b) => b.priority - a.priority);

        // The list was re-sorted by priority, highest first, so the appended banners sit among the
        // other notices rather than at the end.
        return returnValues;
    }


    /// <summary>
    /// 新規さん向けバナーチェック
    /// </summary>
    private List<CIMstInformation> CheckBeginnerBanner()
	{

		List<CIMstInformation> returnData = new List<CIMstInformation>();

		SceneBase nowScene  = CachedMonoSingleton<SceneManager>.instance.getNowScene();

		CUser cUser = new CUser();
		// Banners are added only inside the profile callback, so the returned list holds just what
		// that callback added before getUserProfile returned.
		cUser.getUserProfile(nowScene,(CIUserProfile result)=>
			{
				string createTime = result.create_time;
				DateTime nowDate = DataCommon.GetNowDateTime();

				// Registration at day 1 09:00 keeps banners visible through day 8 09:00, since the
				// comparison below includes equality.
				DateTime dt = Convert.ToDateTime(createTime);

				// 登録から一週間以内のみ表示;
				if (dt.AddDays(7).CompareTo(nowDate) >= 0)
		        {

					string queryWhere = "type = " + (int)information_type.BEGINNER_ITEM;
					List<MstInformation> dataSet = userInfo.FindAll(queryWhere, null, "ASC");
					
					dataSet.ForEach(obj =>
						{
	                        CIMstInformation resultValues = new CIMstInformation();
							resultValues.SetValues(obj);
							returnData.Add(resultValues);
						});

                
        		}
			}
		);

		return returnData;
    }
    #endregion
}
