/*
 * Binds one daily-mission row: SetUI stores the list number and mission, resolves the reward
 * through a present lookup then a reward lookup, and starts a manager coroutine that later fills
 * the current and target counts. The clear flag and cover are only settled when that callback
 * runs, so CLEAR stays false until then. SetPushAction wires the tap handler and SetSprite swaps
 * this object's Image.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyMissionContent : MonoBehaviour
{
	public GameObject _clear_cover;		//!< クリアのカバー
	public UINumSetManager _count;		//!< クリアカウント
	public UINumSetManager _max_count;	//!< ミッションに必要なカウント
    public Button _button;              //!< 選択ボタン
	int m_ListNumber = 0;				//!< ボタンリストの番号番目
	bool m_Clear = false;				//!< クリアしているか
	CIMstReward m_reward;				//!< ミッション報酬
	CIUserDailyMission m_MissionInfo;	//!< ミッション情報

    /// <summary>
    /// クリアしているか
    /// </summary>
	public bool CLEAR{ get { return m_Clear; } }

    /// <summary>
    /// ミッション情報
    /// </summary>
	public CIUserDailyMission MISSION_INFO { get { return m_MissionInfo; } }

    /// <summary>
    /// ミッション報酬
    /// </summary>
	public CIMstReward MISSION_REWARD { get { return m_reward; } }

    /// <summary>
    /// LineBannerの画像設定
    /// </summary>
	public void SetSprite (Sprite spr)
	{
		gameObject.GetComponent<Image>().sprite = spr;
	}

    /// <summary>
    /// リストの番号を取得します
    /// </summary>
	public int NUMBER{ get { return m_ListNumber; }}

    /// <summary>
    /// UI設定処理
    /// </summary>
    /// <param name="mission">ミッション情報</param>
    /// <param name="number">リストの番号</param>
    public void SetUI(CIUserDailyMission mission, int number)
    {
        m_ListNumber = number;
        // Reset first so CLEAR reads false until the coroutine callback decides it again.
        m_Clear = false;
		m_MissionInfo = mission;
		m_reward = GetReward((int)m_MissionInfo.present_id);

        StartCoroutine(DailyMissionManager.instance.GetMissionFromType((MISSION_TYPE)m_MissionInfo.mission_type, (res) => {

            _count._count = res != null ? (int)res.user_mission_value : 0;
            _max_count._count = m_MissionInfo.master_mission_value;

            // Reaching the target exactly counts as cleared: 5 of 5 sets the flag, 4 of 5 leaves
            // it false.
            if (_count._count >= _max_count._count)
            {
                m_Clear = true;
            }
            _clear_cover.gameObject.SetActive(m_Clear);
        }));
    }

    /// <summary>
    /// リワード情報を取得します
    /// </summary>
    /// <param name="present_id">プレゼントID</param>
    /// <returns>ミッション報酬</returns>
    CIMstReward GetReward(int present_id)
	{
        // Only the first match of each query is used; if either lookup finds nothing, an error is
        // logged and null is returned, so MISSION_REWARD may be null.
        var presents = DataControllerBase.GetMasterPresent(this, "present_id = " + present_id);
        if (presents.Count > 0)
        {
            var rewards = DataControllerBase.GetMasterReward(this, "reward_id = " + presents[0].reward_id);
            if (rewards.Count <= 0)
            {
                Debug.LogError("該当するリワード情報がありません");
                return null;
            }
            return rewards[0];
        }
        else
        {
            Debug.LogError("プレゼント情報がありません");
            return null;
        }            
	}

    /// <summary>
    /// 押されたときのアクションを設定
    /// </summary>
    public void SetPushAction(System.Action push_action)
    {
        // Each call adds another listener, so calling twice runs both actions on one tap.
        _button.onClick.AddListener(() =>
        {
            push_action();
        });
    }
}
