/*
 * Shows the screen offered after an avatar mission clears: a "next story" button and an optional
 * special-story button, whose click handlers are swapped in by the Set methods. Awake installs
 * no-op handlers and default captions. SetSpectial reveals the special button and labels it from
 * the bonus episode's master data and the user's album record. SetNormal hides the special button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClearAvatarMission : MonoBehaviour {

    public BuyAvatarUI BuyUIPrefab;

    //ストーリー購入ボタン
    private StoryBuyButton Spectial;
    //ストーリー購入ボタン
    private StoryBuyButton Normal;

    //通常ボタンクリック時
    private System.Action NormalEvent;
    //スペシャルボタンクリック時
    private System.Action SpecialEvent;

    /// <summary>
    /// 次のストーリーへボタン
    /// </summary>
    public Button NextButton;
    /// <summary>
    /// スペシャルボタン
    /// </summary>
    public Button SpesialButton;
    
    void Awake()
    {
        Spectial = transform.FindChild("Special").GetComponent<StoryBuyButton>();
        Normal = transform.FindChild("Normal").GetComponent<StoryBuyButton>();
        // These no-op defaults let the click listeners below call NormalEvent and SpecialEvent
        // without a null check, even before any Set method runs.
        NormalEvent = () => { };
        SpecialEvent = () => { };

        // The listeners call through the fields, not the actions passed in. That way, later Set
        // calls change what a click does without re-registering listeners.
        NextButton.onClick.AddListener(() => 
        {
            NormalEvent();
        });

        SpesialButton.onClick.AddListener(() =>
        {
            SpecialEvent();
        });

        NextButton.GetComponentInChildren<Text>().text = "エピソードの\n続きを読む";
        SpesialButton.GetComponentInChildren<Text>().text = "Men’s Storyを\n読む";
    }

    /// <summary>
    /// プレミアムストーリー情報取得
    /// </summary>
    /// <param name="name">商品名</param>
    /// <param name="title">タイトル</param>
    /// <param name="buttonText">ボタン文言</param>
    /// <param name="Detail">詳細情報</param>
    /// <param name="icon">アイコン</param>
    public void SetSpectial(string name, string title, string buttonText, CIMstShop Detail, UnityEngine.Sprite icon,System.Action normalEvent,System.Action specialEvent)
    {
        SpesialButton.gameObject.SetActive(true);
        this.NormalEvent = normalEvent;
        this.SpecialEvent = specialEvent;

        NextButton.GetComponentInChildren<Text>().text = "本編の次の\nストーリーを読む";

        var spestr = "Men’s Storyを\n読む";

        // The bonus id is formatted into a query condition string, and the same string is reused
        // for both the episode master lookup and the album lookup.
        var bonuscharaid = "id =" + Detail.bonus_id;
        var bonusData = DataControllerBase.GetMasterEpisode(bonuscharaid);
        // If the episode is not found, the caption keeps the default "Men’s Story" text.
        if (bonusData.Count > 0)
        {
            var albumDB = new ModUserAlbum();
            var albumData = albumDB.FindAll(bonuscharaid, null, "ASC");
            if (albumData.Count > 0)
            {
                // The first album row decides the wording. A status of 0 gives the "もう一度読む"
                // caption, and any other status, or no album row at all, gives "を読む".
                if (albumData[0].status == 0)
                {
                    spestr = bonusData[0].name + "\nをもう一度読む";
                }
                else
                {
                    spestr = bonusData[0].name + "\nを読む";
                }
            }
            else
            {
                spestr = bonusData[0].name + "\nを読む";
            }
        }

        SpesialButton.GetComponentInChildren<Text>().text = spestr;
    }

    /// <summary>
    /// 通常ストーリー情報設定
    /// </summary>
    /// <param name="name">商品名</param>
    /// <param name="title">タイトル</param>
    /// <param name="buttonText">ボタン文言</param>
    /// <param name="Detail">詳細情報</param>
    /// <param name="icon">アイコン</param>
    public void SetNormal(string name, string title, string buttonText, CIMstShop Detail, UnityEngine.Sprite icon, System.Action normalEvent)
    {
        this.NormalEvent = normalEvent;
        // Hiding the special button here means only NextButton stays clickable. SpecialEvent keeps
        // whatever it was set to before.
        SpesialButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// メッセージ設定
    /// </summary>
    /// <param name="message">メッセージ</param>
    public void SetMessage(string message)
    {
        // The Message child is activated here, as it may start out hidden.
        var Msg = transform.FindChild("Message").GetComponent<Text>();
        Msg.gameObject.SetActive(true);
        Msg.text = message;
    }
}
