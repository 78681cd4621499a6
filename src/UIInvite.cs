/*
 * Popup content for invitations. It fetches the player's own invitation code and any code already
 * entered, shows the code, and wires buttons to copy it, enter a friend's code, or share it by
 * LINE, Twitter, Facebook, store review and e-mail. All set-up happens in Start. The share
 * handlers are lambdas that capture the local code variable, so they read its value at click time.
 * The review and mail buttons are arranged by platform.
 */
using System;
using Core.Atlas;
using Core.Base;
using Core.Utility;
using UnityEngine;
using UnityEngine.UI;

public class UIInvite : PopupContentBase
{
    public Image Banar;
    public Text MyCode;
    public Button CodeCopy;
    public Button InputCode;
    public Button BtnLine;
    public Button BtnTwitter;
    public Button BtnFB;
    public Button BtnRevue;
    public Button BtnMail;
    public Sprite SpriteReview1;
    public Sprite SpriteReview2;
    public Sprite SpriteReview3;

    public float Height = 1000;
    /// <summary>
    /// Popup height reported to the base class, taken from the inspector-set Height.
    /// </summary>
    public override float ContentHeight { get { return Height; } }
    /// <summary>
    /// Prefab placed into the code entry popup; its InputField is looked up by a path that uses the
    /// clone's name.
    /// </summary>
    public PopupContentBase InputCodePrefab = null;

    private void Start()
    {
        CUser user = new CUser();

        string InvitationConde = null;
        string InvitedCode = null;
        user.getUserProfile(this, (CIUserProfile result) =>
        {
            InvitationConde = result.invitation_code;
            InvitedCode = result.invited_code;
        });

        MyCode.text = InvitationConde;

        CodeCopy.onClick.AddListener(() =>
        {
            // Copies the displayed code text, then confirms with a close-only popup.
            Clipboard.clipBoard = MyCode.text;
            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "招待コードをコピーしました。", string.Empty, null, null, null);
        });

        // The entry button appears only when no invited code is recorded for this player.
        if (string.IsNullOrEmpty(InvitedCode))
        {
            InputCode.gameObject.SetActive(true);
        }
        else
        {
            InputCode.gameObject.SetActive(false);
        }

        InputCode.onClick.AddListener(() =>
        {
            UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL, "招待コードを入力", string.Empty, InputCodePrefab, null, null);
            // The path depends on the prefab being named InputInviteCode, because instantiation
            // adds (Clone) to the object name.
            InputField InputF = popup.transform.FindChild("ContentRoot/InputInviteCode(Clone)/InputField").GetComponent<InputField>();
            UICommonButton btn_ok = popup.addButton("OK", AtlasTable._Common.ecommon.common_btn_m_red, 0.0f, 0, new UICommonButton.ButtonAction(() =>
            {
                if (InputF != null)
                {
                    string tempString = InputF.text;
                    // On a non-null result a success popup opens and the entry button is hidden; a
                    // null result shows nothing here.
                    user.registInvitation(this, tempString, (CIRegistInvitation result) =>
                    {
                        if (result != null)
                        {
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "招待コード入力成功", "招待コードを受け付けました。\n招待特典はプレゼントBOXに送られました。", null, null, null);
                            InputCode.gameObject.SetActive(false);
                        }
                    }, null);
                }
                return true;
            }));
        });

        BtnLine.onClick.AddListener(()=> {
            // The player's code fills the {0} placeholder, and the whole text is URL-escaped into
            // the LINE message link.
            string shareText = string.Format("「運命の恋をしたオトナたち」で恋愛ゲームを楽しもう！\n" +
                     "山田太郎さん、鈴木次郎さんなど豪華声優陣の甘いボイスが聞ける！\n" +
                     "招待コード入力でジュエルがもらえるよ！→【{0}】\n" +
                     "Android：https://play.google.com/store/apps/details?id=com.example.DatingSimulation\n" +
                     "iOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8\n", InvitationConde);
            Debug.Log(shareText);
            string url = "http://line.me/R/msg/text/?"+WWW.EscapeURL(shareText);
            Application.OpenURL(url);
        });

        BtnTwitter.onClick.AddListener(()=> {
            // Same pattern with a shorter text, placed into a tweet intent link.
            string shareText = string.Format("「運命の恋をしたオトナたち」で恋愛してね。招待コード入力でジュエルがもらえるよ！→【{0}】\n" +
                     "Android：https://play.google.com/store/apps/details?id=com.example.DatingSimulation\n" +
                     "iOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8", InvitationConde);
            Debug.Log(shareText);
            string url = "http://twitter.com/intent/tweet?text="+WWW.EscapeURL(shareText);
            Application.OpenURL(url);
        });

        BtnFB.onClick.AddListener(() =>
        {
            string url = string.Empty;
            // GOOGLE and RAKUTEN share the Android store link, while APPLE and every other
            // platform use the iOS one; both links are already percent-encoded.
            switch (Utiles.getPlatformType())
            {
                case platform.GOOGLE:
                case platform.RAKUTEN:
                    url = "http://www.facebook.com/sharer/sharer.php?u=https%3a%2f%2fplay%2egoogle%2ecom%2fstore%2fapps%2fdetails%3fid%3dcom%2eexample%2eDatingSimulation";
                    break;
                case platform.APPLE:
                default:
                    url = "http://www.facebook.com/sharer/sharer.php?u=https%3a%2f%2fitunes%2eapple%2ecom%2fjp%2fapp%2fyun%2dmingno%2dlianwoshitaotonatachi%2fid1026408494%3fl%3dja%26ls%3d1%26mt%3d8";
                    break;
            }

            Application.OpenURL(url);
        });

        platform m_Platform = Utiles.getPlatformType();
        // Picks the review button's sprite per platform; on RAKUTEN the review button is hidden
        // and the mail button rejoins its layout group, so the group positions it.
        switch (m_Platform)
        {
            case platform.APPLE:
                BtnRevue.transform.GetComponent<Image>().sprite = SpriteReview2;
                break;
            case platform.GOOGLE:
                BtnRevue.transform.GetComponent<Image>().sprite = SpriteReview3;
                break;
            case platform.RAKUTEN:
                //レビューを消してメールを真ん中にする
                BtnRevue.gameObject.SetActive(false);
                BtnMail.GetComponent<LayoutElement>().ignoreLayout = false;
                break;
            default:
                BtnRevue.transform.GetComponent<Image>().sprite = SpriteReview1;
                break;
        }
        BtnRevue.onClick.AddListener(() =>
        {
            // The review button opens whichever store Utiles.OpenPlatformStore selects.
            Utiles.OpenPlatformStore();
        });

        BtnMail.onClick.AddListener(()=> {
            string subject = "ゲーム★「運命の恋をしたオトナたち」を紹介します。";
			string body = string.Format("「運命の恋をしたオトナたち」の招待です。\n\n" +
                "『運命の恋をしたオトナたち』は、過去に偶然出会ったことのある二人が、\n" +
                "あることがきっかけで再会した時、導かれるように運命の恋に落ちる。\n" +
                "誰もが一度は憧れる“オトナの恋”が経験できる女性向け恋愛シミュレーションゲームです。\n\n" +
                "そんな恋愛してみませんか？\n\n" +
                "招待コードはこちら【{0}】\n\n" +
                "アプリダウンロードはこちらから\n" +
                "Android：https://play.google.com/store/apps/details?id=com.example.DatingSimulation\n" +
                "iOS：https://itunes.apple.com/jp/app/yun-mingno-lianwoshitaotonatachi/id1026408494?l=ja&ls=1&mt=8\n", InvitationConde);
            Debug.Log(body);
            string to = String.Empty;

            // The recipient is left empty; the subject and body are escaped with Utiles.escape
            // before being joined into the mailto link.
            Application.OpenURL("mailto:" + to +
                "?subject=" + Utiles.escape(subject) +
                "&body=" + Utiles.escape(body));
        });
    }
}
