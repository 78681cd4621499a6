/*
 * Fills the event settings popup with navigation, help and opening-replay buttons. Init hides the
 * three navigation buttons, requests the help list, and wires the help and opening buttons. Each
 * SetActive method shows one navigation button and wires its move. All handlers share ActionFlg:
 * the first click sets it, later clicks return at once, and only Init or opening the top help list
 * clears it. Help is three levels deep: top entries with parent_id 0, their children, and a text
 * page, each with a back button that rebuilds the level above. SetPop must supply the popup before
 * any click, since the handlers close it.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Sound;

/// <summary>
/// イベントメニュー
/// 歯車メニューからの設定
/// </summary>
public class EventMenu : PopupContentBase
{
    //ボタン
    [Tooltip("マイイベントページ")]
    public UnityEngine.UI.Button BtnEventMyPage;
    [Tooltip("イベントトップ")]
    public UnityEngine.UI.Button BtnEventTop;
    [Tooltip("マイページ")]
    public UnityEngine.UI.Button BtnMyPage;
    [Tooltip("ヘルプ")]
    public UnityEngine.UI.Button BtnHelp;
    [Tooltip("オープニング再生")]
    public UnityEngine.UI.Button BtnPlayOP;
    [Tooltip("ヘルプ")]
    private UIPopupWindow Content;

    //ヘルプ
    [Tooltip("イベントヘルププレハブ")]
    public Help_PopupContent HelpPopupPrefab;

    //ヘルプリスト
    [Tooltip("ヘルプ")]
    private List<CIMstHelp> MstHelpList;

    //戻るボタン
    [Tooltip("戻るボタン")]
    public Sprite BackBtn;

    private bool ActionFlg;

    /// <summary>
    /// Fixed content height returned through ContentHeight.
    /// </summary>
    private float contentHeight = 300f;
    public override float ContentHeight
    {
        get { return contentHeight; }
    }

    public void Init()
    {
        // Navigation buttons stay hidden unless a SetActive method turns them on.
        ActionFlg = false;
        BtnEventMyPage.gameObject.SetActive(false);
        BtnEventTop.gameObject.SetActive(false);
        BtnMyPage.gameObject.SetActive(false);

        //ヘルプを貰ってくる
        new CHelp().getHelp(this, 2, (List<CIMstHelp> result) =>
        {
            MstHelpList = result;
            return;
        });

        //ヘルプ
        BtnHelp.onClick.AddListener(() =>
        {
            if (ActionFlg)
            {
                return;
            }
            // Set before the menu closes, so a second tap during the switch is ignored.
            ActionFlg = true;

            Content.Close();
            MakePopup(MstHelpList);
            return;
        });


        //オープニング再生
        BtnPlayOP.onClick.AddListener(() =>
        {
            if (ActionFlg)
            {
                return;
            }
            ActionFlg = true;
           
            Content.Close();
            // The opening replay leaves the scene, so ActionFlg is left set.
            EventManager.instance.ChangeSceneToEventOP();
            return;
        });
    }

    public void SetPop(UIPopupWindow Content)
    {
        this.Content = Content;
    }

    public void SetActiveEventMyPage(System.Action BtnAct = null)
    {
        BtnEventMyPage.gameObject.SetActive(true);
        // Each call adds another listener; if called twice, both run, but the first sets ActionFlg
        // and the second returns.
        BtnEventMyPage.onClick.AddListener(() =>
        {
            if (ActionFlg)
            {
                return;
            }
            ActionFlg = true;
            // The caller's action runs first, then the sound, the scene change and the popup
            // close.
            if (BtnAct != null)
                BtnAct();
            //SE再生
            SoundManager.instance.sePlay(SEID.BUTTON_OK);

            //EventMyPage遷移
            EventManager.instance.ChangeSceneToEventMyPage();

            Content.Close();
            return;
        }
        );

    }

    public void SetActiveEventTop(System.Action BtnAct = null)
    {
        BtnEventTop.gameObject.SetActive(true);
        BtnEventTop.onClick.AddListener(() =>
        {
            if (ActionFlg)
            {
                return;
            }
            ActionFlg = true;
            if (BtnAct != null)
                BtnAct();
            //SE再生
            SoundManager.instance.sePlay(SEID.BUTTON_OK);

            //EventTop遷移
            EventManager.instance.ChangeSceneToEventTop();

            Content.Close();
            return;
        }
        );
    }

    public void SetActiveMyPage(System.Action BtnAct = null)
    {
        BtnMyPage.gameObject.SetActive(true);
        BtnMyPage.onClick.AddListener(() =>
        {
            if (ActionFlg)
            {
                return;
            }
            ActionFlg = true;
            if (BtnAct != null)
                BtnAct();
            //SE再生
            SoundManager.instance.sePlay(SEID.BUTTON_OK);

            //マイページ遷移
            AppManager.instance.menu_btn_mypage();

            Content.Close();
            return;
        });

    }



    /// <summary>
    /// ヘルプ画面を表示する
    /// </summary>
    /// <param name="HelpList"></param>
    public void MakePopup(List<CIMstHelp> HelpList)
    {

        //お知らせ以外のポップアップを作る
        int MakeCount = 0;
        List<CIMstHelp> HelpNewList = new List<CIMstHelp>();
        // Only parent_id 0 entries become top buttons, so MakeCount always equals
        // HelpNewList.Count.
        for (int i = 0; i < HelpList.Count; i++)
        {

            //親が0のOBJだけにする（お知らせはなくす）
            if (HelpList[i].parent_id == 0)
            {
                MakeCount++;
                HelpNewList.Add(HelpList[i]);
            }
        }

        //テンプレート取得
        HelpPopupPrefab = (Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal, null) as UIEventHeader).HelpPopupPrefab;

        //お知らせ以外のポップアップの数により大きさをかえる
        HelpPopupPrefab.Height = MakeCount * HelpPopupPrefab.ButtonSize + MakeCount * HelpPopupPrefab.Space;

        //表示	
        var Popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "ヘルプ", string.Empty, HelpPopupPrefab);
        Popup.GetContent().gameObject.SetActive(true);

        //初期化
        Popup.OnOpenAction += () =>
        {
            // Besides Init, this is where ActionFlg is cleared, so the menu and help buttons work
            // again once the list is open.
            ActionFlg = false;
            return;
        };

        //トランスフォーム
        var Group = Popup.transform.FindChild("ContentRoot/EventPopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
        var ScrollBar = Popup.transform.FindChild("ContentRoot/EventPopupHelp(Clone)/Scrollbar").gameObject;
        // Height is items × (ButtonSize + Space), and the scrollbar is hidden below 700; for
        // example, 4 items at 100 + 20 give 480.
        if (HelpPopupPrefab.Height < 700f)
        {
            ScrollBar.SetActive(false);
        }
        // Clones go under the template's parent so they sit in the same scroll content.
        var GroupParent = Group.transform.parent.gameObject;

        //分だけ作る
        for (var Count = 0; Count < MakeCount; Count++)
        {
            // The template button is cloned once per entry and destroyed after the loop, so only
            // the clones remain.
            var Work = Instantiate(Group) as GameObject;
            Work.transform.SetParent(GroupParent.transform);
            Work.SetActive(true);

            //タイトル
            Work.transform.FindChild("HelpMassage").GetComponent<UnityEngine.UI.Text>().text = HelpNewList[Count].title;

            //親idから対になる情報を探してくる
            var HelpParent = HelpNewList[Count];
            // Children are searched in the full list, not the filtered one.
            var HelpList2 = HelpList.FindAll(Item => Item.parent_id == HelpParent.id);

            //説明文がない場合
            if (HelpList2.Count == 0)
            {
                // Copied into a local inside the loop, so each listener keeps its own entry rather
                // than the shared loop variable.
                var Helptext = HelpNewList[Count];
                Work.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    MakePopUpDetailOnly2(Popup, Helptext, HelpList);
                    return;
                });
            }
            else
            {
                //説明文がある場合
                Work.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                {
                    MakePopDeatil2(Popup, HelpList2, HelpParent, HelpList);
                    return;
                });
            }

        }

        //モデル削除
        DestroyImmediate(Group);
    }


    /// <summary>
    /// 詳細画面を表示
    /// </summary>
    /// <param name="HelpList2"></param>
    private void MakePopDeatil2(UIPopupWindow Popup, List<CIMstHelp> HelpList2, CIMstHelp HelpParent, List<CIMstHelp> HelpList)
    {
        // Closes the top list before opening the child list in its place.
        Popup.Close();

        //リストの個数により大きさ変える
        HelpPopupPrefab.Height = HelpList2.Count * HelpPopupPrefab.ButtonSize + HelpList2.Count * HelpPopupPrefab.Space;

        //表示
        var Popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, HelpParent.title, string.Empty, HelpPopupPrefab);
        Popup2.GetContent().gameObject.SetActive(true);

        //トランスフォーム
        var Group = Popup2.transform.FindChild("ContentRoot/EventPopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
        var ScrollBar = Popup2.transform.FindChild("ContentRoot/EventPopupHelp(Clone)/Scrollbar").gameObject;
        // Same height and scrollbar rule as the top list, using the child count.
        if (HelpPopupPrefab.Height < 700f)
        {
            ScrollBar.SetActive(false);
        }

        var GroupParent = Group.transform.parent.gameObject;

        //分だけ作る
        for (var Count = 0; Count < HelpList2.Count; Count++)
        {
            var Work = Instantiate(Group) as GameObject;
            Work.transform.SetParent(GroupParent.transform);
            Work.SetActive(true);

            //タイトル
            Work.transform.FindChild("HelpMassage").GetComponent<UnityEngine.UI.Text>().text = HelpList2[Count].title;

            //1回目のやつ
            var Helptext = HelpList2[Count];

            // Each child button opens its text page and carries the references needed to rebuild
            // this level on back.
            Work.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                MakePopUpDetail3(Popup2, Helptext, Popup, HelpList2, HelpParent, HelpList);
                return;
            });
        }

        //モデル削除
        DestroyImmediate(Group);

        //戻るButton
        var Cencel = Popup2.addCancelButton("戻る", 0.0f, 0, () =>
        {
            // Back rebuilds the top list from the full list, which also clears ActionFlg.
            MakePopup(HelpList);
            return true;
        });
        // Back buttons use the BackBtn sprite instead of the template's.
        Cencel.GetComponent<UnityEngine.UI.Image>().sprite = BackBtn;
    }

    /// <summary>
    /// 詳細画面を表示
    /// </summary>
    /// <param name="Helptext"></param>
    private void MakePopUpDetail3(UIPopupWindow Popup2, CIMstHelp Helptext, UIPopupWindow Popup, List<CIMstHelp> HelpList2, CIMstHelp HelpParent, List<CIMstHelp> HelpList)
    {
        Popup2.Close();
        // Text pages have no prefab content; the description is shown as the message after
        // TextMake turns <br> into line breaks.
        var Popup3 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, Helptext.title, TextMake(Helptext.description), null);
        Popup3.GetContent().gameObject.SetActive(true);

        //戻るButton
        var Cencel = Popup3.addCancelButton("戻る", 0.0f, 0, () =>
        {
            // Back rebuilds the child list for the same parent.
            MakePopDeatil2(Popup, HelpList2, HelpParent, HelpList);
            return true;
        });
        Cencel.GetComponent<UnityEngine.UI.Image>().sprite = BackBtn;
    }

    /// <summary>
    /// 詳細画面を表示
    /// </summary>
    /// <param name="Helptext"></param>
    private void MakePopUpDetailOnly2(UIPopupWindow Popup, CIMstHelp Helptext, List<CIMstHelp> HelpList)
    {
        Popup.Close();
        // Used for top entries with no children, so back goes straight to the top list.
        var Popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, Helptext.title, TextMake(Helptext.description), null);
        Popup2.GetContent().gameObject.SetActive(true);

        //戻るButton
        var Cencel = Popup2.addCancelButton("戻る", 0.0f, 0,() =>
        {
            MakePopup(HelpList);
            return true;
        });
        Cencel.GetComponent<UnityEngine.UI.Image>().sprite = BackBtn;
    }


    /// <summary>
    /// 説明文のTextデータ
    /// </summary>
    /// <param name="Description"></param>
    /// <returns></returns>
    private string TextMake(string Description)
    {
        //改行がある場合 \nに変える
        Description = Description.Replace("<br>", "\n");

        //リターンする
        return Description;
    }
}
