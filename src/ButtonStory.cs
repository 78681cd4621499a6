/*
 * Drives the my-page story button and its heart images. After system initialization a coroutine
 * waits for avatar creation, asset bundle loading and the page's monthly-free check, then takes
 * heart sprites from the my-page atlas or, in the free case, from the inspector sprites. It also
 * hooks the button to the story menu and fetches story vitality from the user profile, which
 * Update turns into lit hearts each frame; in the free case the hearts are lit once and Update
 * does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core.Atlas;
using Core.Base;
using Core.Scene;
using UnityEngine.UI;

/// <summary>
/// マイページストーリーボタン
/// </summary>
public class ButtonStory : MonoBehaviour
{
    //スプライト名
    private const string HART_OFF = "mypage_img_story_heart_off";
    private const string HART_ON = "mypage_img_story_heart_on";
    public Image[] HartElements;

    List<Sprite> myPageAtlas;
    int StoryVitalityUpdate;
    int StoryVitality;
    
    //壊れていない心画像
    Sprite HART_OFF_Sprite;
    //壊れた心画像
    Sprite HART_ON_Sprite;

    public Sprite HeartStoryFree;
    public Sprite HeartOffFree;
    public Sprite HeartOnFree;
    bool m_MonthlyFeeFlag;


    // Use this for initialization
    void Start()
    {
        AppManager.instance.SystemInitialize(() =>
        {

            StartCoroutine(SetStoryImage());

        });
    }

    IEnumerator SetStoryImage()
    {
        while (MonoBehaviourSingleton<AvatarManager>.instance.MAKE_AVATER)
        {
            //ねんのため
            Debug.Log("アバター生成待機");
            yield return null;
        }

        while (LoadAssetBundle.instance.IsLoadingAssetBundle)
        {
            //ねんのため
            Debug.Log("アセットバンドル待機");
            yield return null;
        }

        // The current scene must carry a MyPageScene component, since its flags are read right
        // after.
        MyPageScene MyPage = SceneManager.instance.getNowScene().GetComponent<MyPageScene>();

        //無料判定チェック完了待ち
        while (!MyPage.MonthlyFreeCheckEndFlg)
        {
            yield return null;
        }

        //無料版判定
        if (!MyPage.MonthlyFreeFlg)
        {
            //マイページアトラス読み込み
            myPageAtlas = new List<Sprite>(AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._MyPage_mypage));
            HART_OFF_Sprite = myPageAtlas.Find(x => x.name == HART_OFF);
            HART_ON_Sprite = myPageAtlas.Find(x => x.name == HART_ON);
            m_MonthlyFeeFlag = false;
        }
        else
        {
            HART_OFF_Sprite = HeartOffFree;
            HART_ON_Sprite = HeartOnFree;
            this.transform.GetComponent<Image>().sprite = HeartStoryFree;
            m_MonthlyFeeFlag = true;
            // Passing the full length lights every heart; m_MonthlyFeeFlag then makes Update
            // return, so this stays fixed.
            SetHeart(HartElements.Length);
        }

        //ストーリーボタンイベント
        GetComponentInChildren<Button>().onClick.AddListener(() =>
        {
            if (!SceneManager.instance.IsChange)
            {
                AppManager.instance.menu_btn_story();
            }
        });

        //ストーリー
        CUser c_pro = new CUser();
        // Until this callback runs both vitality fields are 0, and Update computes from those.
        c_pro.getUserProfile(this, (profile) =>
        {
            this.StoryVitality = profile.story_vitality;
            this.StoryVitalityUpdate = profile.story_vitality_update;
        });
    }

    // Update is called once per frame
    void Update()
    {
        //月額会員ならハートは5枚で固定
        if (m_MonthlyFeeFlag == true)
        {
            return;
        }

        if (DataStorage.instance.IsInit)
        {
            //ストーリーのハート表示更新
            SetHeart(DataCommon.getStoryCurrentData(StoryVitality, StoryVitalityUpdate));
        }
    }

    /// <summary>
    /// Sprites still null (before the coroutine picks them, or a name not found in the atlas) make
    /// this a no-op. Otherwise hearts with index below num get the on sprite: 5 hearts and num 3
    /// give on, on, on, off, off; num 0 or less turns all off.
    /// </summary>
    void SetHeart(int num)
    {
        //万が一無料版じゃないときは動作させない
        if(HART_OFF_Sprite == null || HART_ON_Sprite == null)
        {
            return;
        }

        int storyActiveNum = num;

        for (int i = 0; i < HartElements.Length; i++)
        {
            Sprite spriteImage = null;
            if (i >= storyActiveNum)
            {
                spriteImage = HART_OFF_Sprite;
            }
            else
            {
                spriteImage = HART_ON_Sprite;
            }
            DebugCommon.ASSERT(spriteImage != null);
            HartElements[i].sprite = spriteImage;
        }
    }
}
