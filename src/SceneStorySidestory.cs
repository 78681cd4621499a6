/*
 * Prepares and runs a side-story title screen. Wait_Action hides the animators, then loads the
 * character, mask sprite and optional sound effect one after another from ScenarioManager's
 * selected data, waiting on each callback. Once the scene change finishes, UpdateStart_Action
 * shows the animators and plays the sound, and after two seconds a click returns to the previous
 * scene.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Base;
using Core.Network;
using Core.Scene;
using Core.Sound;
using UniRx;

public class SceneStorySidestory : SceneBase
{
    public Image ModeImage;
    public Animator[] AnimationObjecs;
    public Sprite[] ModeSprite;
    public SpriteRenderer MaskSprite;
    public Text sideStoryTitle;
    
    SeInfo title_call;

    public override string mSceneName { get { return "04_StorySidestory"; } }
    public override IEnumerator Wait_Action()
    {
        foreach (Animator anim in AnimationObjecs)
        {
            anim.gameObject.SetActive(false);
        }
        
        //一覧場への遷移ミスの際は処理飛ばす
        if (CHash.Get<string>(chash_key.PREV_SCENE) != "_Story")
        {
            DebugCommon.ASSERT(false, "04_Story以外から呼ばれました。");
            // Yields every frame without finishing, so setup never completes unless entered from
            // _Story.
            while (true) { yield return null; }
        }

        // looop is shared by all loads: each callback clears it to end its wait loop, and it is
        // reset to true before the next load.
        bool looop = true;
        ScenarioManager.SideStoryData storyData = CachedMonoSingleton<ScenarioManager>.instance.UseSideStoryData;

        if (storyData == null)
        {
            while (true) { yield return null; }
        }

        sideStoryTitle.text = "カレ目線ストーリー";

        CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter(storyData.charaId, (Character chara) =>
            {
                // Parented under GameMain's Chara child and placed with the stored scale, position
                // and face.
                chara.transform.SetParent(GameMain.transform.FindChild("Chara"));
                chara.transform.localScale = Vector3.one * storyData.scale;
                chara.transform.localPosition = storyData.pos;
                chara.ChangeFace(storyData.face);
                looop = false;
            }, true);

        while (looop)
        {
            yield return null;
        }
        looop = true;

        // modeId indexes ModeSprite directly and must lie within its length.
        ModeImage.sprite = ModeSprite[storyData.modeId];

        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(storyData.maskId, (Sprite spr) =>
        {
            MaskSprite.sprite = spr;
            looop = false;
        });

        while (looop)
        {
            yield return null;
        }
        looop = true;

        // With no se name the sound load is skipped, title_call stays null and no title call
        // plays.
        if (!string.IsNullOrEmpty(storyData.se))
        {
            CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(storyData.se, (SeInfo seinfo) =>
            {
                title_call = seinfo;
                looop = false;
            });

            while (looop)
            {
                yield return null;
            }
            looop = true;
        }

        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        // Runs once, on the first frame ChangeSceneManager is no longer in use.
        Observable.EveryUpdate()
            .Where(_ => !MonoSingleton<ChangeSceneManager>.instance.IsUse)
            .Take(1)
            .Subscribe(_ =>
            {
                foreach (Animator anim in AnimationObjecs)
                {
                    anim.gameObject.SetActive(true);
                }

                //タイトルコール鳴らす
                if (title_call != null)
                {
                    MonoSingleton<SoundManager>.instance.sePlay(title_call, false, 0, 1f);
                }
            });

        //演出最後のフレームで、判定を受け付けるように
        StartCoroutine(YieldFunction.WaitYieldFunction(2.0f, () =>
        {
            // Clicks are only listened for after the two second delay, and only the first left
            // click triggers the return.
            Observable.EveryUpdate()
            .Where(__ => Input.GetMouseButtonDown(0))
            .Take(1)
            .Subscribe(__ =>
               {
                   CachedMonoSingleton<SceneManager>.instance.ChangePrevScene();
               });
        }));
    }

    public override void Update_Action()
    {

    }

    public override IEnumerator Removeing_Action()
    {
        yield return 0;
    }

    public override IEnumerator StackIn_Action()
    {
        yield return 0;
    }

    public override float GameMainSize_W { get { return 0.01f; } }
    public override float GameMainSize_H { get { return 0.01f; } }
}
