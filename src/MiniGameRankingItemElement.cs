/*
 * One row of the ranking reward list. It shows the rank range, the item name and the amount, and
 * loads the item icon asynchronously. LOAD is true from Awake until the icon load callback runs,
 * which lets MiniGameRankingItem wait for every row.
 */
using UnityEngine;
using Core.Base;
using UnityEngine.UI;

/// <summary>
/// ランキング報酬を表示させる
/// </summary>
public class MiniGameRankingItemElement : MonoBehaviour
{
    public enum TEXT
    {
        TitleItemTextFrom           = 0,   /// 第1位  
        TitleItemTextTo             = 1,   /// 第10位     
        NAME,       /// アイテム名 
        VALUE,        /// 獲得数
        NUM,
    }

    // テキスト
    public Text[] _text;

    // 画像
    public Image		_icon;

    // ロード中のフラグ
    private bool	m_LoadFlag;
    public bool LOAD
    {
        get { return m_LoadFlag; }
    }

    /// <summary>
    /// データを元にステート
    /// </summary>
    /// <param name="rankFrom">開始順位</param>
    /// <param name="rankTo">終了順位</param>
    /// <param name="icon">アイコン</param>
    /// <param name="itemName">アイテム名</param>
    /// <param name="value">獲得数</param>
    public void SetRankingItemElement (int rankFrom, int rankTo, string icon, string itemName, string value)
    {
        // Rank 1 to 10 becomes "1位～" in the from text and "10位" in the to text.
        _text[(int)TEXT.TitleItemTextFrom].text = string.Format ("{0}位", rankFrom)+"～";
        _text[(int)TEXT.TitleItemTextTo].text   = string.Format ("{0}位", rankTo);

        _text[(int)TEXT.NAME].text              = itemName;
        _text[(int)TEXT.VALUE].text             = value;

        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(icon
        , (sprite) =>
        {
            // スプライトの読み込みができていたら
            if (sprite != null)
            {
                // スプライトを変える
                _icon.sprite = sprite;
            }

            // Cleared even when the sprite failed to load, so the waiting loop in
            // MiniGameRankingItem still moves past this row; the icon keeps its previous sprite in
            // that case.
            m_LoadFlag = false;
        }
        );
    }

    void Awake()
    {
        // Awake runs during Instantiate for an active prefab, so the flag is already set before
        // SetRankingItemElement starts the load.
        m_LoadFlag = true;
    }
}
