/*
 * Scene for the event story mission screen. The wait phase loads the event header and bottom bar
 * UI parts. On start it plays the menu BGM, loads the mission prefab from the event's asset bundle
 * onto the UI canvas and calls SetMission. When the scene is removed or stacked over, it hides the
 * header's subtitle and menu button and destroys both UI parts.
 */
using System;
using System.Collections;
using Core.Base;
using Core.Extension;
using Core.Scene;
using Core.Sound;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class EventStoryMissionScene : SceneBase
{
    private const float FADE_SPEED = 0.3f;

    [SerializeField]
    private Prefabs prefabs;

    public Image CharaImg;

    public Image BackImg;

    public Image MissionImg;

    public Sprite[] CharaImages;

    public Sprite[] CharaBacks;

    public Sprite[] MissionImges;

    private UIEventHeader mUIHeader;

    private UIBottom mUIBottom;

    private Transform content;

    public GameObject ItemBuyBasePrefab;

    public override string mSceneName
    {
        get
        {
            return "21_EventStoryMission";
        }
    }

    public override bool mAutomaticTransition
    {
        get
        {
            return false;
        }
    }

    public override IEnumerator Wait_Action()
    {
        // The header arrives through the callback, while the bottom bar comes from the return
        // value; teardown reads mUIHeader, so it must be assigned by then.
        CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.EventTypeA, delegate(UIPartsBase result)
        {
            mUIHeader = (UIEventHeader)result;
        });
        mUIBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
        yield return 0;
    }

    public override void UpdateStart_Action()
    {
        MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU, 1f, false, 0.8f, true);
        // Loads the asset EventStoryMissionPrefab from the bundle named after the event's
        // resource_name plus that same suffix.
        CachedMonoSingleton<AssetBundleManager>.instance.LoadPrefab(CachedMonoSingleton<EventManager>.instance.GetEventData().resource_name + "EventStoryMissionPrefab", "EventStoryMissionPrefab", delegate(GameObject obj)
        {
            obj.transform.SetParent(UICanvas.transform, false);
            obj.gameObject.SetActive(true);
            obj.GetComponent<EventStoryMissionManager>().SetMission();
            // The screen effect ends only after the prefab is on the canvas and SetMission has
            // been called.
            CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
        });
    }

    public override void Update_Action()
    {
    }

    /// <summary>
    /// Hides the header pieces before destroying the header and bottom bar UI parts.
    /// </summary>
    public override IEnumerator Removeing_Action()
    {
        mUIHeader.HideSubTitle();
        mUIHeader.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    /// <summary>
    /// Identical to Removeing_Action, so the UI parts are torn down both when the scene leaves and
    /// when another scene is stacked over it.
    /// </summary>
    public override IEnumerator StackIn_Action()
    {
        mUIHeader.HideSubTitle();
        mUIHeader.HideMenuButton();
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIEventHeader, false);
        CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
        yield return 0;
    }

    public override float GameMainSize_W
    {
        get
        {
            return 0.01f;
        }
    }

    public override float GameMainSize_H
    {
        get
        {
            return 0.01f;
        }
    }

    /// <summary>
    /// Serialized group of references assigned on the scene in the inspector.
    /// </summary>
    [Serializable]
    private class Prefabs
    {
        public EventAvatarMission AvatarMission;

        public EventGameMission GameMission;

        public ClearMission clearMission;

        public EventClearAvatarMission clearAvatarMission;

        public BuyAvatarUI buyAvatarUI;

        public UseMissionItemUI useItemUI;

        public BuyItemUI buyItemUI;

        public Image mask;

        public BuyShopItemUI buyAvaterPop;

        public Sprite JwelIcon;

        public Sprite StarIcon;

        public UseItemUI GameUseItemUI;
    }
}
