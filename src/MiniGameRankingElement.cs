/*
 * Fills one row of the mini-game ranking, either for the local player or for another player, and
 * loads that row's avatar face. A caller first picks a mode with SetPlayerRankingElement or
 * SetOtherRankingElement, then calls LoadAvater with the same mode, and can poll LOADING and END
 * until the icon has arrived. Reset returns the row to a blank state so it can be reused. The mode
 * flag, the avatar id list and the sprite flag are shared between these calls and the asynchronous
 * avatar callbacks.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// RankingElement
/// </summary>
public class MiniGameRankingElement : MonoBehaviour
{
    public enum TEXT
    {
        NAME = 0,       // 名前
        TITLE_RANK,     // 称号ランク
        RANK,           // ランク
        NUM,
    }

    // Sprite
    public Sprite playerBanner;
    public Sprite otherBanner;
    public Sprite player_rank;
    public Sprite other_rank;

    // Image
    public Image _rank_bar;
    public Image _icon;
    public Image _rank_icon;

    // Text
    public Text[] _text;

    /// <summary>
    /// Avatar ids for another player's face, filled by SetOtherRankingElement and passed to the
    /// loader in LoadAvater; it is created in Awake, so Reset and SetOtherRankingElement need Awake
    /// to have run first.
    /// </summary>
    private List<string> m_AvaterList;

    private readonly Color m_player_point_color = new Color(0.4f, 0.0f, 0.07f);

    private bool m_EndFlag;         // 読み込み状態

    private bool m_LoadFlag;        // ロード中のフラグ
    public bool LOADING
    {
        get { return m_LoadFlag; }
    }

    public bool END
    {
        get { return m_EndFlag; }
    }

    private bool m_Player;          // プレイヤー

    /// <summary>
    /// Gate for another player's avatar callback: Reset clears it and SetOtherRankingElement sets
    /// it, so a load that finishes after Reset and before the row is refilled does not write a
    /// stale face into the icon.
    /// </summary>
    private bool m_SpriteFlag;      // フラグ

    // Incremented by Reset so a callback can tell whether the row was reused after its load began.
    private int m_LoadGeneration;
    public bool SPRITE
    {
        get { return m_SpriteFlag; }
        set { m_SpriteFlag = value; }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Clearing the load flags here means a reused row reports neither LOADING nor END until
        // LoadAvater is called again.
        m_EndFlag       = false;

        // フラグもリセットしないと重複してしまう
        m_LoadFlag      = false;
        m_SpriteFlag    = false;
        m_LoadGeneration++;

        // 初期化を戻す
        if (!m_Player)
        {
            _text[(int)TEXT.NAME].text = string.Empty;
            _text[(int)TEXT.TITLE_RANK].text = string.Empty;
            _text[(int)TEXT.RANK].text = string.Empty;

            _rank_icon.color = m_player_point_color;
        }

        // アバターリストをリセット
        if (m_AvaterList.Count > 0)
        {
            // Empties the list by removing the first entry until none remain; without this,
            // SetOtherRankingElement would append the new avatar ids after the old ones.
            while (m_AvaterList.Count > 0)
            {
                m_AvaterList.Remove(m_AvaterList[0]);
            }
        }

        // スプライトをnullに
        if (_icon.sprite && !m_Player)
        {
            _icon.sprite = null;
        }
    }

	/// <summary>
	/// プレイヤーランキングまとめてセットする
	/// </summary>
	/// <param name="name">文字列</param>
	/// <param name="titleRanking">ランキング</param>
	/// <param name="score">ランキングのスコ</param>
	public void SetPlayerRankingElement(string name, int titleRanking, int score, string noRankStr = null)
    {
        // フラグを立てる
        m_Player = true;

        // テキストセット
        _text[(int)TEXT.NAME].text          = name;
		// A rank of zero or below shows "--" for both rank and points, and the score is ignored;
		// noRankStr replaces only the rank text. For example, rank 3 with score 120 shows "3位" and
		// "120pt" in yellow rich text, while rank 0 shows "--位" and "--pt".
		if (titleRanking <= 0) {
			_text[(int)TEXT.TITLE_RANK].text	= noRankStr ?? string.Format("<color=#ffff00>{0}位</color>", "--");
			_text[(int)TEXT.RANK].text			= string.Format ("<color=#ffff00>{0}pt</color>", "--");
		} else {
			_text[(int)TEXT.TITLE_RANK].text	= string.Format ("<color=#ffff00>{0}位</color>", titleRanking);
			_text[(int)TEXT.RANK].text			= string.Format ("<color=#ffff00>{0}pt</color>", score);
		}
        // プレイヤーの色セット
        _rank_bar.sprite                    = playerBanner;
        _rank_icon.color                    = m_player_point_color;
        _rank_icon.sprite                   = player_rank;

		// アバターをセット
		MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female
		, (spr) => 
		{
			// Unity reports a destroyed component as equal to null, so this drops a callback that
			// arrives after the row has been destroyed.
			if (null == _icon) { return; }

			_icon.sprite = spr;
		}
		);
    }

    /// <summary>
    /// その他ランキングまとめてセットする
    /// </summary>
    /// <param name="name">文字列</param>
    /// <param name="titleRanking">称号ランキング</param>
    /// <param name="ranking">獲得エール量</param>
    /// <param name="avatarList">アバターリスト</param>
    public void SetOtherRankingElement(string name, int titleRanking, int ranking, List<string> avatarList)
    {
        // フラグを立てる
        m_Player     = false;
        // Re-enables the avatar callback that Reset disabled.
        m_SpriteFlag = true;

        // テキストセット
        _text[(int)TEXT.NAME].text           = name;
        _text[(int)TEXT.TITLE_RANK].text     = string.Format("<color=#ffff00>{0}位</color>", titleRanking);
        _text[(int)TEXT.RANK].text           = string.Format("<color=#ffff00>{0}pt</color>", ranking);
        
        _rank_bar.sprite                     = otherBanner;
        _rank_icon.color                     = Color.white;
        _rank_icon.sprite                    = other_rank;

        // Appends to m_AvaterList without clearing it, so Reset has to run between two uses of the
        // same row.
        for (int i = 0; i < avatarList.Count; i++)
        {
            m_AvaterList.Add(avatarList[i]);
        }
    }

    /// <summary>
    /// Sets LOADING and clears END, then starts an asynchronous load. The callback keeps the old
    /// sprite when the loaded one is null, and then reports completion by setting END and clearing
    /// LOADING.
    /// </summary>
    public void LoadAvater(bool player)
    {
        m_LoadFlag = true;
        m_EndFlag  = false;

        if (player)
        {
            MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female
                , (spr) =>
                {
                    if (null == _icon) { return; }

                    // エラー回避
                    if (spr)
                    {
                        _icon.sprite = spr;
                    }

                    m_EndFlag = true;
                    m_LoadFlag = false;
                }
            );
        }
        else
        {
            int loadGeneration = m_LoadGeneration;
            MonoSingleton<AvatarManager>.instance.LoadOthersFaceAvatarIcon(AvatarManager.eBaseType.female, m_AvaterList, null, (spr) =>
                {
                    if (null == _icon) { return; }
                    // Skips the whole callback, including the END and LOADING updates, when the
                    // row was reset after this load began.
                    if (!m_SpriteFlag || loadGeneration != m_LoadGeneration) { return; }

                    // エラー回避
                    if (spr)
                    {
                        _icon.sprite = spr;
                    }

                    m_EndFlag = true;
                    m_LoadFlag = false;
                }, true
            );
        }

    }

    #region MonoBehaviour functions

    /// <summary>
    /// Awake関数
    /// </summary>
    void Awake()
    {
        m_AvaterList    = new List<string>();

        m_LoadFlag      = false;
        // Starts with the callback gate open, so LoadAvater(false) works on a fresh row before any
        // Reset.
        m_SpriteFlag    = true;
    }

    #endregion
}
