/*
 * Builds the play-status panel for the user's main character: once the app system is initialized,
 * Init fills fixed labels, then inside the main-character callback looks up master data and fills
 * love, closeness, score, title, sense values, ending clear marks and chapter text. Several values
 * arrive through further callbacks that write their own text fields. The two character images load
 * as coroutines zipped together; when both finish, after a 0.1-second wait, scrolling is enabled
 * only if the content is taller than the view, and the mask and connecting indicator are removed.
 * Update keeps the dial arrows in step with the dial position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using Core.Base;
using Core.Scene;

public class PlayInfo : UIPartsBase
{
    /// <summary>
    /// Serialized holder for the panel's text fields and love gauge slider, assigned in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    private class prefab
    {
        public Text infoTitle;
        public Text CharaName;
        public Text chapter;
        public Text chapterTitle;
        public Text lovegage;
        public Text lovevalue;
        public Text closeness;
        public Text closenessvalue;
        public Text score;
        public Text scorevalue;
        public Text degree;
        public Text degreevalue;
        public Text avater;
        public Text avatervalue;
        public Text interior;
        public Text interiorvalue;
        public Text happyMessage;
        public Slider lovegauge;
    }

    public ScrollRect scroolObject;

    public RectTransform scroolContent;

    public Scrollbar scroolBar;

    public Button CharaButton;

    public Button Close;

    public GameObject Mask;

    public Image HappyImg;

    public Image NormalImg;

    public Image HappyClearImg;

    public Image NormalClearImg;

    public Sprite ClearImg;
    public Sprite NotClearImg;

    public DialRect dialRect;

    public Button dialRight;
    public Button dialLeft;

    [SerializeField] private prefab prefabs;

    private UserStandResource.UserStandResourceData userStand;


    private void Start()
    {
        AppManager.instance.SystemInitialize(() =>
        {
            Init();
        });
    }

    public void Init()
    {
        // The mask stays up from here until the layout step at the end of the sprite loading turns
        // it off.
        Mask.SetActive(true);
        prefabs.infoTitle.text = "プレイ状況";
        prefabs.lovegage.text = "ラブ度";
        prefabs.closeness.text = "親密度";
        prefabs.score.text = "GAME累計スコア";
        prefabs.degree.text = "称号";
        prefabs.avater.text = "総合アバターセンス";
        prefabs.interior.text = "総合インテリアセンス";

        userStand = UserStandResource.GetUserStandData();

        SceneAccessoryManager.instance.ShowConnecting(-1);

        List<CIMstCharacter> charaInfo = DataControllerBase.GetMasterCharacter(this);

        CUser user = new CUser();
        user.getMainCharacter(this, (mainChara) =>
        {
            // Assumes the master character list contains the main character's id; the name is last
            // name followed by first name.
            CIMstCharacter CharaInfo = charaInfo.Find(a => a.id == mainChara.id);
            string name = CharaInfo.last_name + CharaInfo.first_name;

            var masterEpisode = DataControllerBase.GetMasterEpisode("character_id = " + mainChara.id);
            // Episode type 3 is treated as the normal ending and type 2 as the happy ending; their
            // ids are checked in the user album.
            var masterNormal = masterEpisode.Find(a => a.type == 3);
            var masterHappy = masterEpisode.Find(a => a.type == 2);

            var chkNormalClear = false;
            var chkHappyClear = false;

            var album = new CAlbum();
            album.CheckUserAlbum(this, 4, masterNormal.id, (result) =>
            {
                chkNormalClear = result;
            });
            album.CheckUserAlbum(this, 4, masterHappy.id, (result) =>
            {
                chkHappyClear = result;
            });

            if (chkNormalClear)
            {
                NormalClearImg.sprite = ClearImg;
            }
            else
            {
                NormalClearImg.sprite = NotClearImg;
            }
            if (chkHappyClear)
            {
                HappyClearImg.sprite = ClearImg;
            }
            else
            {
                HappyClearImg.sprite = NotClearImg;
            }

            prefabs.CharaName.text = name;

            prefabs.lovevalue.text = mainChara.favorability.ToString();

            CTalk talk = new CTalk();
            talk.GetCharacterTalkPoint(this, mainChara.id, mainChara.id,
                (result) =>
                {
                    // Reads the talk point of the first entry in the result list.
                    prefabs.closenessvalue.text = result[0].talk_point.ToString();
                });

            prefabs.scorevalue.text = mainChara.game_total_point.ToString();

            var gameAppellations = DataControllerBase.GetMasterGameAppellation(this);
            string title = string.Empty;
            // Keeps the name of the last appellation whose unit_value the character has reached,
            // stopping at the first one above it, so the list is expected in ascending order; with
            // values 0, 100, 500 and game_unit_value 250 the title is the one at 100, and below
            // the first entry it stays empty.
            foreach (var a in gameAppellations)
            {
                if (mainChara.game_unit_value >= a.unit_value)
                {
                    title = a.name;
                }
                else
                {
                    break;
                }
            }
            prefabs.degreevalue.text = title;

            var room = new CRoom();
            room.getTotalSense(this, (result) =>
            {
                prefabs.interiorvalue.text = result.ToString();
            });

            var inven = new CCloset();
            inven.countCloset(this, 1, 0, (result) =>
            {
                prefabs.avatervalue.text = result.ToString();
            });


            // Full happy-end favorability fills three quarters of the gauge: favorability 60 of 80
            // gives 0.75 * 0.75 = 0.5625, and 120 of 80 gives 1.125, clamped to 1.
            var value = ((float)mainChara.favorability / (float)CharaInfo.happy_favorability) * 0.75f;
            prefabs.lovegauge.value = Mathf.Clamp01(value);

            // story_status picks the text: no ending yet shows the remaining love and the chapter,
            // while Normal or Happy end replace the chapter line and clear the other two.
            switch (mainChara.story_status)
            {
                case (int)MyPageScene.eEndType.None:
                    {
                        //残りの好感度表示
                        if (CharaInfo.happy_favorability > mainChara.favorability)
                        {
                            // Shows the missing amount, e.g. 80 - 60 = 20; at or above the target
                            // the achieved message is shown instead.
                            prefabs.happyMessage.text = string.Format("Happy Endまでラブ度あと<color=#ffff00>{0}</color>", CharaInfo.happy_favorability - mainChara.favorability);
                        }
                        else
                        {
                            prefabs.happyMessage.text = string.Format("Happy End条件達成済み！");
                        }

                        int chapterNum = 1;
                        // Five story_progress steps make a chapter, rounded up: progress 1 to 5 is
                        // chapter 1, 6 gives 6/5 = 1.2 and chapter 2, 10 stays 2; progress 0 also
                        // counts as chapter 1.
                        if (mainChara.story_progress == 0)
                        {
                            chapterNum = 1;
                        }
                        else
                        {
                            var chapterValue = (float)mainChara.story_progress / (float)5;
                            chapterNum = Mathf.CeilToInt(chapterValue);
                        }
                        // The total is fixed at 15, matching the fifteen chapter title fields
                        // below.
                        prefabs.chapter.text = string.Format("Chapter {0}/{1}", chapterNum, "15");
                        prefabs.chapterTitle.text = "Chapter";

                        //タイトル情報取得
                        var chapterTitleData = userStand.chapter_title.Find(a => a.id == mainChara.id);
                        if (chapterTitleData != null)
                        {
                            switch (chapterNum)
                            {
                                case 1: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter1); break;
                                case 2: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter2); break;
                                case 3: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter3); break;
                                case 4: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter4); break;
                                case 5: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter5); break;
                                case 6: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter6); break;
                                case 7: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter7); break;
                                case 8: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter8); break;
                                case 9: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter9); break;
                                case 10: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter10); break;
                                case 11: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter11); break;
                                case 12: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter12); break;
                                case 13: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter13); break;
                                case 14: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter14); break;
                                case 15: prefabs.chapterTitle.text = user.TextReplace(chapterTitleData.chapter15); break;
                            }
                        }
                    }
                    break;
                case (int)MyPageScene.eEndType.Normal:
                    {
                        prefabs.happyMessage.text = string.Empty;
                        prefabs.chapter.text = "Normal End";
                        prefabs.chapterTitle.text = string.Empty;
                    }
                    break;
                case (int)MyPageScene.eEndType.happy:
                    {
                        prefabs.happyMessage.text = string.Empty;
                        prefabs.chapter.text = "Happy End";
                        prefabs.chapterTitle.text = string.Empty;
                    }
                    break;
            }

            // The Close button's child named Text gets its label here, and clicking it destroys
            // this PlayInfo UI part.
            Close.transform.FindChild("Text").GetComponent<Text>().text = "閉じる";
            Close.onClick.AddListener(() =>
            {
                UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.PlayInfo, true);
            });

            // Zip emits once both sprite coroutines have completed, so the layout check below runs
            // only after both images are assigned.
            Observable.Zip(
Observable.FromCoroutine(() => LoadSprite(string.Format("img_charainfo_happy_{0}", mainChara.id), (a) => { HappyImg.sprite = a; })),
Observable.FromCoroutine(() => LoadSprite(string.Format("img_charainfo_normal_{0}", mainChara.id), (a) => { NormalImg.sprite = a; }))
)
.Subscribe(_ =>
{
    StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
        {
            var canvasPixelSize = SceneManager.instance.getNowScene().UICanvas.sizeDelta;

                    // Scrolling turns on only when the content height exceeds the canvas height
                    // plus the scroll view height; otherwise the content is reset to the origin
                    // and the scrollbar hidden.
                    if (canvasPixelSize.y + scroolObject.GetComponent<RectTransform>().sizeDelta.y < scroolContent.sizeDelta.y)
                    {
            //・キャラ全体が映ってない場合(＝スクロール可能領域がスクロールバーの高さより大きい)・
            scroolObject.enabled = true;
                        scroolBar.gameObject.SetActive(true);
                    }
                    else
                    {
            //・キャラ全体が映っている場合・
            scroolObject.enabled = false;
                        scroolContent.anchoredPosition = new Vector2(0, 0);
                        scroolBar.gameObject.SetActive(false);
                    }

            // Resets the dial to its first position, then removes the mask and connecting
            // indicator shown at the start of Init.
            dialRect.content.anchoredPosition = Vector2.zero;
        Mask.SetActive(false);
            SceneAccessoryManager.instance.HideConnecting();
        }));
});
        });
    }

    /// <summary>
    /// Wraps the callback-based LoadAssetBundle.LoadSprite as a coroutine: it passes the sprite on,
    /// polls a flag each frame until the callback has run, then yields one more frame before
    /// finishing. If the callback never runs, the coroutine never ends.
    /// </summary>
    IEnumerator LoadSprite(string name, System.Action<Sprite> result)
    {
        bool loop = true;
        LoadAssetBundle.instance.LoadSprite(name, (sprite) =>
        {
            result(sprite);
            loop = false;
        });
        while (loop)
        {
            yield return 0;
        }
        yield return 0;
    }

    // Update is called once per frame
    void Update()
    {
        // The left arrow hides at the first dial index (0 or below) and the right arrow on the
        // last one, checked every frame.
        if (dialRect.HorizontalId <= 0)
        {
            dialLeft.gameObject.SetActive(false);
        }
        else
        {
            dialLeft.gameObject.SetActive(true);
        }

        if (dialRect.IsLastHorizontal())
        {
            dialRight.gameObject.SetActive(false);
        }
        else
        {
            dialRight.gameObject.SetActive(true);
        }
    }
}
