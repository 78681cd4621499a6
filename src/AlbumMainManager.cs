/*
 * Shows an album screen in Unity with per-character stills, stories and voices, split into a main
 * section and an event section. Start picks the starting section, item and character tab from
 * handoff values. AlbumInit sends requests that fill the per-character lists, and StartStillRead
 * preloads thumbnails into SpritDic, raising flags that WaitStartLoad and WaitSecondLoad poll.
 * CreateMain and CreateEvent hand off to builders that fill pooled row objects under a content
 * container and point the shared ScrollRect at it. AlbumEvent rebuilds when the top, item or tab
 * selection changes. CoroutineFlg blocks overlapping rebuilds, and AlbumPlayFlg, through
 * CheckAlbumChange and ActionOk, lets only one interaction run at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Atlas;
using Core.Base;
using Core.Scene;

public class AlbumMainManager : MonoBehaviour
{
    /// <summary>
    /// Minimum height of an event still block with one row of thumbnails; each further row adds
    /// 245, so a block of 3 rows gets 330 + 245 * 2 = 820.
    /// </summary>
    private const float EventStillConSize = 330f;

    /// <summary>
    /// Button backgrounds: Start and ChangeButtonColor give the selected item button ButtonRed and
    /// the other buttons ButtonBlue.
    /// </summary>
    public Sprite ButtonRed;
    public Sprite ButtonBlue;

    /// <summary>
    /// Placeholder shown on main still slots that are in the catalog but not in the owned list,
    /// together with the slot's Lock image.
    /// </summary>
    public Sprite NoStillBG;

    /// <summary>
    /// Content containers, one per section and item; each builder fills its container and then
    /// assigns it as the ScrollRect content.
    /// </summary>
    public GameObject ContentMainStillPrefab;
    public GameObject ContentMainStoryPrefab;

    public GameObject ContentEventStillPrefab;
    public GameObject ContentEventStoryPrefab;
    public GameObject ContentEventVoicePrefab;

    /// <summary>
    /// Scene row objects that Start puts at index 0 of the row pools; further rows are instantiated
    /// from them, as are the Scroll*MainPrefab rows.
    /// </summary>
    public GameObject BaseEventStillPrefab;
    public GameObject BaseEventStoryPrefab;
    public GameObject BaseEventVoicePrefab;

    public GameObject ScrollStillMainPrefab;
    public GameObject ScrollStoryMainPrefab;
    /// <summary>
    /// Carries the AlbumVolumeManager; its VolumeBase child is shown only while the voice item is
    /// selected.
    /// </summary>
    public GameObject VolumePrefab;

    public Image MainStillButton;
    public Image MainStoryButton;

    public Image EventStillButton;
    public Image EventStoryButton;
    public Image EventVoiceButton;

    /// <summary>
    /// Button currently drawn red; ChangeButtonColor turns it blue when another item is chosen in
    /// the same section.
    /// </summary>
    private Image LastButton;

    public GameObject UIShade;
    private AlbumVolumeManager VolumeManager;

    /// <summary>
    /// Shared scroll area whose ScrollRect content and height are switched for each view.
    /// </summary>
    private GameObject ScrollBase;

    private GameObject ContentMain;
    private GameObject[] ContentSub;

    private GameObject[,] ScrollEvent;

    /// <summary>
    /// Container shown by the last build; CheckDisp hides it when the section or item changes.
    /// </summary>
    private GameObject LastContent;

    private GameObject VolumeBase;

    /// <summary>
    /// Full catalogs of still and episode entries. CreateStillMain and CreateStoryMain filter them
    /// so that locked entries appear next to owned ones.
    /// </summary>
    private List<CIUserAlbum> MasterStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> MasterEPISODE = new List<CIUserAlbum>();

    /// <summary>
    /// Per-tab lists filled by AlbumInit callbacks. Tabs 1 to 5 map to Chara1 to Chara5 and tab 0
    /// maps to Other; the Get* methods return copies of these lists.
    /// </summary>
    private List<CIUserAlbum> Chara1MainStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara2MainStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara3MainStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara4MainStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara5MainStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> OtherMainStill = new List<CIUserAlbum>();

    private List<CIUserAlbum> Chara1MainStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara2MainStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara3MainStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara4MainStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara5MainStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> OtherMainStory = new List<CIUserAlbum>();

    private List<CIUserAlbum> Chara1EventStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara2EventStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara3EventStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara4EventStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara5EventStill = new List<CIUserAlbum>();
    private List<CIUserAlbum> OtherEventStill = new List<CIUserAlbum>();

    private List<CIUserAlbum> Chara1EventStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara2EventStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara3EventStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara4EventStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara5EventStory = new List<CIUserAlbum>();
    private List<CIUserAlbum> OtherEventStory = new List<CIUserAlbum>();

    private List<CIUserAlbum> Chara1EventVoice = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara2EventVoice = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara3EventVoice = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara4EventVoice = new List<CIUserAlbum>();
    private List<CIUserAlbum> Chara5EventVoice = new List<CIUserAlbum>();
    private List<CIUserAlbum> OtherEventVoice = new List<CIUserAlbum>();

    public int EventCount = 2;
    public int ItemCount = 4;

    /// <summary>
    /// Owned entries for the view being built; each builder reassigns it.
    /// </summary>
    private List<CIUserAlbum> AlbumList = new List<CIUserAlbum>();

    /// <summary>
    /// Event title cache keyed by event id, filled through TitleSet.
    /// </summary>
    private Dictionary<int, string> EventNameList = new Dictionary<int, string>();

    /// <summary>
    /// Row pools, one per view, each starting with its scene row at index 0. Index i always holds
    /// row or block i, and rows are reused across rebuilds rather than destroyed.
    /// </summary>
    private List<GameObject> MainStillList = new List<GameObject>();
    private List<GameObject> MainStoryList = new List<GameObject>();

    private List<GameObject> EventStillList = new List<GameObject>();
    private List<GameObject> EventStoryList = new List<GameObject>();
    private List<GameObject> EventVoiceList = new List<GameObject>();

    /// <summary>
    /// SelectItem is the item the UI asks for and NowItem the item currently shown; AlbumEvent
    /// rebuilds when they differ.
    /// </summary>
    [NonSerialized]
    public OBJECT_TYPE SelectItem, NowItem = OBJECT_TYPE.EPISODE;
    private string NowButton;

    [NonSerialized]
    public int NowTab;

    /// <summary>
    /// Set by CheckAlbumChange and cleared by ActionOk; while it is true, CheckAlbumChange returns
    /// false.
    /// </summary>
    public bool AlbumPlayFlg = false;
    /// <summary>
    /// True from the start of a rebuild in AlbumEvent until CreateMain or CreateEvent finishes.
    /// </summary>
    private bool CoroutineFlg = false;
    /// <summary>
    /// Lets CheckSceneEffect run its body only once per screen.
    /// </summary>
    private bool SceneEffectEndFlg = false;
    /// <summary>
    /// Scroll area size captured in Start. Every view restores it except voice, which keeps the
    /// width and sets the height to 617.
    /// </summary>
    private Vector2 ScrollBaseSize;
    private CAlbum UserAlbum;
    /// <summary>
    /// High-water marks of rows created in each pool. Rows from the current count up to the mark
    /// are hidden, not destroyed. Example: after a 5-row build and then a 3-row build, rows 3 and 4
    /// are inactive and the mark stays 5.
    /// </summary>
    private int MainStillLimit = 0, MainStoryLimit = 0, EventStillLimit = 0, EventStoryLimit = 0, EventVoiceLimit = 0;
    /// <summary>
    /// Thumbnail cache keyed by album id, filled by StartStillRead and SetImage.
    /// </summary>
    private Dictionary<int, Sprite> SpritDic = new Dictionary<int, Sprite>();
    private UIHeader m_UIHeader;

    /// <summary>
    /// Set once every thumbnail for the starting tab's main stills, or its event stills, has
    /// loaded.
    /// </summary>
    bool MainCharaStillReadFlg = false;
    bool EventCharaStillReadFlg = false;

    /// <summary>
    /// Set once every thumbnail for all other tabs' main stills, or their event stills, has loaded.
    /// </summary>
    bool MainStillReadFlg = false;
    bool EventStillReadFlg = false;

    /// <summary>
    /// Loads the header UI part on first access and keeps it for later calls.
    /// </summary>
    private UIHeader mUIHeader
    {
        get
        {
            if (m_UIHeader == null)
            {
                m_UIHeader = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;
            }
            return m_UIHeader;
        }
    }

    private AlbumTopManager TopBase;
    private AlbumTabManager TabManager;

    private ModMasterEvent MEvent;

    private CUser cUser;

    // Use this for initialization
    private void Start()
    {
        // Finds the top manager, the tab manager and the scroll area by object name, so objects
        // with those names must exist in the scene when Start runs.
        TopBase = GameObject.Find("TopBase").transform.GetComponent<AlbumTopManager>();
        TabManager = GameObject.Find("TabBase").transform.GetComponent<AlbumTabManager>();
        ScrollBase = GameObject.Find("ScrollBase");
        VolumeManager = VolumePrefab.GetComponent<AlbumVolumeManager>();

        VolumeBase = VolumePrefab.transform.FindChild("VolumeBase").gameObject;

        // CAlbum and CUser send the server requests; their callbacks fill the lists and options
        // that the rest of the class reads.
        UserAlbum = new CAlbum();
        cUser = new CUser();

        // Seeds each pool with its scene row so that index 0 exists before any build.
        MainStillList.Add(ScrollStillMainPrefab);
        MainStoryList.Add(ScrollStoryMainPrefab);

        EventStillList.Add(BaseEventStillPrefab);
        EventStoryList.Add(BaseEventStoryPrefab);
        EventVoiceList.Add(BaseEventVoicePrefab);

        ScrollBaseSize = ScrollBase.transform.GetComponent<RectTransform>().sizeDelta;

        // AlbumInit only sends requests; each list stays empty until its callback arrives.
        AlbumInit();

        /*タブの判定*/
        int EpisodeCharaId = MonoSingleton<EpisodeManager>.instance.AlbumCharaId;
        int VoiceCharaId = 0;
        // A nonzero value read from this scene parameter opens the event voice view on that tab.
        CachedMonoSingleton<SceneManager>.instance.GetChangeSceneParam<int>("GACHA_TO_ALBUM_VOICE", ref VoiceCharaId);

        // Order of precedence: a pending episode handoff (any value but -1) comes first, then a
        // voice handoff, and otherwise the still view opens on the profile's main character.
        if (EpisodeCharaId != -1)
        {
            NowTab = EpisodeCharaId;
            NowItem = OBJECT_TYPE.EPISODE;
            SelectItem = OBJECT_TYPE.EPISODE;
            // Returning from an episode draws the story button of that section red and makes it
            // LastButton.
            if(MonoSingleton<EpisodeManager>.instance.AlbumType == AlbumTopManager.MainType.Main)
            {
                MainStillButton.sprite = ButtonBlue;
                MainStoryButton.sprite = ButtonRed;
                LastButton = MainStoryButton;
            }
            else
            {
                EventStillButton.sprite = ButtonBlue;
                EventStoryButton.sprite = ButtonRed;
                LastButton = EventStoryButton;
            }
        }
        else if (VoiceCharaId != 0)
        {
            NowTab = VoiceCharaId;
            NowItem = OBJECT_TYPE.VOICE;
            SelectItem = OBJECT_TYPE.VOICE;
            EventVoiceButton.sprite = ButtonRed;
            EventStoryButton.sprite = ButtonBlue;
            EventStillButton.sprite = ButtonBlue;
            LastButton = EventVoiceButton;
            // Shows the volume panel, because SelectItem is already VOICE at this point.
            CheckDisp();
        }
        else
        {
            NowItem = OBJECT_TYPE.STILL;
            SelectItem = OBJECT_TYPE.STILL;
            MainStillButton.sprite = ButtonRed;
            MainStoryButton.sprite = ButtonBlue;
            LastButton = MainStillButton;
            // NowTab is assigned only when the profile callback runs.
            cUser.getUserProfile(this, e =>
            {
                NowTab = e.main_character_id;
            });
        }
        TabManager.SelectTab = NowTab;

        // Thumbnail preloading runs alongside the first build.
        StartCoroutine(StartStillRead());

        // Still views wait until the starting tab's thumbnails are loaded before building; story
        // and voice views build at once.
        if (NowItem == OBJECT_TYPE.STILL)
        {
            StartCoroutine(WaitStartLoad());
        }
        else
        {
            if(TopBase.SelectMain == AlbumTopManager.MainType.Main)
            {
                StartCoroutine(CreateMain());
            }
            else
            {
                StartCoroutine(CreateEvent());
            }
        }
    }

    /// <summary>
    /// Polls once per frame until the starting tab's thumbnails for the selected section are
    /// loaded, then builds that section.
    /// </summary>
    IEnumerator WaitStartLoad() {
        if (TopBase.SelectMain == AlbumTopManager.MainType.Main) {
            while (!MainCharaStillReadFlg) {
                yield return null;
            }

            StartCoroutine(CreateMain());
        }
        else {
            while (!EventCharaStillReadFlg) {
                yield return null;
            }

            StartCoroutine(CreateEvent());
        }
    }

    /// <summary>
    /// Shows the connecting indicator and keeps it up until both the starting tab and all other
    /// tabs have finished loading thumbnails for the given section. ChangeAlbumList waits on this
    /// before it rebuilds.
    /// </summary>
    IEnumerator WaitSecondLoad(AlbumTopManager.MainType AlbumType) {
        CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();

        if (AlbumType == AlbumTopManager.MainType.Main) {
            while (!MainCharaStillReadFlg) {
                yield return null;
            }

            while (!MainStillReadFlg) {
                yield return null;
            }
        }
        else {
            while (!EventCharaStillReadFlg) {
                yield return null;
            }

            while (!EventStillReadFlg) {
                yield return null;
            }
        }

        CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Gate for an album interaction. It returns false while a scene change, another interaction or
    /// a rebuild is in progress. Otherwise it marks an interaction as running and disables the
    /// header icons until ActionOk.
    /// </summary>
    public bool CheckAlbumChange()
    {
        if (CachedMonoSingleton<SceneManager>.instance.IsChange)
        {
            return false;
        }

        if (AlbumPlayFlg || CoroutineFlg)
        {
            return false;
        }

        AlbumPlayFlg = true;
        mUIHeader.SetIconState(false);

        return true;
    }

    /// <summary>
    /// Ends the interaction started by CheckAlbumChange and re-enables the header icons; CreateMain
    /// and CreateEvent also call it after every build.
    /// </summary>
    public void ActionOk()
    {
        AlbumPlayFlg = false;
        mUIHeader.SetIconState(true);
    }

    /// <summary>
    /// Applies the pending selection. When the section, item or tab differs from what is shown, it
    /// hides the old content, commits the selection and rebuilds. When nothing changed, it only
    /// releases the interaction. During a running rebuild a changed selection does nothing.
    /// </summary>
    public void AlbumEvent()
    {
        if (TopBase.NowMain != TopBase.SelectMain || NowItem != SelectItem || NowTab != TabManager.SelectTab)
        {
            if (!CoroutineFlg)
            {
                CoroutineFlg = true;
                // CheckDisp must run before the Now fields are overwritten, because it compares
                // them with the Select values to decide whether to hide LastContent.
                CheckDisp();
                TopBase.NowMain = TopBase.SelectMain;
                NowItem = SelectItem;
                NowTab = TabManager.SelectTab;
                DestroyImmediate(ContentMain);
                ContentMain = null;
                StartCoroutine(ChangeAlbumList());
            }
        }
        else
        {
            ActionOk();
        }
    }

    private IEnumerator ChangeAlbumList()
    {
        // Waits for thumbnails first. Main views restore the scroll size here, while event views
        // set it inside CreateEvent.
        yield return StartCoroutine(WaitSecondLoad(TopBase.SelectMain));

        switch (TopBase.SelectMain)
        {
            case AlbumTopManager.MainType.Main:
                ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = ScrollBaseSize;
                yield return StartCoroutine(CreateMain());
                break;
            case AlbumTopManager.MainType.Event:
                yield return StartCoroutine(CreateEvent());
                break;
        }
    }

    /// <summary>
    /// On a section change, all buttons reset so that both still buttons are red, and the item goes
    /// back to STILL. Otherwise, if the item changed, the previous button turns blue and
    /// SelectButton turns red, so SelectButton must be passed in that case.
    /// </summary>
    public void ChangeButtonColor(Image SelectButton = null)
    {
        if (TopBase.NowMain != TopBase.SelectMain)
        {
            MainStillButton.sprite = ButtonRed;
            MainStoryButton.sprite = ButtonBlue;
            EventStillButton.sprite = ButtonRed;
            EventStoryButton.sprite = ButtonBlue;
            EventVoiceButton.sprite = ButtonBlue;
            Debug.Log(TopBase.SelectMain);
            if (TopBase.SelectMain == AlbumTopManager.MainType.Main)
            {
                LastButton = MainStillButton;
            }
            else
            {
                LastButton = EventStillButton;
            }
            NowItem = OBJECT_TYPE.STILL;
            SelectItem = OBJECT_TYPE.STILL;
        }
        else
        {
            if (NowItem != SelectItem)
            {
                LastButton.sprite = ButtonBlue;
                SelectButton.sprite = ButtonRed;
                LastButton = SelectButton;
            }
        }
    }

    /// <summary>
    /// Puts the thumbnail for album Id on img. The cached sprite is used only when Id is in
    /// SpritDic and img already has a sprite. In every other case the sprite is loaded, and the
    /// callback sets both img and the cache.
    /// </summary>
    public void SetImage(Image img, int Id)
    {
        Sprite NewSprite;
        string ThumbPath = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(Id, 5, 0, false);

        if (!SpritDic.TryGetValue(Id, out NewSprite))
        {
            CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                icon =>
                {
                    img.sprite = icon;
                    SpritDic[Id] = icon;
                });
        }
        else
        {
            if (img.sprite == null)
            {
                CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                    icon =>
                    {
                        img.sprite = icon;
                        SpritDic[Id] = icon;
                    });
            }
            else
            {
                img.sprite = NewSprite;
            }
        }
    }

    /// <summary>
    /// Builds the main section for SelectItem, then finishes the first-entry scene effect and
    /// clears the rebuild and interaction flags.
    /// </summary>
    private IEnumerator CreateMain()
    {
        switch (SelectItem)
        {
            case OBJECT_TYPE.STILL:
                yield return StartCoroutine(CreateStillMain());
                break;
            case OBJECT_TYPE.EPISODE:
                yield return StartCoroutine(CreateStoryMain());
                break;
        }
        CheckSceneEffect();
        CoroutineFlg = false;
        ActionOk();
    }

    /// <summary>
    /// Lays out the catalog stills for the selected tab, three per row. The catalog is the master
    /// list filtered to this character, event_id 0 and show_catalog 1. Each entry found by id in
    /// the owned list gets its thumbnail and a clickable button; the rest show NoStillBG and the
    /// Lock image. Nothing is built when the master list is empty.
    /// </summary>
    private IEnumerator CreateStillMain()
    {
        if (MasterStill.Count != 0)
        {
            List<CIUserAlbum> MainStillStatus = new List<CIUserAlbum>();
            AlbumList = new List<CIUserAlbum>(GetMainStill(TabManager.SelectTab));
            MainStillStatus = MasterStill.FindAll(still => still.character_id == TabManager.SelectTab && still.event_id == 0 && still.show_catalog == 1);

            ContentMainStillPrefab.SetActive(true);
            ContentMainStillPrefab.GetComponent<VerticalLayoutGroup>().enabled = true;
            ContentMainStillPrefab.GetComponent<ContentSizeFitter>().enabled = true;

            // Rows come from ceiling division: 7 entries give 7 / 3 = 2, plus 1 for the remainder,
            // so 3 rows.
            int StillCount = MainStillStatus.Count / 3;
            if (MainStillStatus.Count % 3 != 0)
            {
                StillCount++;
            }

            for (int i = 0; i < StillCount; i++)
            {
                // The first build reuses the scene row at index 0, rows at or beyond the
                // high-water mark are created, and any other row is reused as it is.
                if (i == 0 && MainStillLimit == 0)
                {

                }
                else if (i >= MainStillLimit)
                {
                    MainStillList.Add(Instantiate(ScrollStillMainPrefab) as GameObject);
                    MainStillList[i].transform.SetParent(ContentMainStillPrefab.transform);
                    MainStillList[i].transform.localScale = Vector3.one;
                    MainStillList[i].transform.localPosition = Vector3.zero;
                }

                GameObject ScrollMain = MainStillList[i];

                // Inactive buttons are included; each row must hold at least three.
                album_btn_main[] BtnMain = ScrollMain.transform.GetComponentsInChildren<album_btn_main>(true);

                // First catalog index on this row; row 2 starts at entry 6.
                int StillNum = i * 3;
                int j;
                for (j = 0; j < 3 && j + StillNum < MainStillStatus.Count; j++)
                {
                    BtnMain[j].transform.GetComponent<Image>().enabled = false;
                    // Owned entries are matched to catalog entries by id; -1 means the entry is
                    // not owned.
                    int StillNo = AlbumList.FindIndex(Album => Album.id == MainStillStatus[j + StillNum].id);
                    if (StillNo != -1)
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.GetComponent<Button>().enabled = true;
                        BtnMain[j].transform.FindChild("Lock").GetComponent<Image>().enabled = false;
                        SetImage(BtnMain[j].transform.GetComponent<Image>(), AlbumList[StillNo].id);
                        BtnMain[j].SetStatus(AlbumList[StillNo], true);
                    }
                    else
                    {
                        BtnMain[j].transform.GetComponent<Image>().sprite = NoStillBG;
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.FindChild("Lock").GetComponent<Image>().enabled = true;
                        BtnMain[j].SetStatus(MainStillStatus[j + StillNum], false);
                    }
                    // Yields after each slot so that the work spreads over frames.
                    yield return null;
                }

                // Blanks the unused slots of a short last row; with 7 entries, row 2 keeps slot 0
                // and hides slots 1 and 2.
                for (int k = j; k < 3; k++)
                {
                    BtnMain[k].transform.GetComponent<Image>().enabled = false;
                    BtnMain[k].transform.GetComponent<Button>().enabled = false;
                    BtnMain[k].transform.FindChild("Lock").GetComponent<Image>().enabled = false;
                }
            }

            for (int i = 0; i < StillCount; i++)
            {
                MainStillList[i].SetActive(true);
            }

            // Hides rows left over from a larger earlier build.
            for (int i = StillCount; i < MainStillLimit; i++)
            {
                MainStillList[i].SetActive(false);
            }

            ScrollBase.transform.GetComponent<ScrollRect>().content = ContentMainStillPrefab.transform.GetComponent<RectTransform>();
            // Raises the high-water mark only; it never shrinks.
            if(MainStillLimit < StillCount)
            {
                MainStillLimit = StillCount;
            }

            LastContent = ContentMainStillPrefab;
        }
    }

    /// <summary>
    /// Same pooled layout as CreateStillMain, with two episodes per row. Owned episodes show their
    /// name and a clickable button; the others show the catalog name under GrayOut with the button
    /// disabled.
    /// </summary>
    private IEnumerator CreateStoryMain()
    {
        if (MasterEPISODE.Count != 0)
        {
            List<CIUserAlbum> MainStoryStatus = new List<CIUserAlbum>();
            AlbumList = new List<CIUserAlbum>(GetMainStory(TabManager.SelectTab));
            MainStoryStatus = MasterEPISODE.FindAll(episode => episode.character_id == TabManager.SelectTab && episode.event_id == 0 && episode.show_catalog == 1);

            ContentMainStoryPrefab.SetActive(true);
            ContentMainStoryPrefab.GetComponent<VerticalLayoutGroup>().enabled = true;
            ContentMainStoryPrefab.GetComponent<ContentSizeFitter>().enabled = true;

            // 5 episodes give 5 / 2 = 2, plus 1, so 3 rows.
            int StillCount = MainStoryStatus.Count / 2;
            if (MainStoryStatus.Count % 2 != 0)
            {
                StillCount++;
            }

            for (int i = 0; i < StillCount; i++)
            {
                if (i == 0 && MainStoryLimit == 0)
                {

                }
                else if (i >= MainStoryLimit)
                {
                    MainStoryList.Add(Instantiate(ScrollStoryMainPrefab) as GameObject);
                    MainStoryList[i].transform.SetParent(ContentMainStoryPrefab.transform);
                    MainStoryList[i].transform.localScale = Vector3.one;
                    MainStoryList[i].transform.localPosition = Vector3.zero;
                }

                GameObject ScrollMain = MainStoryList[i];
                ScrollMain.SetActive(true);

                album_btn_main[] BtnMain = ScrollMain.transform.GetComponentsInChildren<album_btn_main>(true);

                int StillNum = i * 2;
                int j;
                for (j = 0; j < 2 && j + StillNum < MainStoryStatus.Count; j++)
                {
                    int StillNo = AlbumList.FindIndex(Album => Album.id == MainStoryStatus[j + StillNum].id);
                    if (StillNo != -1)
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.GetComponent<Button>().enabled = true;
                        BtnMain[j].SetStatus(AlbumList[StillNo], true);
                        BtnMain[j].transform.FindChild("StoryTitle").GetComponent<Text>().text = AlbumList[StillNo].name; 
                        BtnMain[j].transform.FindChild("GrayOut").gameObject.SetActive(false);
                    }
                    else
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.GetComponent<Button>().enabled = false;
                        BtnMain[j].transform.FindChild("GrayOut").GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.FindChild("StoryTitle").GetComponent<Text>().text = MainStoryStatus[j + StillNum].name;
                        BtnMain[j].transform.FindChild("GrayOut").gameObject.SetActive(true);
                    }
                    yield return null;
                }

                // Hides unused slots of a short last row; the title text is left as it was.
                for (int k = j; k < 2; k++)
                {
                    BtnMain[k].transform.GetComponent<Image>().enabled = false;
                    BtnMain[k].transform.GetComponent<Button>().enabled = false;
                }
            }

            for (int i = StillCount; i < MainStoryLimit; i++)
            {
                MainStoryList[i].SetActive(false);
            }

            if (MainStoryLimit < StillCount)
            {
                MainStoryLimit = StillCount;
            }

            ScrollBase.transform.GetComponent<ScrollRect>().content = ContentMainStoryPrefab.transform.GetComponent<RectTransform>();
            LastContent = ContentMainStoryPrefab;
        }
    }

    /// <summary>
    /// Writes the still id and menu type into the option object held by VolumeManager, saves it,
    /// and then shows a confirmation popup. The popup's button unloads the asset bundle named by
    /// the id, fades to the my page scene without stacking this one, and moves the header and
    /// bottom bars.
    /// </summary>
    public void SetStillMyPage(int id)
    {
        CIUserOption system = VolumeManager.system;
        system.still_id = id;
        system.my_page_menu_type = 1;
        
        cUser.SetUserOption(this, system, result2 =>
        {
            UIPopupWindow popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "設定完了", 
                "スチルをマイページに設定しました。");

            popup.addButton("マイページに\n戻る", AtlasTable._Common.ecommon.common_btn_m_red,
                0f, 0, () =>
                {
                    CachedMonoSingleton<LoadAssetBundle>.instance.UnloadAssetBundle(id.ToString(), true);
                    CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._MyPage, ChangeSceneManager.eChangeType.Fade,
                        SceneManager.ChangeType.CurrentNoStack);
                    // The header and bottom bars are found by their instantiated object names.
                    UIHeader UiHeader = GameObject.Find("UIHeader(Clone)").GetComponent<UIHeader>();
                    UIBottom UiBottom = GameObject.Find("UIBottom(Clone)").GetComponent<UIBottom>();
                    UiHeader.MoveHeader();
                    UiBottom.MoveBottom();
                    return (true);
                });
            // Runs as soon as the save callback opens the popup, not when the popup button is
            // pressed.
            VolumeManager.ChangeVolume();
        });
    }

    /// <summary>
    /// False while a SaveVolume request is pending; its callback sets it back to true.
    /// </summary>
    public bool SaveVolumeFlg = true;

    /// <summary>
    /// Does nothing when VolumeManager has no option object.
    /// </summary>
    public void SaveVolume()
    {
        if (VolumeManager.system != null)
        {
            SaveVolumeFlg = false;
            cUser.SetUserOption(this, VolumeManager.system, result =>
            {
                SaveVolumeFlg = true;
            });
        }
    }

    /// <summary>
    /// Sets the scroll area size for the item, builds the event view, and then clears the flags as
    /// CreateMain does.
    /// </summary>
    private IEnumerator CreateEvent()
    {
        switch (SelectItem)
        {
            case OBJECT_TYPE.STILL:
                ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = ScrollBaseSize;
                yield return StartCoroutine(CreateStillEvent());
                break;
            case OBJECT_TYPE.EPISODE:
                ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = ScrollBaseSize;
                yield return StartCoroutine(CreateStoryEvent());
                break;
            case OBJECT_TYPE.VOICE:
                Vector2 pos = ScrollBaseSize;
                pos.y = 617f;
                ScrollBase.transform.GetComponent<RectTransform>().sizeDelta = pos;
                yield return StartCoroutine(CreateVoiceEvent());
                break;
        }
        CheckSceneEffect();
        CoroutineFlg = false;
        ActionOk();
    }

    /// <summary>
    /// Groups the tab's owned event stills by event_id into one pooled block per event. Each block
    /// gets a title and rows of three thumbnails that are added inside its ScrollItemBase as
    /// needed.
    /// </summary>
    private IEnumerator CreateStillEvent()
    {
        AlbumList = GetEventStill(TabManager.SelectTab);

        int EventCount = 0;
        List<EventCountClass> EventIdList = new List<EventCountClass>();

        // Counts entries per event in order of first appearance; ids 10, 12, 10 give [(10, 2),
        // (12, 1)].
        AlbumList.ForEach(obj => {
            int EventIndex = EventIdList.FindIndex(id => id.EventId == obj.event_id);
            if (EventIndex == -1)
            {
                EventCountClass EventIdInfo = new EventCountClass();
                EventIdInfo.EventId = obj.event_id;
                EventIdInfo.Count = 1;
                EventIdList.Add(EventIdInfo);
            }
            else
            {
                EventIdList[EventIndex].Count++;
            }
        });

        EventIdList.ForEach(obj => {
            int Disp = obj.Count / 3;
            if (obj.Count % 3 != 0)
            {
                Disp++;
            }
            if (EventCount < Disp)
            {
                EventCount = Disp;
            }
        });

        ContentEventStillPrefab.SetActive(true);

        // Block pooling matches the main views: index 0 is the scene block, and blocks at or
        // beyond EventStillLimit are created.
        for (int i = 0; i < EventIdList.Count; i++)
        {
            if (i == 0 && EventStillLimit == 0)
            {

            }
            else if (i >= EventStillLimit)
            {
                EventStillList.Add(Instantiate(BaseEventStillPrefab) as GameObject);
                EventStillList[i].transform.SetParent(ContentEventStillPrefab.transform);
                EventStillList[i].transform.localScale = Vector3.one;
                EventStillList[i].transform.localPosition = Vector3.zero;
            }

            GameObject ScrollMain = EventStillList[i];
            ScrollMain.SetActive(true);

            List<CIUserAlbum> DisplayList = new List<CIUserAlbum>();
            DisplayList = AlbumList.FindAll(Album => Album.event_id == EventIdList[i].EventId);

            int count = DisplayList.Count / 3;
            if (DisplayList.Count % 3 != 0)
            {
                count++;
            }

            TitleSet(EventIdList[i].EventId, ScrollMain);

            // Block height is 330 for the first row plus 245 for each extra row; 4 stills make 2
            // rows, giving 575.
            ScrollMain.transform.GetComponent<LayoutElement>().minHeight = EventStillConSize + 245f * (count - 1);

            GameObject ScrollItemBase = ScrollMain.transform.FindChild("ScrollItemBase").gameObject;

            // Rows inside a block are children of ScrollItemBase. Child 0 is the template, which
            // is copied when more rows are needed; existing children are reused.
            for (int n = 0; n < count; n++)
            {
                GameObject ScrollEvent;
                if (n == 0 && ScrollItemBase.transform.childCount == 1)
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(0).gameObject;
                }
                else if(n >= ScrollItemBase.transform.childCount)
                {
                    ScrollEvent = Instantiate(ScrollItemBase.transform.GetChild(0).gameObject) as GameObject;
                    ScrollEvent.transform.SetParent(ScrollItemBase.transform);
                    ScrollEvent.transform.localScale = Vector3.one;
                    ScrollEvent.transform.localPosition = Vector3.zero;
                    Vector2 pos = ScrollEvent.transform.GetComponent<RectTransform>().anchoredPosition;
                    pos.x = 0f;
                    // New rows are placed 245 apart, starting 92 below the top; row 2 lands at y =
                    // -582.
                    pos.y = -(n * 245 + 92);
                    ScrollEvent.transform.GetComponent<RectTransform>().anchoredPosition = pos;
                }
                else
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(n).gameObject;
                }
                ScrollEvent.SetActive(true);
                album_btn_main[] BtnMain = ScrollEvent.transform.FindChild("StillList").GetComponentsInChildren<album_btn_main>(true);
                int StillNum = n * 3;
                // Slots past the event's last entry are hidden; with 4 stills, the second row
                // shows slot 0 only.
                for (int j = 0; j < 3; j++)
                {
                    if((j + StillNum) < DisplayList.Count)
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.GetComponent<Button>().enabled = true;
                        BtnMain[j].SetStatus(DisplayList[n * 3 + j], true);
                        SetImage(BtnMain[j].transform.GetComponent<Image>(), DisplayList[n * 3 + j].id);
                    }
                    else
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = false;
                        BtnMain[j].transform.GetComponent<Button>().enabled = false;
                    }
                }

            }

            // Hides rows left from an earlier, larger build of this block.
            for (int n = count; n < ScrollItemBase.transform.childCount; n++)
            {
                ScrollItemBase.transform.GetChild(n).gameObject.SetActive(false);
            }
            // One frame per event block.
            yield return null;
        }

        // If no event block has ever been built, the scene block is hidden. Otherwise, blocks from
        // the current count up to the mark are hidden.
        if(EventIdList.Count == 0 && EventStillLimit == 0)
        {
            EventStillList[0].SetActive(false);
        }
        else
        {
            for (int i = EventIdList.Count; i < EventStillLimit; i++)
            {
                EventStillList[i].SetActive(false);
            }
        }

        ScrollBase.transform.GetComponent<ScrollRect>().content = ContentEventStillPrefab.transform.GetComponent<RectTransform>();

        if (EventStillLimit < EventIdList.Count)
        {
            EventStillLimit = EventIdList.Count;
        }

        LastContent = ContentEventStillPrefab;
    }

    /// <summary>
    /// Works like CreateStillEvent, but with two titled episodes per row and no thumbnails.
    /// </summary>
    private IEnumerator CreateStoryEvent()
    {
        AlbumList = GetEventStory(TabManager.SelectTab);

        int StoryCount = 0;
        List<EventCountClass> EventIdList = new List<EventCountClass>();

        AlbumList.ForEach(obj => {
            int EventIndex = EventIdList.FindIndex(id => id.EventId == obj.event_id);
            if (EventIndex == -1)
            {
                EventCountClass EventIdInfo = new EventCountClass();
                EventIdInfo.EventId = obj.event_id;
                EventIdInfo.Count = 1;
                EventIdList.Add(EventIdInfo);
            }
            else
            {
                EventIdList[EventIndex].Count++;
            }
        });

        // Computes the largest row count over all events.
        EventIdList.ForEach(obj => {
            int Disp = obj.Count / 2;
            if (obj.Count % 2 != 0)
            {
                Disp++;
            }
            if (StoryCount < Disp)
            {
                StoryCount = Disp;
            }
        });

        ContentEventStoryPrefab.SetActive(true);

        for (int i = 0; i < EventIdList.Count; i++)
        {
            if (i == 0 && EventStoryLimit == 0)
            {

            }
            else if (i >= EventStoryLimit)
            {
                EventStoryList.Add(Instantiate(BaseEventStoryPrefab) as GameObject);
                EventStoryList[i].transform.SetParent(ContentEventStoryPrefab.transform);
                EventStoryList[i].transform.localScale = Vector3.one;
                EventStoryList[i].transform.localPosition = Vector3.zero;
            }

            GameObject ScrollMain = EventStoryList[i];
            ScrollMain.SetActive(true);

            List<CIUserAlbum> DisplayList = new List<CIUserAlbum>();
            DisplayList = AlbumList.FindAll(Album => Album.event_id == EventIdList[i].EventId);

            int count = DisplayList.Count / 2;
            if (DisplayList.Count % 2 != 0)
            {
                count++;
            }

            TitleSet(EventIdList[i].EventId, ScrollMain);

            Debug.Log("count : " + count);
            // Height is 94.6 plus the template row's minimum height for each row; 3 episodes give
            // 2 rows.
            ScrollMain.transform.GetComponent<LayoutElement>().minHeight = 94.6f + ScrollMain.transform.FindChild("ScrollItemBase").GetChild(0).GetComponent<LayoutElement>().minHeight * count;

            GameObject ScrollItemBase = ScrollMain.transform.FindChild("ScrollItemBase").gameObject;

            for (int n = 0; n < count; n++)
            {
                GameObject ScrollEvent;
                if (n == 0 && ScrollItemBase.transform.childCount == 1)
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(0).gameObject;
                }
                else if (n >= ScrollItemBase.transform.childCount)
                {
                    ScrollEvent = Instantiate(ScrollItemBase.transform.GetChild(0).gameObject) as GameObject;
                    ScrollEvent.transform.SetParent(ScrollItemBase.transform);
                    ScrollEvent.transform.localScale = Vector3.one;
                    ScrollEvent.transform.localPosition = Vector3.zero;
                }
                else
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(n).gameObject;
                }
                ScrollEvent.SetActive(true);
                album_btn_main[] BtnMain = ScrollEvent.transform.GetComponentsInChildren<album_btn_main>(true);
                int StillNum = n * 2;
                for (int j = 0; j < 2; j++)
                {
                    if ((j + StillNum) < DisplayList.Count)
                    {
                        BtnMain[j].SetStatus(DisplayList[n * 2 + j], true);
                        BtnMain[j].transform.GetComponent<Image>().enabled = true;
                        BtnMain[j].transform.GetComponent<Button>().enabled = true;
                        BtnMain[j].transform.FindChild("StoryTitle").GetComponent<Text>().enabled = true;
                        BtnMain[j].transform.FindChild("StoryTitle").GetComponent<Text>().text = DisplayList[n * 2 + j].name;

                    }
                    else
                    {
                        BtnMain[j].transform.GetComponent<Image>().enabled = false;
                        BtnMain[j].transform.GetComponent<Button>().enabled = false;
                        BtnMain[j].transform.FindChild("StoryTitle").GetComponent<Text>().enabled = false;
                    }
                }
            }

            for (int n = count; n < ScrollItemBase.transform.childCount; n++)
            {
                ScrollItemBase.transform.GetChild(n).gameObject.SetActive(false);
            }
            yield return null;
        }

        if(EventIdList.Count == 0 && EventStoryLimit == 0)
        {
            EventStoryList[0].SetActive(false);
        }
        else
        {
            for (int i = EventIdList.Count; i < EventStoryLimit; i++)
            {
                EventStoryList[i].SetActive(false);
            }
        }

        ScrollBase.transform.GetComponent<ScrollRect>().content = ContentEventStoryPrefab.transform.GetComponent<RectTransform>();

        if (EventStoryLimit < EventIdList.Count)
        {
            EventStoryLimit = EventIdList.Count;
        }

        LastContent = ContentEventStoryPrefab;
    }

    /// <summary>
    /// Works like CreateStillEvent, but with one voice per row. Each row gets a play button bound
    /// to the entry and a Txt_Voice label showing its name.
    /// </summary>
    private IEnumerator CreateVoiceEvent()
    {
        AlbumList = GetEventVoice(TabManager.SelectTab);

        int EventCount = 0;
        List<EventCountClass> EventIdList = new List<EventCountClass>();

        AlbumList.ForEach(obj =>
        {
            int EventIndex = EventIdList.FindIndex(id => id.EventId == obj.event_id);
            if (EventIndex == -1)
            {
                EventCountClass EventIdInfo = new EventCountClass();
                EventIdInfo.EventId = obj.event_id;
                EventIdInfo.Count = 1;
                EventIdList.Add(EventIdInfo);
            }
            else
            {
                EventIdList[EventIndex].Count++;
            }
        });

        EventIdList.ForEach(obj =>
        {
            int Disp = obj.Count;
            if (EventCount < Disp)
            {
                EventCount = Disp;
            }
        });

        ContentEventVoicePrefab.SetActive(true);

        for (int i = 0; i < EventIdList.Count; i++)
        {
            if (i == 0 && EventVoiceLimit == 0)
            {

            }
            else if (i >= EventVoiceLimit)
            {
                EventVoiceList.Add(Instantiate(BaseEventVoicePrefab) as GameObject);
                EventVoiceList[i].transform.SetParent(ContentEventVoicePrefab.transform);
                EventVoiceList[i].transform.localScale = Vector3.one;
                EventVoiceList[i].transform.localPosition = Vector3.zero;
            }
            GameObject ScrollMain = EventVoiceList[i];
            ScrollMain.SetActive(true);

            List<CIUserAlbum> DisplayList = new List<CIUserAlbum>();
            DisplayList = AlbumList.FindAll(Album => Album.event_id == EventIdList[i].EventId);

            TitleSet(EventIdList[i].EventId, ScrollMain);

            int count = DisplayList.Count;

            // 223 for the first voice plus 125 for each further one; 3 voices give 473.
            ScrollMain.transform.GetComponent<LayoutElement>().minHeight = 223f + 125f * (count	 - 1);

            GameObject ScrollItemBase = ScrollMain.transform.FindChild("ScrollItemBase").gameObject;

            for (int n = 0; n < count; n++)
            {
                GameObject ScrollEvent;
                if (n == 0 && ScrollItemBase.transform.childCount == 1)
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(0).gameObject;
                }
                else if (n >= ScrollItemBase.transform.childCount)
                {
                    ScrollEvent = Instantiate(ScrollItemBase.transform.GetChild(0).gameObject) as GameObject;
                    ScrollEvent.transform.SetParent(ScrollItemBase.transform);
                    ScrollEvent.transform.localScale = Vector3.one;
                    ScrollEvent.transform.localPosition = Vector3.zero;
                    Vector2 pos = ScrollEvent.transform.GetComponent<RectTransform>().anchoredPosition;
                    pos.x = 0f;
                    // Same spacing formula as the event still rows.
                    pos.y = -(n * 245 + 92);
                    ScrollEvent.transform.GetComponent<RectTransform>().anchoredPosition = pos;
                }
                else
                {
                    ScrollEvent = ScrollItemBase.transform.GetChild(n).gameObject;
                }
                ScrollEvent.SetActive(true);
                album_btn_play BtnPlay = ScrollEvent.transform.FindChild("Btn_Start").GetComponent<album_btn_play>();
                // DisplayList holds exactly count entries, so every row index n has an entry.
                BtnPlay.SetStatus(DisplayList[n]);
                ScrollEvent.transform.FindChild("Txt_Voice").GetComponent<Text>().text = DisplayList[n].name;
            }

            for (int n = count; n < ScrollItemBase.transform.childCount; n++)
            {
                ScrollItemBase.transform.GetChild(n).gameObject.SetActive(false);
            }
            yield return null;
        }

        // Same hiding rule as the still and story event views.
        if (EventIdList.Count == 0 && EventVoiceLimit == 0)
        {
            EventVoiceList[0].SetActive(false);
        }
        else
        {
            for (int i = EventIdList.Count; i < EventVoiceLimit; i++)
            {
                EventVoiceList[i].SetActive(false);
            }
        }

        ScrollBase.transform.GetComponent<ScrollRect>().content = ContentEventVoicePrefab.transform.GetComponent<RectTransform>();

        if (EventVoiceLimit < EventIdList.Count)
        {
            EventVoiceLimit = EventIdList.Count;
        }

        LastContent = ContentEventVoicePrefab;
    }

    /// <summary>
    /// For an event id not yet in the cache, requests its title and stores it when the callback
    /// runs. It then writes the cached name into the block's Title text.
    /// </summary>
    private void TitleSet(int id, GameObject obj)
    {
        string EventTitle = string.Empty;
        if (!EventNameList.TryGetValue(id, out EventTitle))
        {
            UserAlbum.getEventTitle(this, id, str =>
            {
                EventNameList[id] = str;
            });
        }
        Text Title = obj.transform.FindChild("Title").GetComponent<Text>();
        Title.text = EventNameList[id];
    }

    /// <summary>
    /// Runs once, after the first build. It starts the album guide, ends the scene transition
    /// effect, and resets the episode and gacha handoff values so they do not steer a later visit.
    /// </summary>
    private void CheckSceneEffect()
    {
        if (!SceneEffectEndFlg)
        {
            MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Album, -1, "", true);

            CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
            SceneEffectEndFlg = true;

            MonoSingleton<EpisodeManager>.instance.AlbumCharaId = -1;
            MonoSingleton<EpisodeManager>.instance.AlbumType = AlbumTopManager.MainType.Main;
            CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam("GACHA_TO_ALBUM_VOICE");
        }
    }

    /// <summary>
    /// Hides the previous container only when the section or item changes, because a tab change
    /// refills the same container. The volume panel is shown only for voice.
    /// </summary>
    private void CheckDisp()
    {
        if (LastContent != null)
        {
            if (TopBase.NowMain != TopBase.SelectMain || NowItem != SelectItem)
            {
                LastContent.SetActive(false);
            }
        }

        if (SelectItem == OBJECT_TYPE.VOICE)
        {
            VolumeBase.SetActive(true);
        }
        else
        {
            VolumeBase.SetActive(false);
        }
    }
    
    /// <summary>
    /// For an entry with status 1, asks the server to open the album and calls Result only when the
    /// call succeeds. For any other status, Result is called at once. Result may be null.
    /// </summary>
    public void OpenAlbum(CIUserAlbum Status, Action Result)
    {
        if (Status.status == 1)
        {
            UserAlbum.openAlbum(this, Status.id, Status.type, result =>
            {
                if (result && Result != null)
                {
                    Result();
                }
            });
        }
        else
        {
            if (Result != null)
            {
                Result();
            }
        }
    }

    /// <summary>
    /// Preloads still thumbnails into SpritDic in four groups: the starting tab's main stills and
    /// event stills, then the main stills and event stills of all other tabs. Each group raises its
    /// flag when its count of loaded sprites reaches the group's size. An empty group sets its flag
    /// at once. Each group uses the lists as they stand when the group starts.
    /// </summary>
    public IEnumerator StartStillRead()
    {
        List<CIUserAlbum> MainCharacterStill = new List<CIUserAlbum>(GetMainStill(TabManager.SelectTab));

        if (MainCharacterStill.Count == 0)
        {
            MainCharaStillReadFlg = true;
        }
        else
        {
            int MainStillCount = 0;

            MainCharacterStill.ForEach(obj =>
            {
                string ThumbPath = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(obj.id, 5, 0, false);
                CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                    icon =>
                    {
                        SpritDic[obj.id] = icon;
                        MainStillCount++;

                        // The counter is shared by the group's callbacks; with 4 stills, the flag
                        // is set on the fourth load.
                        if (MainStillCount >= MainCharacterStill.Count) {
                            MainCharaStillReadFlg = true;
                        }
                    });
            });
        }

        List<CIUserAlbum> EventCharacterStill = new List<CIUserAlbum>(GetEventStill(TabManager.SelectTab));

        if (EventCharacterStill.Count == 0) {
            EventCharaStillReadFlg = true;
        }
        else {
            int EventStillCount = 0;

            EventCharacterStill.ForEach(obj =>
            {
                string ThumbPath = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(obj.id, 5, 0, false);
                CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                    icon =>
                    {
                        SpritDic[obj.id] = icon;
                        EventStillCount++;
                        if (EventStillCount >= EventCharacterStill.Count)
                        {
                            EventCharaStillReadFlg = true;
                        }
                    });
            });
        }

        yield return null;

        int AllOtherCount = 0;
        int AllEventCount = 0;

        // Tabs 0 to 5 cover Other and the five characters; the selected tab is skipped because it
        // was loaded above.
        for(int i = 0; i < 6; i++)
        {
            Debug.Log(i + " : AllOtherCount : " + AllOtherCount + " : " + AllEventCount);
            if (i != TabManager.SelectTab) {
                AllOtherCount += GetMainStill(i).Count;
                AllEventCount += GetEventStill(i).Count;
            }
        }

        if (AllOtherCount == 0)
        {
            MainStillReadFlg = true;
        }
        else
        {
            int OtherMainCount = 0;
            for (int i = 0; i < 6; i++)
            {
                if(i != TabManager.SelectTab)
                {
                    List<CIUserAlbum> OtherCharacterStill = new List<CIUserAlbum>(GetMainStill(i));

                    OtherCharacterStill.ForEach(obj =>
                    {
                        string ThumbPath = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(obj.id, 5, 0, false);
                        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                            icon =>
                            {
                                SpritDic[obj.id] = icon;
                                OtherMainCount++;
                                // Counts across all other tabs together, so the flag waits for the
                                // total found in the counting pass.
                                if(OtherMainCount >= AllOtherCount)
                                {
                                    MainStillReadFlg = true;
                                }
                            });
                    });
                }
            }
        }

        yield return null;

        if (AllEventCount == 0)
        {
            EventStillReadFlg = true;
        }
        else
        {
            int OtherEventCount = 0;
            for (int i = 0; i < 6; i++)
            {
                if(i != TabManager.SelectTab)
                {
                    List<CIUserAlbum> AlbumListEvent = new List<CIUserAlbum>(GetEventStill(i));

                    AlbumListEvent.ForEach(obj =>
                    {
                        string ThumbPath = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(obj.id, 5, 0, false);
                        CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(ThumbPath,
                            icon =>
                            {
                                SpritDic[obj.id] = icon;
                                OtherEventCount++;
                                if (OtherEventCount >= AllEventCount)
                                {
                                    EventStillReadFlg = true;
                                }
                            });
                    });
                }
            }
        }
    }

    /// <summary>
    /// Requests every list for tabs 0 to 5. Calls with second argument 5 fill the Still lists, 4
    /// the Story lists and 3 the Voice lists, and the two master calls fill the catalogs. Each
    /// callback replaces its whole list when its response arrives.
    /// </summary>
    private void AlbumInit()
    {
        UserAlbum.getMainAlbums(this, 1, 5, 0, result =>
        {
            Chara1MainStill = result;
        });

        UserAlbum.getMainAlbums(this, 2, 5, 0, result =>
        {
            Chara2MainStill = result;
        });

        UserAlbum.getMainAlbums(this, 3, 5, 0, result =>
        {
            Chara3MainStill = result;
        });

        UserAlbum.getMainAlbums(this, 4, 5, 0, result =>
        {
            Chara4MainStill = result;
        });

        UserAlbum.getMainAlbums(this, 5, 5, 0, result =>
        {
            Chara5MainStill = result;
        });

        UserAlbum.getMainAlbums(this, 0, 5, 0, result =>
        {
            OtherMainStill = result;
        });

        UserAlbum.getMainAlbums(this, 1, 4, 0, result =>
        {
            Chara1MainStory = result;
        });

        UserAlbum.getMainAlbums(this, 2, 4, 0, result =>
        {
            Chara2MainStory = result;
        });

        UserAlbum.getMainAlbums(this, 3, 4, 0, result =>
        {
            Chara3MainStory = result;
        });

        UserAlbum.getMainAlbums(this, 4, 4, 0, result =>
        {
            Chara4MainStory = result;
        });

        UserAlbum.getMainAlbums(this, 5, 4, 0, result =>
        {
            Chara5MainStory = result;
        });

        UserAlbum.getMainAlbums(this, 0, 4, 0, result =>
        {
            OtherMainStory = result;
        });

        UserAlbum.getMasterAlbums(this, 5, 0, result =>
        {
            MasterStill = result;
        });

        UserAlbum.getMasterAlbums(this, 4, 0, result =>
        {
            MasterEPISODE = result;
        });

        UserAlbum.getEventAlbums(this, 1, 5, 0, 0, result =>
        {
            Chara1EventStill = result;
        });

        UserAlbum.getEventAlbums(this, 2, 5, 0, 0, result =>
        {
            Chara2EventStill = result;
        });

        UserAlbum.getEventAlbums(this, 3, 5, 0, 0, result =>
        {
            Chara3EventStill = result;
        });

        UserAlbum.getEventAlbums(this, 4, 5, 0, 0, result =>
        {
            Chara4EventStill = result;
        });

        UserAlbum.getEventAlbums(this, 5, 5, 0, 0, result =>
        {
            Chara5EventStill = result;
        });

        UserAlbum.getEventAlbums(this, 0, 5, 0, 0, result =>
        {
            OtherEventStill = result;
        });

        UserAlbum.getEventAlbums(this, 1, 4, 0, 0, result =>
        {
            Chara1EventStory = result;
        });

        UserAlbum.getEventAlbums(this, 2, 4, 0, 0, result =>
        {
            Chara2EventStory = result;
        });

        UserAlbum.getEventAlbums(this, 3, 4, 0, 0, result =>
        {
            Chara3EventStory = result;
        });

        UserAlbum.getEventAlbums(this, 4, 4, 0, 0, result =>
        {
            Chara4EventStory = result;
        });

        UserAlbum.getEventAlbums(this, 5, 4, 0, 0, result =>
        {
            Chara5EventStory = result;
        });

        UserAlbum.getEventAlbums(this, 0, 4, 0, 0, result =>
        {
            OtherEventStory = result;
        });

        UserAlbum.getEventAlbums(this, 1, 3, 0, 0, result =>
        {
            Chara1EventVoice = result;
        });

        UserAlbum.getEventAlbums(this, 2, 3, 0, 0, result =>
        {
            Chara2EventVoice = result;
        });

        UserAlbum.getEventAlbums(this, 3, 3, 0, 0, result =>
        {
            Chara3EventVoice = result;
        });

        UserAlbum.getEventAlbums(this, 4, 3, 0, 0, result =>
        {
            Chara4EventVoice = result;
        });

        UserAlbum.getEventAlbums(this, 5, 3, 0, 0, result =>
        {
            Chara5EventVoice = result;
        });

        UserAlbum.getEventAlbums(this, 0, 3, 0, 0, result =>
        {
            OtherEventVoice = result;
        });
    }

    /// <summary>
    /// Returns a copy of the tab's list, so callers may change it; a tab outside 0 to 5 gives an
    /// empty list.
    /// </summary>
    private List<CIUserAlbum> GetMainStill(int SelectTab)
    {
        List<CIUserAlbum> ReturnList = new List<CIUserAlbum>();
        switch (SelectTab)
        {
            case 1:
                ReturnList = new List<CIUserAlbum>(Chara1MainStill);
                break;
            case 2:
                ReturnList = new List<CIUserAlbum>(Chara2MainStill);
                break;
            case 3:
                ReturnList = new List<CIUserAlbum>(Chara3MainStill);
                break;
            case 4:
                ReturnList = new List<CIUserAlbum>(Chara4MainStill);
                break;
            case 5:
                ReturnList = new List<CIUserAlbum>(Chara5MainStill);
                break;
            case 0:
                ReturnList = new List<CIUserAlbum>(OtherMainStill);
                break;
        }
        return (ReturnList);
    }

    /// <summary>
    /// Same tab mapping and copy rule as GetMainStill, for the main story lists.
    /// </summary>
    private List<CIUserAlbum> GetMainStory(int SelectTab)
    {
        List<CIUserAlbum> ReturnList = new List<CIUserAlbum>();
        switch (SelectTab)
        {
            case 1:
                ReturnList = new List<CIUserAlbum>(Chara1MainStory);
                break;
            case 2:
                ReturnList = new List<CIUserAlbum>(Chara2MainStory);
                break;
            case 3:
                ReturnList = new List<CIUserAlbum>(Chara3MainStory);
                break;
            case 4:
                ReturnList = new List<CIUserAlbum>(Chara4MainStory);
                break;
            case 5:
                ReturnList = new List<CIUserAlbum>(Chara5MainStory);
                break;
            case 0:
                ReturnList = new List<CIUserAlbum>(OtherMainStory);
                break;
        }
        return (ReturnList);
    }

    /// <summary>
    /// Same tab mapping and copy rule as GetMainStill, for the event still lists.
    /// </summary>
    private List<CIUserAlbum> GetEventStill(int SelectTab)
    {
        List<CIUserAlbum> ReturnList = new List<CIUserAlbum>();
        switch (SelectTab)
        {
            case 1:
                ReturnList = new List<CIUserAlbum>(Chara1EventStill);
                break;
            case 2:
                ReturnList = new List<CIUserAlbum>(Chara2EventStill);
                break;
            case 3:
                ReturnList = new List<CIUserAlbum>(Chara3EventStill);
                break;
            case 4:
                ReturnList = new List<CIUserAlbum>(Chara4EventStill);
                break;
            case 5:
                ReturnList = new List<CIUserAlbum>(Chara5EventStill);
                break;
            case 0:
                ReturnList = new List<CIUserAlbum>(OtherEventStill);
                break;
        }
        return (ReturnList);
    }

    /// <summary>
    /// Same tab mapping and copy rule as GetMainStill, for the event story lists.
    /// </summary>
    private List<CIUserAlbum> GetEventStory(int SelectTab)
    {
        List<CIUserAlbum> ReturnList = new List<CIUserAlbum>();
        switch (SelectTab)
        {
            case 1:
                ReturnList = new List<CIUserAlbum>(Chara1EventStory);
                break;
            case 2:
                ReturnList = new List<CIUserAlbum>(Chara2EventStory);
                break;
            case 3:
                ReturnList = new List<CIUserAlbum>(Chara3EventStory);
                break;
            case 4:
                ReturnList = new List<CIUserAlbum>(Chara4EventStory);
                break;
            case 5:
                ReturnList = new List<CIUserAlbum>(Chara5EventStory);
                break;
            case 0:
                ReturnList = new List<CIUserAlbum>(OtherEventStory);
                break;
        }
        return (ReturnList);
    }

    /// <summary>
    /// Same tab mapping and copy rule as GetMainStill, for the event voice lists.
    /// </summary>
    private List<CIUserAlbum> GetEventVoice(int SelectTab)
    {
        List<CIUserAlbum> ReturnList = new List<CIUserAlbum>();
        switch (SelectTab)
        {
            case 1:
                ReturnList = new List<CIUserAlbum>(Chara1EventVoice);
                break;
            case 2:
                ReturnList = new List<CIUserAlbum>(Chara2EventVoice);
                break;
            case 3:
                ReturnList = new List<CIUserAlbum>(Chara3EventVoice);
                break;
            case 4:
                ReturnList = new List<CIUserAlbum>(Chara4EventVoice);
                break;
            case 5:
                ReturnList = new List<CIUserAlbum>(Chara5EventVoice);
                break;
            case 0:
                ReturnList = new List<CIUserAlbum>(OtherEventVoice);
                break;
        }
        return (ReturnList);
    }

    /// <summary>
    /// Entry count for one event id; the event builders fill one per distinct event, in order of
    /// first appearance, to size their blocks.
    /// </summary>
    public class EventCountClass
    {
        public int EventId { get; set; }
        public int Count { get; set; }
    }
}
