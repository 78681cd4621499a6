/*
 * Builds the global menu panel when it starts. It removes an earlier copy of itself, then picks
 * one of three layouts for the my-page or event button from the two event managers, and shows the
 * invite button by platform. It then waits for a monthly ticket check and only after that wires
 * the rest of the menu, mostly forwarding each button to a matching AppManager method. A coroutine
 * started in that step keeps asking BonusManager for a game fever period and places a fever object
 * on the game button for that long. Buttons are found by child path, so the prefab's child names
 * must match these paths.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Core.Base;
using Core.Scene;

public class UIGrobalMenu : UIPartsBase
{
    public UIEventGrobalMenu EventMenu;
    /// <summary>
    /// Position handed to GetFeverObject together with the game button.
    /// </summary>
    private readonly Vector3 m_fever_font_pos = new Vector3(-65, 75, 0);
    /// <summary>
    /// Set inside the SetStoryFree callback just before CheckFeverTimer starts, which passes it to
    /// GetFeverObject.
    /// </summary>
    private Transform m_GameButton;
    /// <summary>
    /// Current fever object, or null while none is shown; only CheckFeverTimer creates and destroys
    /// it.
    /// </summary>
    private FontAnimationManager m_Fever;

    void Start()
    {
        //初期化する前にこれを書く　evendatatypeB
        CachedMonoSingleton<EventManager>.instance.Init();
        // A non-zero id means a type-B event applies; it picks the second branch below, but only
        // when the first event branch does not apply.
        int EventIdTypeB = CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventOptionMoveGrobalMenu();//typeB

        //戻るボタン
        //最初にここを書く　
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu,false);
        cachedTransform.FindChild("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            // The close button passes true, where the start-up call above passes false.
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIGrobalMenu, true);
        });

        /* マイページ -> のどこでも表示する */
        //OptionTypeBの条件によってはここではない時がある
        if (CachedMonoSingleton<EventManager>.instance.EventFlg && this.EventMenu != null)
        {
            /* マイページ -> のどこでも表示する */
            GameObject EventBtn = this.EventMenu.EventBtn;
            Button EventTop = this.EventMenu.EventTop;
            Button EventMyPage = this.EventMenu.EventMyPage;
            Button Mypage = this.EventMenu.Mypage;

            // Both event branches hide the plain my-page button and show the event button group,
            // whose Mypage button keeps the normal my-page action.
            cachedTransform.FindChild("menu_btn_mypage").gameObject.SetActive(false);
            EventBtn.gameObject.SetActive(true);

            Mypage.GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
            });
            // After the event tutorial has ended EventMyPage is shown, otherwise EventTop; both
            // open the event with the same AcessToEvent(0, 0, null) call.
            if (CachedMonoSingleton<EventManager>.instance.NowState() == EventManager.eTutorialSate.End)
            {
                EventMyPage.gameObject.SetActive(true);
                EventMyPage.GetComponent<Button>().onClick.AddListener(() =>
                {
                    CachedMonoSingleton<EventManager>.instance.AcessToEvent(0, 0, null);
                });
            }
            else
            {
                EventTop.gameObject.SetActive(true);
                EventTop.GetComponent<Button>().onClick.AddListener(() =>
                {

                    CachedMonoSingleton<EventManager>.instance.AcessToEvent(0, 0, null);
                });
            } 
        }
        else if(EventIdTypeB != 0 && this.EventMenu != null)
        {
            /* マイページ -> のどこでも表示する */
            GameObject EventBtn = this.EventMenu.EventBtn;
            Button EventTop = this.EventMenu.EventTop;
            Button EventMyPage = this.EventMenu.EventMyPage;
            Button Mypage = this.EventMenu.Mypage;
            // Read once here and captured by the EventTop handler, so a later change of option
            // type does not reach this panel.
            EVENT_OPTION_TYPEB OptionType = CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventOptionTypeB(EventIdTypeB);

            cachedTransform.FindChild("menu_btn_mypage").gameObject.SetActive(false);
            EventBtn.gameObject.SetActive(true);

            Mypage.GetComponent<Button>().onClick.AddListener(() =>
            {
                //OPEN_GROBAL_MENU
                CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
            });
            //開くだけ開いて遷移しないときは
            //何も書かない
            EventTop.gameObject.SetActive(true);
            // Only the story and letter option types act; for any other type EventTop is visible
            // but its click does nothing.
            EventTop.GetComponent<Button>().onClick.AddListener(() =>
            {
                //OPEN_GROBAL_MENU
                if (OptionType == EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_STORY)
                {
                    CachedMonoSingleton<EventManagerTypeB>.instance.AccessToEvent(EventIdTypeB, 28, null);
                }
                else if (OptionType == EVENT_OPTION_TYPEB.MOVE_FROM_GROBAL_MENU_LETTER)
                {
                    // This assigns the captured local, so from the first letter click on,
                    // EventIdTypeB stays 260003 for every later click of this handler.
                    EventIdTypeB = 260003;
                    CachedMonoSingleton<EventManagerTypeB>.instance.AccessToEvent(EventIdTypeB, 27, null);
                }
            });
        }
        else
        {
            /* 現状のまま */
            cachedTransform.FindChild("menu_btn_mypage").gameObject.SetActive(true);
            // Third branch: neither event case applies, or EventMenu is unassigned, so the plain
            // my-page button is shown and wired.
            cachedTransform.FindChild("menu_btn_mypage").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_mypage();
            });
        }
        
        cachedTransform.FindChild("menu_btn_story").GetComponent<Button>().onClick.AddListener(() =>
        {
            CachedMonoSingleton<AppManager>.instance.menu_btn_story();
        });

        // The invite button is shown and wired only for GOOGLE and the case sharing its body;
        // APPLE and any unlisted value hide it and leave it unwired.
        switch (Utiles.getPlatformType())
        {
            case platform.APPLE:
                cachedTransform.FindChild("menu_btn_invite").gameObject.SetActive(false);
                break;

            case platform.GOOGLE:
            case platform.RAKUTEN:
                cachedTransform.FindChild("menu_btn_invite").gameObject.SetActive(true);
                cachedTransform.FindChild("menu_btn_invite").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_invite();
                });
                break;

            default:
                cachedTransform.FindChild("menu_btn_invite").gameObject.SetActive(false);
                break;
        }

        //無料会話チケットの利用状態 表示切り替え
        SetStoryFree(() =>
        {
            /*  会話ボタン */
            cachedTransform.FindChild("menu_btn_talk").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_talk();
            });
            /* ゲームボタン */
            m_GameButton = cachedTransform.FindChild("menu_btn_game");
            // m_GameButton is assigned on the line above before the coroutine starts, because the
            // coroutine passes it to GetFeverObject.
            StartCoroutine(CheckFeverTimer());
            m_GameButton.GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_game();
            });

            /*  お知らせ  */
            cachedTransform.FindChild("menu_btn_news").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UINews);
            });

            /* 着せ替えへ */
            cachedTransform.FindChild("menu_btn_closet").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
            });

            /* 部屋へ */
            cachedTransform.FindChild("menu_btn_room").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_room();
            });

            /* ガチャへ */
            cachedTransform.FindChild("menu_btn_gacha").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_gacha_top();
            });

            /*  ショップへ */
            cachedTransform.FindChild("menu_btn_shop").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_shop();
            });

            /*  アイテムへ */

            cachedTransform.FindChild("menu_btn_item").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_item();
            });


            /*  アルバムへ */
            cachedTransform.FindChild("menu_btn_album").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_album();
            });

            /* メッセージ */
            cachedTransform.FindChild("menu_btn_message").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_message();
            });

            /* メッセージ未読カウント表示 */
            cachedTransform.FindChild("menu_btn_message/Count").gameObject.SetActive(true);


            /* シリアル */
            if (Utiles.getIOSApplicationFlag() == 1)
            {
                // When getIOSApplicationFlag returns 1 the serial button is hidden and gets no
                // listener.
                cachedTransform.FindChild("menu_btn_serial").gameObject.SetActive(false);
            }
            else
            {
                cachedTransform.FindChild("menu_btn_serial").gameObject.SetActive(true);
                cachedTransform.FindChild("menu_btn_serial").GetComponent<Button>().onClick.AddListener(() =>
                {
                    CachedMonoSingleton<AppManager>.instance.menu_btn_serial();
                });
            }

            /* サポート */
            cachedTransform.FindChild("menu_btn_support").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_support();
            });

            /* オプション */
            cachedTransform.FindChild("menu_btn_option").GetComponent<Button>().onClick.AddListener(() =>
            {
                //アルバム画面のみボリューム情報をアルバム画面のオブジェクトから参照するために書く
                SceneBase sceneBase = CachedMonoSingleton<SceneManager>.instance.getNowScene();
                // The album scene is matched by its exact name string; any other scene goes
                // straight to the option screen.
                if (sceneBase.mSceneName == "06_Album")
                {
                    GameObject AlbumMainBase = GameObject.Find("MainBase");
                    // GameObject.Find returns null when no active object is named MainBase; the
                    // volume save is then skipped and the option screen still opens.
                    if (AlbumMainBase != null)
                    {
                        AlbumMainBase.GetComponent<AlbumMainManager>().SaveVolume();
                    }
                }

                CachedMonoSingleton<AppManager>.instance.menu_btn_option();
            });

            /* 情報 */
            cachedTransform.FindChild("menu_btn_info").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_info();
            });

            /* CC */
            cachedTransform.FindChild("menu_btn_cc").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_cc(null);
            });

            /* データリスト */
            cachedTransform.FindChild("menu_btn_data").GetComponent<Button>().onClick.AddListener(() =>
            {
                CachedMonoSingleton<AppManager>.instance.menu_btn_data();
            });

            //タイトルへ戻る
            cachedTransform.FindChild("menu_btn_gametop").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Set only by the OK action; OnCloseAction reads it to tell a close through OK
                // from any other close.
                bool ok = false;

                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "メッセージ", "タイトルに戻りますか？", null,
                    new UICommonButton.ButtonAction(() =>
                    {
                        ok = true;
                        return true;

                    })).OnCloseAction += (val) =>
                {
                    if (ok)
                    {
                        // Fades out and resets the application in the scene-change callback; a
                        // close without OK leaves the menu as it is.
                        MonoSingleton<ChangeSceneManager>.instance.ChangeScene(ChangeSceneManager.eChangeType.Fade, () =>
                        {
                            CachedMonoSingleton<AppManager>.instance.ResetApplication();
                        });

                    }
                };

            });

            // When the new-resources flag is 1 an update notice opens; its button reloads the
            // my-page scene with a fade and the ALLDestory change type.
            if (Utiles.getNewResourcesFlag() == 1)
            {
                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.UPDATE, "お知らせ", "更新があります。", null, new UICommonButton.ButtonAction(() =>
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
                    return true;
                }));
            }
        });

    }//Start

    void Close()
    {

    }

    /// <summary>
    /// Asks PurchaseManager about the monthly fee ticket, shows StoryFreeBase on the story button
    /// when the result is true and hides it otherwise, then runs EndAction. Start passes all
    /// remaining button wiring as EndAction, so those buttons get listeners only once this callback
    /// runs; with a null EndAction only a Debug.Assert fires.
    /// </summary>
    void SetStoryFree(System.Action EndAction = null)
    {
        MonoSingleton<PurchaseManager>.instance.CheckMonthlyFee(store_type.MONTHLY_FEE_TICKET, (result) =>
        {
            if (result)
            {
                cachedTransform.FindChild("menu_btn_story/StoryFreeBase").gameObject.SetActive(true);
            }
            else
            {
                cachedTransform.FindChild("menu_btn_story/StoryFreeBase").gameObject.SetActive(false);
            }

            if (EndAction != null) EndAction();
            else Debug.Assert(false,"EndAction Not Found!!");

        });
    }

    /// <summary>
    /// Loops for as long as the panel's coroutine runs. Each pass defaults to a one-second wait;
    /// with no fever object it asks BonusManager, and a positive remaining span replaces the wait
    /// and creates the fever object on the game button. After the wait the object is destroyed and
    /// the check repeats. Example: 90 seconds left gives a 90-second fever display, then a fresh
    /// check; with no fever it polls every second.
    /// </summary>
    private IEnumerator CheckFeverTimer()
    {
        float wait = 0.0f;
        while(true)
        {
            wait = 1f;
            if (m_Fever == null)
            {
                CachedMonoSingleton<BonusManager>.instance.CheckGameFever((res) =>
                    {
                        if (res.span.TotalSeconds > 0.0f)
                        {
                            wait = (float)res.span.TotalSeconds;
                            m_Fever = CachedMonoSingleton<AppManager>.instance.GetFeverObject(m_GameButton, m_fever_font_pos);
                        }
                    }, 0);
            }
            // WaitForSeconds takes wait's value when this line runs, so a remaining span only
            // lengthens the wait if the BonusManager callback has already run by then.
            yield return new WaitForSeconds(wait);
            if (m_Fever != null)
            {
                Destroy( m_Fever.gameObject );
                m_Fever = null;
            }
        } 
    }

}
