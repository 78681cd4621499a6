/*
 * Runs the full-voice story shop screen for a single gold event. On Start it resolves the event
 * id, requests the user profile and the event's shop items, and returns to My Page when either the
 * event or the items are missing; otherwise it binds each buy button to a shop entry by position.
 * A button whose item is already bought starts that item's episode. Any other button opens a
 * purchase popup whose OK action compares the price with the free plus paid jewel total, then
 * either buys the item and rebinds every button or offers the jewel shop. Update watches the
 * dial's horizontal index and toggles the arrow buttons and page dots to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core;
using Core.Base; 

public class ShopFullVoiceStoryManager : MonoBehaviour 
{
    /// <summary>
    /// Sprites assigned in the Inspector; ItemImg is indexed by button position, so it needs at
    /// least as many entries as BuyButtonList.
    /// </summary>
    [System.Serializable()] private class ItemClass
    {
        
        public List<Sprite> ItemImg;

        public Sprite BuyStory;
        public Sprite ReadStory;

        public Sprite PopupBuyStory;
        public Sprite PopupReadStory;

        public Sprite DotOn;
        public Sprite DotOff;
    }

    /// <summary>
    /// 0 means no usable event; set once in Start and reused by purchase and ownership checks.
    /// </summary>
    private int                     EventId;
    [SerializeField]private ItemClass   ShopImage;

    /// <summary>
    /// Replaced by the shop request callback; entry i belongs to BuyButtonList[i].
    /// </summary>
    private List<CIMstShop>         ShopDataList = new List<CIMstShop>();
    /// <summary>
    /// Replaced by the profile callback; every jewel total here is free_stone + paid_stone.
    /// </summary>
    private CIUserProfile           UserProfile = new CIUserProfile();

    public Button                   HomeButton;
    public List<Button>             BuyButtonList;

    public List<Image>              DotsList;

    public DefaultPopupBase         FullVoicePopup;

    public DialRect                 Dial;
    public GameObject               AddButton;
    public GameObject               DecButton;

    /// <summary>
    /// Caution text shown only in the purchase popup of the second button (index 1).
    /// </summary>
    private const string ConCautionMessage = "※90日ログインボーナスと同じ内容です。";

    /// <summary>
    /// Dial index last handled by CheckUnderBannerDial; starting at -1 makes the first Update run
    /// it.
    /// </summary>
    private int m_PrevUnderIndex = -1;
    /// <summary>
    /// Number of banner pages; the add arrow hides at index 1 (2 - 1) and above.
    /// </summary>
    private const int _max_under_banner_num = 2;

    private void Start()
    {
        EventId = GetEventId();

        // No single active event means the screen leaves before any profile or shop request.
        if (EventId == 0)
        {
            BackMyPage();
            return;
        }

        UpdateUserProfile();
        GetShopItemList(EventId);

        // A null or empty item list also sends the user back, because SetButtonAction indexes into
        // it.
        if (ShopDataList == null || ShopDataList.Count == 0)
        {
            BackMyPage();
            return;
        }

        SetButtonAction();

        // Only the success path ends the screen effect; the early returns change scene instead.
        CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
    }


    private int GetEventId()
    {
        List<CIMstEvent> EventList = DataControllerBase.GetMasterEvent(this, "type = " + (int)EventCampain.GOLD_EVENT);

        if (EventList == null)
        {
            return 0;
        }

        // Exactly one matching event is required; none or several both give 0, which Start treats
        // as no event.
        if(EventList.Count == 0 || EventList.Count >= 2)
        {
            return 0;
        }
        
        CIMstEvent MstEvent = new CIMstEvent();
        MstEvent = EventList[0];

        // An event whose date_from/date_to check fails also gives 0.
        if(!Drasavio.Mathematics.CheckDate(MstEvent.date_from, MstEvent.date_to))
        {
            return 0;
        }

        return MstEvent.id;
    }

    private void UpdateUserProfile()
    {
        CUser request = new CUser();
        // The callback overwrites UserProfile; balance checks use whatever it holds when they run.
        request.getUserProfile(this, (result) =>
        {
            UserProfile = result;
        });
    }

    private void GetShopItemList(int EventId)
    {
        CShop request = new CShop();
        // Asks for full-voice-story items placed in the under-event shop area of this event.
        request.GetShopSetItem(this, EventId, (int)EventCategory.FULL_VOICE_STORY, (int)SHOP_AREA.UNDER_EVENT, (result) =>
        {
            ShopDataList = result;
        });
    }

    private void SetButtonAction()
    {
        // Position counter shared by the lambda: button i uses ShopDataList[i] and ItemImg[i], and
        // only i == 1 gets the caution text.
        int ButtonCount = 0;

        BuyButtonList.ForEach(obj =>
        {
            // Copied into locals on each iteration so every listener keeps its own item, image and
            // caution text.
            CIMstShop ShopData = ShopDataList[ButtonCount];
            Sprite TopImage = ShopImage.ItemImg[ButtonCount];

            string CautionMessage = null;

            if (ButtonCount == 1)
            {
                CautionMessage = ConCautionMessage;
            }

            // Bought items get the read sprite and the episode action; the rest get the buy sprite
            // and the purchase popup.
            if (CheckItemBought(ShopData.shop_id, EventId))
            {
                obj.onClick.AddListener(() => ButtonActionStartEpisode(ShopData));
                obj.GetComponent<Image>().sprite = ShopImage.ReadStory;
            }
            else
            {
                obj.onClick.AddListener(() => ButtonActionBuy(ShopData, TopImage, CautionMessage));
                obj.GetComponent<Image>().sprite = ShopImage.BuyStory;
            }

            ButtonCount++;
        });
    }

    /// <summary>
    /// The popup shows the price and the current jewel total; the balance is checked again only
    /// when OK is pressed.
    /// </summary>
    private void ButtonActionBuy(CIMstShop ShopData, Sprite TopImage, string CautionMessage = null)
    {
        int Jawel = UserProfile.free_stone + UserProfile.paid_stone;

        FullVoicePopupUI Window = (FullVoicePopupUI)AppManager.instance.OpenTemplateWindow(FullVoicePopup);

        Window.SetTopImage(TopImage);
        Window.SetTopText1("必要ジュエル", string.Format("{0}個", ShopData.money.ToString()));
        Window.SetTopText2("所持ジュエル", string.Format("{0}個", Jawel.ToString()));
        Window.SetBottomText(string.Format("{0}を\n購入しますか？", ShopData.name));

        Window.SetCautionMessage(CautionMessage);

        Window.SetOkButtonImage(ShopImage.PopupBuyStory);

        Window.SetOkAction(() =>
        {
            // Example: price 300 with 200 free and 150 paid jewels (350) buys; with a total of 250
            // the no-money popup opens instead.
            if (CheckUserMoneyBuy(ShopData.money))
            {
                BuyFullVoiceStory(ShopData, EventId, TopImage);
            }
            else
            {
                OpenNoMoneyPopup(ShopData.shop_id);
            }
        });
    }

    /// <summary>
    /// The episode is looked up by the entry's id, not its shop_id.
    /// </summary>
    private void ButtonActionStartEpisode(CIMstShop ShopData)
    {
        CGacha request = new CGacha();
        int EpisodeId = request.CheckGetEpisodeIdFromPresent(ShopData.id);
        StartEpisode(EpisodeId);
    }

    private void BuyFullVoiceStory(CIMstShop ShopData, int EventId, Sprite TopImage)
    {
        CEvent request = new CEvent();

        // A null result shows nothing; a non-null result asks for a profile refresh, shows the
        // completion popup and rebinds the buttons.
        request.buyEventItems(this, EventId, ShopData.shop_id, (result) =>
        {
            if (result != null)
            {
                UpdateUserProfile();

                // The held count shown is whatever UserProfile holds at this point.
                int Jawel = UserProfile.free_stone + UserProfile.paid_stone;
                FullVoicePopupUI Window = (FullVoicePopupUI)AppManager.instance.OpenTemplateWindow(FullVoicePopup);

                Window.SetTopImage(TopImage);
                Window.SetTopText1("消費ジュエル", string.Format("{0}個", ShopData.money.ToString()));
                Window.SetTopText2("所持ジュエル", string.Format("{0}個", Jawel.ToString()));
                Window.SetBottomText(string.Format("{0}の\n購入が完了しました。", ShopData.name));
                Window.SetOkButtonImage(ShopImage.PopupReadStory);

                // Rebinding switches the just-bought button to the read sprite and the episode
                // action.
                ResetShopUI();

                Window.SetOkAction(() =>
                {
                    // OK on the completion popup goes straight into the purchased episode.
                    ButtonActionStartEpisode(ShopData);
                });
            }
        }
        );
    }

    /// <summary>
    /// Listeners are cleared first so no button keeps both the buy and the read action after
    /// SetButtonAction runs again.
    /// </summary>
    private void ResetShopUI()
    {
        BuyButtonList.ForEach(obj =>
        {
            obj.onClick.RemoveAllListeners();
        });

        SetButtonAction();
    }

    private void StartEpisode(int EpisodeId)
    {
        // This scene is passed as the one the episode is started from.
        MonoSingleton<EpisodeManager>.instance.StartAlbum(EpisodeId, SceneList.eScene._ShopFullVoiceStory, 0, true);
    }

    private void BackMyPage()
    {
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, 0);
    }

    private bool CheckUserMoneyBuy(int Price)
    {
        // A price equal to the total is enough.
        int Jawel = UserProfile.free_stone + UserProfile.paid_stone;

        if (Price <= Jawel)
        {
            return true;
        }

        return false;
    }

    private void OpenNoMoneyPopup(int ShopId)
    {
        // OK fades to the jewel shop; no action is given for cancel.
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CANCEL_OK, "ショップ", "ジュエルが足りません。ジュエルショップで購入しますか？",
                (PopupContentBase)null,
                () =>
                {
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._ShopJewel, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                    return true;
                },
                (UICommonButton.ButtonAction)null);

    }

    private int CheckShopKey()
    {
        int ItemKey = 0;

        return ItemKey;
    }

    /// <summary>
    /// Reports bought when the user shop condition lookup for ShopId gives a non-null result;
    /// ReturnFlg changes only inside that callback.
    /// </summary>
    private bool CheckItemBought(int ShopId, int EventId)
    {
        bool ReturnFlg = false;

        CEvent request = new CEvent();
        request.GetUserShopCondition(this, ShopId, 1, (result) =>
        {
            if (result != null)
            {
                ReturnFlg = true;
            }
        });

        return ReturnFlg;
    }

    #region かんたん作成型

    /// <summary>
    /// Picks the global menu variant: type A when EventManager's flag is set, type B when the
    /// type-B check returns non-zero, otherwise normal; type A wins when both apply.
    /// </summary>
    public void OpenGrobalMenu()
    {
        int EventFlg = CachedMonoSingleton<EventManagerTypeB>.instance.CheckEventOptionMoveGrobalMenu();

        if (CachedMonoSingleton<EventManager>.instance.EventFlg)
        {
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.EventTypeA);
        }
        else if (EventFlg != 0)
        {
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.EventTypeB);
        }
        else
        {
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIGrobalMenu, UIPartsManager.GrobalType.Normal);
        }
    }

    #endregion

    void Update()
    {
        // The dial check runs only when the horizontal index differs from the one last handled.
        if (m_PrevUnderIndex != this.Dial.HorizontalId)
            CheckUnderBannerDial();
    }

    /// <summary>
    /// With two pages, index 0 shows add, lights dot 0, hides dec and dims dot 1; index 1 hides
    /// add, dims dot 0, shows dec and lights dot 1. The show branches run only while that arrow is
    /// inactive, so those dots are repainted only on a change.
    /// </summary>
    private void CheckUnderBannerDial()
    {
        m_PrevUnderIndex = this.Dial.HorizontalId;
        if (m_PrevUnderIndex >= (_max_under_banner_num - 1))
        {
            this.AddButton.SetActive(false);
            SetDotsImage(0, false);
        }
        else if (!this.AddButton.activeInHierarchy)
        {
            this.AddButton.SetActive(true);
            SetDotsImage(0, true);
        }
        
        if (m_PrevUnderIndex <= 0)
        {
            this.DecButton.SetActive(false);
            SetDotsImage(1, false);
        }
        else if (!this.DecButton.activeInHierarchy)
        {
            this.DecButton.SetActive(true);
            SetDotsImage(1, true);
        }
    }

    /// <summary>
    /// DotsList must hold an entry at Index; the sprite is DotOn when DotFlg is true and DotOff
    /// otherwise.
    /// </summary>
    private void SetDotsImage(int Index, bool DotFlg)
    {
        if (DotFlg)
        {
            DotsList[Index].sprite = ShopImage.DotOn;
        }
        else
        {
            DotsList[Index].sprite = ShopImage.DotOff;
        }
    }
}
