/*
 * Fills a character info panel for one character id and lets the player pick that character. Init
 * shows a mask and a connecting indicator, then two strands run side by side. In the
 * main-character callback, the select button is set up and album checks pick clear sprites for the
 * normal (type 3) and happy (type 2) episodes. Separately, three sprites load as coroutines; once
 * all three finish, the panel decides whether scrolling is needed, resets the dial and removes the
 * mask. Update then toggles the dial arrow buttons every frame from the dial's position.
 */
using Core.Base;
using Core.Scene;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CharaInfo : UIPartsBase
{
    public ScrollRect scroolObject;
    public RectTransform scroolContent;
    public Scrollbar scroolBar;

    public Button CharaButton;
    public Button Close;

    public GameObject Mask;

    public Image InfoImg;
    public Image HappyImg;
    public Image NormalImg;
    public Image HappyClearImg;
    public Image NormalClearImg;

    public Sprite ClearImg;
    public Sprite NotClearImg;

    public DialRect dialRect;

    public Button dialRight;
    public Button dialLeft;

    /// <summary>
    /// Precondition: charaId must be in the character master and must have episodes of types 2 and
    /// 3. Otherwise Find returns null and the member access after it throws inside the callback.
    /// </summary>
    public void Init(int charaId, Action selectAction)
    {
        // The mask stays on until the sprite loads and layout check finish; it is turned off by
        // the delayed callback below.
        Mask.SetActive(true);
        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();

        var charaInfo = DataControllerBase.GetMasterCharacter(this);

        var uc = new CUser();
        uc.getMainCharacter(this, (mainChara) =>
        {
            var cc = charaInfo.Find((a) => a.id == charaId);
            // Last and first name are joined with no separator and used in both button labels.
            var name = cc.last_name + cc.first_name;
            // The master lookup takes a filter string, so the id is appended as text.
            var eps = DataControllerBase.GetMasterEpisode("character_id = " + charaId);
            var normalEp = eps.Find((a) => a.type == 3);
            var happyEp = eps.Find((a) => a.type == 2);


            bool chkNormalClear = false;
            bool chkHappyClear = false;

            // The button is disabled only when this character is already the main one and the
            // tutorial has ended. During the tutorial, even the main character stays selectable.
            if (mainChara.id == charaId && Core.Base.MonoSingleton<TutorialManager>.instance.NowState() == TutorialManager.eTutorialSate.End)
            {
                CharaButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0}と恋をしている", name);
                CharaButton.transform.FindChild("Gray").gameObject.SetActive(true);
                CharaButton.enabled = false;
            }
            else
            {
                CharaButton.transform.FindChild("Text").GetComponent<Text>().text = string.Format("{0}と恋をする", name);
                CharaButton.transform.FindChild("Gray").gameObject.SetActive(false);
                CharaButton.enabled = true;

                CharaButton.onClick.AddListener(() =>
                {
                    // The panel is destroyed with false before selectAction runs, while the Close
                    // button passes true.
                    CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.CharaInfo, false);
                    selectAction();
                });
            }

            var ca = new CAlbum();
            // Each check reports through its callback into a local flag, which the sprite choice
            // below reads.
            ca.CheckUserAlbum(this, 4, normalEp.id, (result) =>
            {
                chkNormalClear = result;
            });
            ca.CheckUserAlbum(this, 4, happyEp.id, (result) =>
            {
                chkHappyClear = result;
            });


            // Cleared episodes show ClearImg and all others show NotClearImg, for normal and happy
            // alike.
            if (chkNormalClear == true)
            {
                NormalClearImg.sprite = ClearImg;
            }
            else
            {
                NormalClearImg.sprite = NotClearImg;
            }

            if (chkHappyClear == true)
            {
                HappyClearImg.sprite = ClearImg;
            }
            else
            {
                HappyClearImg.sprite = NotClearImg;
            }
        });

        Close.transform.FindChild("Text").GetComponent<Text>().text = "閉じる";
        Close.onClick.AddListener(() =>
        {
            CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.CharaInfo, true);
        });

        // Zip emits once, only after every one of the three coroutines has completed. The layout
        // step therefore runs only with all three sprites assigned.
        Observable.Zip(
            Observable.FromCoroutine(() => LoadSprite(string.Format("img_charainfo_intro_{0}", charaId), (sprite) => InfoImg.sprite = sprite)),
            Observable.FromCoroutine(() => LoadSprite(string.Format("img_charainfo_happy_{0}", charaId), (sprite) => HappyImg.sprite = sprite)),
            Observable.FromCoroutine(() => LoadSprite(string.Format("img_charainfo_normal_{0}", charaId), (sprite) => NormalImg.sprite = sprite))
            ).Subscribe(_ =>
            {
                // Waits 0.1 seconds before reading sizes.
                StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                {
                    var size = CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta;
                    // Scrolling is enabled when canvas height plus scroll view height is less than
                    // content height. For example, 1136 + 200 = 1336 against content 1500 enables
                    // it. Content of 1200 disables it and snaps the content back to position (0,
                    // 0).
                    if (size.y + scroolObject.GetComponent<RectTransform>().sizeDelta.y < scroolContent.sizeDelta.y)
                    {
                        scroolObject.enabled = true;
                        scroolBar.gameObject.SetActive(true);
                    }
                    else
                    {
                        scroolObject.enabled = false;
                        scroolContent.anchoredPosition = new Vector2(0, 0);
                        scroolBar.gameObject.SetActive(false);
                    }

                    // The dial always starts at its origin after loading.
                    dialRect.content.anchoredPosition = Vector2.zero;

                    Mask.SetActive(false);
                    CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

                }));
            });
    }

    /// <summary>
    /// Turns the callback-based asset loader into a coroutine. It yields each frame until the
    /// callback clears loop, then yields one extra frame. If the callback never fires, the
    /// coroutine never ends, Zip never emits and the mask stays up.
    /// </summary>
    private IEnumerator LoadSprite(string name, Action<Sprite> result)
    {
        var loop = true;
        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(name, (sprite) => 
        {
            result(sprite);
            loop = false;
        });

        while(loop == true)
        {
            yield return 0;
        }
        yield return 0;
    }

    /// <summary>
    /// Hides the left arrow at the first dial position (HorizontalId 0 or below) and the right
    /// arrow at the last one.
    /// </summary>
    void Update()
    {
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
