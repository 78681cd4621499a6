/*
 * Builds the reward-tier list for the mini-game ranking screen from master data, then waits until
 * every tier's icon has loaded before ending the screen effect. For each tier, Start follows the
 * present id to a present row, then to a reward row, and picks the display name and the "x N個"
 * quantity text by reward type. It also builds a thumbnail URL and instantiates one
 * MiniGameRankingItemElement per tier. The LoadElement coroutine polls each element's LOAD flag in
 * order. PushGameTop destroys the elements before leaving for the game menu.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ミニゲームのランキング報酬アイテムをロード・表示させる
/// </summary>
public class MiniGameRankingItem : MonoBehaviour
{
    // エレメント
    public MiniGameRankingItemElement	rankItemElement;

    // アイテムを作るオブジェクト
    public GameObject		rankingItemList;

    // エレメントのリスト
    private List<MiniGameRankingItemElement> m_ElementList;

    // 同時ロード数
    private const int		m_show_scroll_num = 6;
    /// <summary>
    /// Reward tiers, each with a rank range and the present id that leads to its reward.
    /// </summary>
    private List<CIMstGameRankReward> mRankReward;
    
    private List<CIMstReward> rewardList;
    private string iconId				= string.Empty;

    private string iName				= string.Empty;
    
    private List<CIMstFurniture> gFurniture;
    private List<CIMstClothing> gClothing;
    private List<CIMstVoice> voiceList;
    private List<CIMstStill> stillList;
    private List<CIMstEpisode> episodeList;
    private List<CIMstItem> itemList;
    private List<CIMstPresent> gPresent;
    
    #region MonoBehaviour functions

    void Start()
    {
        // 初期化
        m_ElementList = new List<MiniGameRankingItemElement>();
        
        mRankReward = new List<CIMstGameRankReward>();
        rewardList = new List<CIMstReward>();        
        
        // The list created just above is replaced by the query result, so that earlier instance is
        // never used.
        mRankReward				= DataControllerBase.GetMasterGameRankReward (rankItemElement);
        for (int i = 0; i < mRankReward.Count; i++) {
            gPresent = new List<CIMstPresent>();            
            // Only the first row of each present and reward query is read, so every tier needs at
            // least one matching present and reward row, or indexing [0] throws.
            gPresent = DataControllerBase.GetMasterPresent (rankItemElement, "present_id = " + mRankReward[i].present_id);
            rewardList = DataControllerBase.GetMasterReward (rankItemElement,"reward_id = " + gPresent[0].reward_id);
            // The scroll threshold comes from m_show_scroll_num: with 6 or fewer tiers the
            // scrollbar is hidden and the ScrollRect is disabled. The check runs again on every
            // tier, but it gives the same result each time.
            if (mRankReward.Count <= m_show_scroll_num){
                transform.FindChild("ItemList/Scrollbar").gameObject.SetActive(false);
                transform.FindChild("ItemList/ScrollViev").GetComponent<UnityEngine.UI.ScrollRect>().enabled=false;
            }            
            // rValue stays 0 for every reward type and is only passed to MakeThumbUrl.
            int rValue = 0;
            string _value = string.Empty;
            // Types 1, 2, 3, 5 and 6 take the name from their own master table by reward id, type
            // 4 from the episode table, 7 to 11 use fixed names, and 12 uses an empty name. Types 4, 5
            // and 12 leave the quantity text empty; the others show the reward value, for example
            // "x 3個" for a value of 3.
            switch(rewardList[0].type){
                case 1:
                    gClothing = new List<CIMstClothing>();
                    gClothing = DataControllerBase.GetMasterClothing (rankItemElement,"id = "+rewardList[0].id);
                    iName = gClothing[0].name;                    
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 2:
                    gFurniture = new List<CIMstFurniture>();
                    gFurniture = DataControllerBase.GetMasterFurniture (rankItemElement,"id = "+rewardList[0].id);
                    iName = gFurniture[0].name;                    
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 3:
                    voiceList = new List<CIMstVoice>();
                    voiceList = DataControllerBase.GetMasterVoice (rankItemElement,"id = "+rewardList[0].id);
                    iName = voiceList[0].name;           
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 4:
                    episodeList = new List<CIMstEpisode>();
                    // This episode lookup is the only one here that takes no owner argument.
                    episodeList = DataControllerBase.GetMasterEpisode ("id = "+rewardList[0].id);
                    iName = episodeList[0].name;      
                break;
                case 5:
                    stillList = new List<CIMstStill>();
                    stillList = DataControllerBase.GetMasterStill (rankItemElement,"id = "+rewardList[0].id);
                    iName = stillList[0].name;         
                break;
                case 6:
                    itemList = new List<CIMstItem>();
                    itemList = DataControllerBase.GetMasterItem (rankItemElement,"id = "+rewardList[0].id);
                    iName = itemList[0].name;         
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 7:                    
                    iName = "スター";                    
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 8:
                case 9:
                    iName = "ジュエル";                    
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                case 10:
                case 11:
                    iName = "ストーリーチケット";                    
                    _value = string.Format ("x {0}個", rewardList[0].value);
                break;
                // iName is a field shared by all tiers, so a type 12 tier sets it to empty rather
                // than keeping the name the previous tier set.
                case 12:
                    iName = string.Empty;
                break;
            }
            // The thumbnail is addressed by reward id and type; the resulting string is later
            // passed to LoadSprite by the element.
            iconId = Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(rewardList[0].id,rewardList[0].type,rValue);
            AddRankingItemElement(mRankReward[i].rank_from, mRankReward[i].rank_to, iconId, iName, _value);
        }

        // ロード待機開始
        StartCoroutine(LoadElement());
    }

    /// <summary>
    /// プレイヤー情報ロード終わるまでロード待機
    /// </summary>
    /// <returns></returns>
    private IEnumerator LoadElement()
    {
        // Waits on element 0 until its LOAD clears, then element 1, and so on. Each check follows
        // a yield, so three loaded elements still take at least three frames. With no elements the
        // loop is skipped and the effect ends at once.
        int load_num = 0;
        
        while (load_num < m_ElementList.Count)
        {
            yield return null;
            
            if (!m_ElementList[load_num].LOAD)
            {
                load_num++;
            }
        }
        
        // 画面エフェクトを終了
        Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
    }

    //-----------------------------------------------------------------
    #endregion

    #region UIRankingScroll Functions

    #region ボタンから呼び出される系統

    public void PushGameTop()
    {
        // Presses during a scene change are ignored, so the list is not released twice and no
        // second transition starts.
        if (Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange) { return; }
        // ロードアセットが管理してる可能性があるので破棄しておく
        ReleaseList();
        
        // ボタン押下SE
        Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.BUTTON_OK);
        
        Core.Base.CachedMonoSingleton<AppManager>.instance.menu_btn_game ();
    }

    #endregion

    #region リスト管理

    // リストの全要素解放
    private void ReleaseList()
    {
        if (m_ElementList.Count == 0) { return; }

        GameObject	_delete_object = null;
        // Takes the first element, unlinks it, then destroys its GameObject. Unity's Destroy takes
        // effect at the end of the frame, so the object stays visible until then.
        while (m_ElementList.Count > 0)
        {
            _delete_object = m_ElementList[0].gameObject;
            
            m_ElementList.Remove(m_ElementList[0]);
            
            Destroy(_delete_object);
        }
    }

	private void AddRankingItemElement(int rankFrom, int rankTo, string icon, string itemName, string value)
    {
		// アイテムを生成
		MiniGameRankingItemElement rankingItemElement = Instantiate(rankItemElement) as MiniGameRankingItemElement;

		// 親を登録
		rankingItemElement.transform.SetParent(rankingItemList.transform);

		// 大きさ直す
		rankingItemElement.transform.localScale    = Vector3.one;
		// SetParent keeps the world transform by default, so scale and position are reset to fit
		// the list's own space.
		rankingItemElement.transform.localPosition = Vector3.zero;

        // 表示内容をセット
        rankingItemElement.SetRankingItemElement(rankFrom, rankTo, icon, itemName, value);

        // リストに登録
        m_ElementList.Add(rankingItemElement);
    }

    #endregion
    #endregion
}
