/*
 * Drives a text-based story scene. It loads a script, splits it into "@"-delimited segments, runs
 * each segment's command lines through CommandController, and hands the remaining text to
 * TextController on each advance. Init finds the scene objects, loads the saved options, and
 * fetches the script and any asset bundles it names. StartScenario then fast-forwards to the saved
 * line and reveals the scene. Update and TapScreen advance playback in auto and skip modes, while
 * PauseFlag and ResumeFlag stash and restore those modes around commands and menus. m_currentLine
 * is shared state: RequestNextLine advances it, JumpToTag moves it back, and AddLines inserts
 * segments right after it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.UI;
using System;
using System.IO;

using Core.Base;
using Core.Scene;
using Core.Sound;
using UniRx;


public class ScenarioManager : CachedMonoSingleton<ScenarioManager> {

    /// <summary>
    /// Holds references to UI objects under the scene's "Canvas". Init fills them by child path;
    /// they stay null until the first scene is available.
    /// </summary>
    public class UIClass
    {
        public Transform obj;
        public Transform textbox;
        public Transform canvas;
        public Transform Other,Select,Title;
        public class BGClass
        {
            public UnityEngine.UI.Image NextBG;
            public UnityEngine.UI.Image NowBG;
            public Transform bg;
        }
        public BGClass bg = new BGClass();
        public TelephoneManager Telephone;
        public StoryMessageManager StoryMessage;
    }

    /// <summary>
    /// Holds references to world-space objects under the scene's GameMain root. Init fills them;
    /// PauseFlag and ResumeFlag toggle Collider in harlem mode.
    /// </summary>
    public class GameClass
    {
        public Transform Main;
        public Transform Chara;
        public Transform Still;
        public Transform Boader;
        public Transform T3D;
        public Transform Collider;
        public class BGClass
        {
            public GameObject BG;
            public SpriteRenderer NextBG;
            public SpriteRenderer NowBG;

        }
        public BGClass BG = new BGClass();

    }

    /// <summary>
    /// Plain data holder whose fields are set only through the constructor; this class does not
    /// read them itself.
    /// </summary>
    public class HarlemData
    {
        public int mainCharaId;
        public string charaId;
        public Vector3 pos;
        public float scale;
        public string face;
        public float offset_x;
        public float offset_y;
        public HarlemData(int mainCharaId, string charaId, Vector3 pos, float scale, string face, float offset_x, float offset_y)
        {
            this.mainCharaId = mainCharaId;
            this.charaId = charaId;
            this.pos = pos;
            this.scale = scale;
            this.face = face;
            this.offset_x = offset_x;
            this.offset_y = offset_y;
        }
    }

    public class SideStoryData
    {
        public int modeId;
        public string charaId;
        public Vector3 pos;
        public float scale;
        public string maskId;
        public string face;
        public string se;

        public SideStoryData(int modeId, string charaId, Vector3 pos, float scale, string maskId, string face, string se)
        {
            this.modeId = modeId;
            this.charaId = charaId;
            this.pos = pos;
            this.scale = scale;
            this.maskId = maskId;
            this.face = face;
            this.se = se;
        }
    }

    public UIClass UI = new UIClass();
    public GameClass Game = new GameClass();

    /// <summary>
    /// Stages reported in this order by StartScenario to its optional callback.
    /// </summary>
    private enum eStartScenario
    {
        FINISH_LOADING,
        SCENARIO_START,
        FADEIN_START,
        FADEIN_END,
    }

    /// <summary>
    /// Upper bound on m_Scenario_log entries; the oldest entry is dropped once the count exceeds
    /// it.
    /// </summary>
    private const int LOG_MAX = 50;

    public string LoadFileName;

    [System.Serializable]
    public class PrefabList{
        public PopupContentBase StoryMenu;
        public GameObject TextMesh3D;
        public GameObject SelectChack;
        public StoryTitleEffect TitleEffect;
        public StillCanvas stillCanvas;
        public GameObject SelectHeart;
    }

    [SerializeField]
    public PrefabList prefab;

    /// <summary>
    /// Script segments split on "@", with the "@" removed; reads put it back in front of every
    /// segment except index 0.
    /// </summary>
    private string[] m_scenarios;
    /// <summary>
    /// Index of the next segment to process. UpdateLines sets it to -1, and RequestNextLine raises
    /// it to 0 before reading.
    /// </summary>
    private int m_currentLine;
    /// <summary>
    /// Counts every segment advance, including forced ones, and is never reset by JumpToTag or
    /// UpdateLines.
    /// </summary>
    private int m_totalCurrentLine;

    /// <summary>
    /// Ensures Update calls PreloadCommand only once per segment; RequestNextLine clears it after
    /// showing new text.
    /// </summary>
    private bool m_isCallPreload;

    [HideInInspector]
    public TextController m_textController;
    [HideInInspector]
    public CommandController m_commandController;

    List<ScenarioLogData> m_Scenario_log = new List<ScenarioLogData>();
    public const string _ASSETBUNDLE_RESOURCE_TAG = "resource";

    private bool m_AutoWait;

    [HideInInspector]
    public bool IsAuto;
    [HideInInspector]
    public bool IsSkip;
    [HideInInspector]
    public bool IsTempAuto;
    [HideInInspector]
    public bool IsTempSkip;
    [HideInInspector]
    public bool IsTempFlag;

    Image TextBoxImage;

    [HideInInspector]
    public bool isHarlemMode;

    /// <summary>
    /// Set while RequestNextLine is processing a segment, so a non-forced request arriving
    /// meanwhile is ignored.
    /// </summary>
    [HideInInspector]
    private bool TapWaitFlag;
    [HideInInspector]
    public bool WaitScenario;

    public ScenarioSaveData scenarioOption;
    public HarlemData UseHarlemData;
    public SideStoryData UseSideStoryData;

    public bool mPauseFlag;

    public bool mTapWait;
    public bool mStillFlag;

    /// <summary>
    /// Subscription that waits for the running command to finish before finishing a deferred line;
    /// disposed before each replacement.
    /// </summary>
    private IDisposable ids;
    [HideInInspector]
    public int SelectCount;

    /// <summary>
    /// One-shot handler: the next tap runs it instead of advancing, then clears it. The IsTempAuto
    /// and IsTempSkip paths in Update also require it to be set.
    /// </summary>
    public System.Action TapAction;
    private bool IsInit;

    List<ResourceListData> ResourceList = new List<ResourceListData>();

    public bool IsInitEnd
    {
        get; private set;
    }

    protected override void OnInitialize()
    {
        IsInitEnd = false;
    }

    public ScenarioSaveData ScenarioData
    {
        get { return scenarioOption; }
    }

    /// <summary>
    /// Forcing bypasses the tap, command-running and pre-command guards and completes
    /// synchronously; StartScenario uses it to replay up to the saved line.
    /// </summary>
    public void RequestNextLine(bool Forcing = false)
    {
		if (m_currentLine < 0) m_currentLine = 0;
        if (TapWaitFlag && !Forcing) return;
		if (m_commandController.IsCommandRun() && (Forcing == false)) return;
		if (m_commandController.IsPreCommandRun () && (Forcing == false))	return;
        if (m_scenarios.Length <= m_currentLine) return;
        TapWaitFlag = true;

		// Segment 0 is the text before the first "@", so only later segments regain the "@" that
		// makes their first line a command; e.g. "bg resource=600001\nHello" becomes "@bg
		// resource=600001\nHello".
		string line = ((m_currentLine!=0)?"@":string.Empty) + m_scenarios[m_currentLine];
		line = line.Replace ("@br", string.Empty);
        // Auto and skip are switched off while the segment's commands run, and ResumeFlag restores
        // them once the line is advanced.
        PauseFlag();
        string newLine = CommandProcess(line);
        m_textController.ClearLine();

        if (Forcing)
        {
            m_currentLine++;
			m_totalCurrentLine++;
            ResumeFlag();
            // A segment that held only commands, comments or blank lines produces no text, so the
            // next segment is processed at once through recursion.
            if (string.IsNullOrEmpty(newLine))
            {
                TapWaitFlag = false;
                RequestNextLine(Forcing);
                return;
            }
            CUser cUser = new CUser();
            string prmString = cUser.TextReplace(newLine);

            m_Scenario_log.Add(new ScenarioLogData(m_textController.GetNowName(), prmString));
            if (m_Scenario_log.Count > LOG_MAX)
            {
                m_Scenario_log.RemoveAt(0);
            }
            m_textController.SetNextLine(prmString);
            m_isCallPreload = false;
            TapWaitFlag = false;
            return;
        }

        // Finishes the line once commands are done: advances the index, preloads upcoming bundles,
        // logs and displays the text. If the scene is no longer "04_Story" by then, it returns
        // without advancing.
        System.Action ComEndAction = () =>
        {
            if (ids != null)
            {
                ids.Dispose();
            }
            ids = null;
            if ((SceneManager.Instance.getNowScene() == null) || (SceneManager.Instance.getNowScene().mSceneName != "04_Story"))
            {
                return;
            }

            m_currentLine++;
            m_totalCurrentLine++;
            ResumeFlag();

            if (ResourceList.Count > 0)
            {
                // Preloads the first two resource entries whose segment lies after the new
                // position; e.g. entries at segments 4, 9 and 15 with m_currentLine 5 give index
                // 1, preloading the files for 9 and 15.
                int index = ResourceList.FindIndex(a => a.Num > m_currentLine);
                if (index != -1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        int prelaodIndex = i + index;
                        if (prelaodIndex >= ResourceList.Count) break;
                        LoadAssetBundle.Instance.PreloadAssetBundle(ResourceList[prelaodIndex].FileName);
                    }

                }

            }
            if (string.IsNullOrEmpty(newLine))
            {
                TapWaitFlag = false;
                RequestNextLine(Forcing);
                return;
            }
            // CUser.TextReplace runs on the text before both the log and the display, so both show
            // the same replaced string.
            CUser cUser = new CUser();
            string prmString = cUser.TextReplace(newLine);

            AddScenarioLog(new ScenarioLogData(m_textController.GetNowName(), prmString));

            m_textController.SetNextLine(prmString);
            m_isCallPreload = false;
            TapWaitFlag = false;
        };

        if (!m_commandController.IsCommandRun())
        {
            ComEndAction();
        }
        else
        {
			if (ids != null) {
				ids.Dispose ();
			}
			ids = null;
			// Fires once, on the first frame IsCommandRun turns false; ComEndAction disposes this
			// subscription itself.
			ids = m_commandController.ObserveEveryValueChanged (__ => __.IsCommandRun())
                .Where(__ => !__).Take(1).Subscribe(__ => ComEndAction());

        }
    }

    /// <summary>
    /// If scenarioText is empty, falls back to the Resources asset "Scenario/" plus LoadFileName,
    /// and disables this component if that asset is missing too. dlEnd runs only after the face
    /// icon and bundle preloads have been started.
    /// </summary>
    public void UpdateLines(string scenarioText , System.Action dlEnd = null)
    {
        if (string.IsNullOrEmpty(scenarioText))
        {
            Debug.LogError("シナリオファイルが見つかりませんでした\nデフォルトをよみこみます");
            var TextAsset = Resources.Load("Scenario/"+ LoadFileName) as TextAsset;
            if (TextAsset == null)
            {
                Debug.LogError("シナリオファイルが見つかりませんでした");
                enabled = false;
                return;
            }

            scenarioText = TextAsset.text;
        }

        // Strips every "//" to the end of its line before splitting, so a comment can never hide
        // or add an "@" delimiter.
        scenarioText = System.Text.RegularExpressions.Regex.Replace(scenarioText, "//([^\\r\\n])*", string.Empty);
        m_scenarios = scenarioText.Split(new string[] { "@" }, StringSplitOptions.None);
        m_currentLine = -1;
        PreCreateFaceIcon(() =>
        {
            ChkPreResource();
            ChkPreResource();
            if (ResourceList.Count > 0)
            {
                // m_currentLine is -1 here, so the search starts at the first resource entry in
                // the script.
                int index = ResourceList.FindIndex(a => a.Num > m_currentLine);
                if (index != -1)
                {
                    List<string> preLoadList = new List<string>();
                    // Collects distinct file names in script order and stops at
                    // LoadAssetBundle.MaxCacheCount, so the initial preload never asks for more
                    // bundles than that cache holds.
                    for (int i = 0; i < ResourceList.Count; i++)
                    {
                        ChangeSceneManager.Instance.ResetLoadingTimer();
                        int prelaodIndex = index + i;
                        if (prelaodIndex >= ResourceList.Count) break;
                        if (preLoadList.Count >= LoadAssetBundle.Instance.MaxCacheCount) break;
                        string nextFileName = ResourceList[prelaodIndex].FileName;
                        if(preLoadList.Exists(a => a == nextFileName))
                        {
                            continue;
                        }
                        preLoadList.Add(nextFileName);
                    }

                    foreach (var preLoadFile in preLoadList)
                    {
                        LoadAssetBundle.Instance.PreloadAssetBundle(preLoadFile);
                        ChangeSceneManager.Instance.ResetLoadingTimer();
                    }
                }

            }
            if (dlEnd != null)
            {
                dlEnd();
            }
        });
    }

    /// <summary>
    /// Splices new segments in just after the current one; e.g. with m_currentLine 3, two added
    /// segments become indexes 4 and 5 and play next. The first added piece is read with an "@" in
    /// front because its index is nonzero. Unlike UpdateLines, "//" comments are not stripped
    /// first.
    /// </summary>
    public void AddLines(string scenarioText, System.Action dlEnd = null)
    {
        if (string.IsNullOrEmpty(scenarioText))
        {
            Debug.LogError("シナリオファイルが見つかりませんでした");
            return;
        }

        string[] AddLines = scenarioText.Split(new string[] { "@" }, StringSplitOptions.None);
        var baseList = new List<string>(m_scenarios);


        for (int i = 0; i < AddLines.Length; i++)
        {
            baseList.Insert(m_currentLine + 1 + i, AddLines[i]);
        }

        m_scenarios = new String[baseList.Count];
        m_scenarios = baseList.ToArray();

        var allLines = string.Empty;

        foreach (var r in m_scenarios)
        {
            allLines += r + "\n";
        }
        // The resource list is rebuilt so that bundle preloading also covers the inserted
        // segments.
        ChkPreResource();
        Debug.Log(allLines);
    }

    /// <summary>
    /// One asset bundle named by a "resource" parameter, tagged with the index of the segment that
    /// uses it.
    /// </summary>
    private struct ResourceListData
    {
        public int Num;
        public string FileName;
    }

    /// <summary>
    /// Rebuilds ResourceList from scratch by scanning every segment's command lines for a
    /// "resource" parameter, keeping the segments in order so that FindIndex over Num finds the
    /// next use.
    /// </summary>
    private void ChkPreResource()
    {
        ResourceList = new List<ResourceListData>();
        for (int scenarioIndex = 0; scenarioIndex < m_scenarios.Length; scenarioIndex++)
        {
            string Kaisekiline = ((scenarioIndex != 0) ? "@" : string.Empty) + m_scenarios[scenarioIndex];
            StringReader Kaiseki = new StringReader(Kaisekiline);
            StringBuilder Str = new StringBuilder();

            string line = string.Empty;
            while ((line = Kaiseki.ReadLine()) != null)
            {
                int slashindex = line.IndexOf("//");
                if (slashindex != -1)
                {
                    line = line.Substring(0, slashindex);
                }
                // Everything from the first ":" onward is dropped, so jump labels and any text
                // after a colon are never parsed as commands.
                int Jump = line.IndexOf(_JUMP_TAG);
                if (Jump != -1)
                {
                    line = line.Substring(0, Jump);
                }
                if (!string.IsNullOrEmpty(line) && (line[0] == '@'))
                {
                    var dic = m_commandController.CommandAnalytics(line);

                    if (dic.ContainsKey(_ASSETBUNDLE_RESOURCE_TAG))
                    {
                        var fileName = dic[_ASSETBUNDLE_RESOURCE_TAG];
                        var resourceData = new ResourceListData();
                        resourceData.Num = scenarioIndex;
                        resourceData.FileName = fileName;
                        ResourceList.Add(resourceData);
                    }

                }
                else
                {
                    Str.AppendLine(line);
                }
            }
        }
    }
    /// <summary>
    /// Pre-download pass: lists every bundle the script names that ResourceManager does not already
    /// hold, fetches them behind a progress bar, and then runs dlEnd. If nothing is missing, dlEnd
    /// runs immediately.
    /// </summary>
    private void Kaiseki(string txt, System.Action dlEnd = null)
    {
        var prmScenarios = txt.Split(new string[] { "@" }, StringSplitOptions.None);
        var loadFileList = new List<string>();

        for (int scenarioIndex = 0; scenarioIndex < prmScenarios.Length; scenarioIndex++)
        {
            string Kaisekiline = ((scenarioIndex != 0) ? "@" : string.Empty) + prmScenarios[scenarioIndex];
            m_commandController.CommandAnalytics(prmScenarios[scenarioIndex]);
            StringReader Kaiseki = new StringReader(Kaisekiline);
            StringBuilder Str = new StringBuilder();

            string line = string.Empty;
            while ((line = Kaiseki.ReadLine()) != null)
            {
                int slashindex = line.IndexOf("//");
                if (slashindex != -1)
                {
                    line = line.Substring(0, slashindex);
                }
                int Jump = line.IndexOf(_JUMP_TAG);
                if (Jump != -1)
                {
                    line = line.Substring(0, Jump);
                }
                if (!string.IsNullOrEmpty(line) && (line[0] == '@'))
                {
                    var dic = m_commandController.CommandAnalytics(line);

                    if (dic.ContainsKey(_ASSETBUNDLE_RESOURCE_TAG))
                    {
                        var fileName = dic[_ASSETBUNDLE_RESOURCE_TAG];
                        //数字に変換して
                        int numericFileId;
                        // A file name that is not a number makes Convert.ToInt32 throw; the
                        // exception is swallowed, so only the plain ".unity3d" file is requested.
                        // For "612345" both "612345_lq.unity3d" and "612345.unity3d" are
                        // requested.
                        try
                        {
                            numericFileId = System.Convert.ToInt32(fileName);

                            //600000番台ならロークオリティ背景も読み込む
                            if (numericFileId >= 600000 && numericFileId < 700000)
                            {
                                var lowQualityBgFileName = fileName + "_lq" + ".unity3d";
                                if (!ResourceManager.Instance.CheckResource(lowQualityBgFileName)) loadFileList.Add(lowQualityBgFileName);
                            }
                        }
                        catch (Exception) { ;}


                        var newFileName = fileName + ".unity3d";
                        if (!ResourceManager.Instance.CheckResource(newFileName)) loadFileList.Add(newFileName);

                    }
                }
                else
                {
                    Str.AppendLine(line);
                }
            }
        }

        if (loadFileList.Count > 0)
        {
            SceneAccessoryManager.Instance.ShowLongLoadingBar();
            ResourceManager.Instance.RequestSrvResources(this, loadFileList, () =>
            {
                SceneAccessoryManager.Instance.SetLongLoadingBarPar(1f);
                // After reporting 100%, the bar stays up for 0.1 seconds before it is hidden and
                // dlEnd runs.
                StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () =>
                {
                    SceneAccessoryManager.Instance.HideLongLoadingBar();
                    if (dlEnd != null)
                    {
                        dlEnd.Invoke();
                    }
                }));
            } ,
            (now, max, prog) =>
            {
                SceneAccessoryManager.Instance.SetLongLoadingBarPar(prog);
            });
        }
        else
        {
            if (dlEnd != null)
            {
                dlEnd.Invoke();
            }
        }
    }

	/// <summary>
	/// Runs each command line of a segment and returns the rest as newline-joined text. A command
	/// line whose LoadCommand returns false is kept as text, and each line is cut at its first "//"
	/// and first ":" before being checked.
	/// </summary>
	private string CommandProcess(string line)
	{
		StringReader sourceReader = new StringReader(line);
		StringBuilder stringBuilder = new StringBuilder();

		string sourceLine = string.Empty;
		while ((sourceLine = sourceReader.ReadLine()) != null)
		{
			int slashindex = sourceLine.IndexOf("//");
			if(slashindex != -1)
			{
				sourceLine = sourceLine.Substring(0, slashindex);
			}
			int Jump = sourceLine.IndexOf (_JUMP_TAG);
			if (Jump != -1) {
				sourceLine = sourceLine.Substring (0, Jump);
			}
			if(string.IsNullOrEmpty(sourceLine))
			{
				continue;
			}
			if(sourceLine[0] == '@')
			{
				if(m_commandController.LoadCommand(sourceLine))
				{
					continue;
				}
			}
			stringBuilder.AppendLine(sourceLine);
		}
		return stringBuilder.ToString();
	}

    /// <summary>
    /// Only the first call does work; later calls just invoke initAction right away. initAction
    /// runs after the scene references and tap listeners are set up but before the script has
    /// loaded, so IsInitEnd is still false at that point.
    /// </summary>
    public void Init(System.Action initAction)
    {
        if (IsInit)
        {
            initAction();
            return;
        }
        IsInit = true;
        AppManager.Instance.SystemInitialize(() =>
        {
            m_textController = GetComponent<TextController>();
            m_commandController = GetComponent<CommandController>();
            TextController.Instance.SetNameLine(string.Empty);
            scenarioOption = new ScenarioSaveData();
            if (EpisodeManager.Instance.IsPrologueMode)
            {
                // Prologue mode loads save slot -1; every other story loads slot 0.
                scenarioOption.Load(-1);
            }
            else
            {
                scenarioOption.Load(0);
            }

            // Waits until SceneManager reports a current scene, since every Find below walks that
            // scene's UI and GameMain hierarchies.
            Observable.EveryUpdate().Where(_ => SceneManager.Instance.getNowScene() != null).Take(1).Subscribe(__ =>
            {
                SceneAccessoryManager.Instance.ShowConnecting();
                ChangeSceneManager.Instance.ResetLoadingTimer();
                UI.canvas = SceneManager.Instance.getNowScene().UI.FindChild("Canvas");

                UI.bg.bg = UI.canvas.FindChild("BG");
                UI.bg.NowBG = UI.canvas.FindChild("BG/NowBG").GetComponent<UnityEngine.UI.Image>();
                UI.bg.NextBG = UI.canvas.FindChild("BG/NextBG").GetComponent<UnityEngine.UI.Image>();
                UI.obj = UI.canvas.FindChild("obj");
                UI.textbox = UI.canvas.FindChild("MessageBpx/Textbox");
                UI.Other = UI.canvas.FindChild("Other");
                UI.Select = UI.canvas.FindChild("Select");
                UI.Title = UI.canvas.FindChild("Title");
                UI.Telephone = UI.canvas.FindChild("Telephone").GetComponent<TelephoneManager>();
                UI.StoryMessage = UI.canvas.FindChild("LINE").GetComponent<StoryMessageManager>();

                Game.Main = SceneManager.Instance.getNowScene().GameMain;

                Game.BG.BG = Game.Main.FindChild("BG").gameObject;
                Game.BG.NextBG = Game.Main.FindChild("BG/Next").GetComponent<SpriteRenderer>();
                Game.BG.NowBG = Game.Main.FindChild("BG/Now").GetComponent<SpriteRenderer>();

                Game.Chara = Game.Main.FindChild("Chara");
                Game.Still = Game.Main.FindChild("Still");
                Game.Boader = Game.Main.FindChild("Boader");
                Game.T3D = Game.Main.FindChild("3D");
                Game.Collider = Game.Main.FindChild("Collider");

                SelectCount = 0;
                // One listener serves both the main tap area and the telephone tap area; taps are
                // ignored while skip is on.
                var action = new UnityEngine.Events.UnityAction(() =>
                {
                    if (IsSkip) return;
                    TapScreen();
                });
                UI.canvas.FindChild("nextCollider").GetComponent<Button>().onClick.AddListener(action);
                UI.Telephone.nextCollider.onClick.AddListener(action);

                var sinarioFileName = string.Empty;
                sinarioFileName = scenarioOption.ScenarioName;
                initAction();

                ChangeSceneManager.Instance.ResetLoadingTimer();
                // With no saved script name, the script comes from Resources: Kaiseki downloads
                // the bundles it needs, then UpdateLines and StartScenario run. Otherwise the
                // script bundle is downloaded and its resources are checked first.
                if (string.IsNullOrEmpty(sinarioFileName))
                {
                    var txt = string.Empty;
                    var TextAsset = Resources.Load("Scenario/" + LoadFileName) as TextAsset;
                    if (TextAsset == null)
                    {
                        Debug.LogError("シナリオファイルが見つかりませんでした");
                        enabled = false;
                        return;
                    }
                    ChangeSceneManager.Instance.ResetLoadingTimer();
                    txt = TextAsset.text;
                    Kaiseki(txt, () =>
                    {
                        UpdateLines(txt, () =>
                        {
                            StartCoroutine(StartScenario());
                        });
                    });

                }
                else
                {
                    LoadScenarioAssetBundle(sinarioFileName, (txt) =>
                    {
                        ChkResource(sinarioFileName, () =>
                        {
                            UpdateLines(txt, () =>
                            {
                                StartCoroutine(StartScenario( (state) =>
                                {
                                            switch (state)
                                            {
                                                case eStartScenario.FINISH_LOADING:
                                                    //ローディングシーン終了
                                                    MonoSingleton<TutorialManager>.Instance.OnFinishLoadScenario();
                                                    break;
                                                case eStartScenario.SCENARIO_START:
                                                    break;
                                                case eStartScenario.FADEIN_START:
                                                    break;
                                                case eStartScenario.FADEIN_END:
                                                    break;
                                            }
                                }));
                            });
                        });



                    });
                }
            });
        });
    }

    /// <summary>
    /// Order matters: bundle loads finish, the loading screen ends, the fade-in suspension clears,
    /// the saved lines are replayed and the text shown, five frames pass plus any pending loads,
    /// and only then does the screen effect end and IsInitEnd allow Update and taps to act.
    /// </summary>
    IEnumerator StartScenario(System.Action<eStartScenario> action = null)
    {
        while (LoadAssetBundle.Instance.IsLoadingAssetBundle)
        {
            ChangeSceneManager.Instance.ResetLoadingTimer();
            yield return 0;
        }
        SceneAccessoryManager.Instance.HideConnecting();
        ChangeSceneManager.Instance.SetFinishedMode();
        if (action != null) action(eStartScenario.FINISH_LOADING);
        //フェードイン開始可能になるまで待つ
        while (ChangeSceneManager.Instance.IsSuspendFadeIn())
        {
            ChangeSceneManager.Instance.ResetLoadingTimer();
            yield return 0;
        }
        SoundManager.Instance.bgmStop(1f);

        SetTextBoxAlpha();
        // Each forced call processes at least one segment (more if empty ones follow), so a
        // StoryLine of 3 runs the commands of segments 0 to 2 with no tap wait and leaves the last
        // text on screen.
        for (var i = 0; i < scenarioOption.StoryLine; i++)
        {
            RequestNextLine(true);
        }
        // A fresh start shows the first line through the normal, non-forced path, which waits for
        // any running command.
        if (scenarioOption.StoryLine == 0)
        {
            RequestNextLine(false);
        }

        if (action != null) action(eStartScenario.SCENARIO_START);

        var waitFrame = 5;
        while ((waitFrame > 0) || (LoadAssetBundle.Instance.IsLoadingAssetBundle))
        {
            if (waitFrame > 0) waitFrame--;
            ChangeSceneManager.Instance.ResetLoadingTimer();
            yield return 0;
        }


        if (action != null) action(eStartScenario.FADEIN_START);

        SceneManager.Instance.EndScreenEffect();
        if (ChangeSceneManager.Instance.IsUse) yield return 0;
        IsInitEnd = true;
        if (action != null) action(eStartScenario.FADEIN_END);
        yield return 0;
    }


    /// <summary>
    /// Once text is fully shown, this preloads the current segment's commands and advances
    /// automatically in auto or skip mode. Past the last segment it leaves the scene and disables
    /// itself, so this end-of-script branch runs only once.
    /// </summary>
    void Update()
    {
        if (IsInitEnd == false) return;
        if (WaitScenario) return;
        if (m_textController.IsCompleteDisplayText)
        {
            if (m_currentLine < m_scenarios.Length)
            {
                if (m_isCallPreload == false)
                {
					string line = ((m_currentLine!=0)?"@":string.Empty) + m_scenarios[m_currentLine];
                    m_commandController.PreloadCommand(line);
                    m_isCallPreload = true;
                }
                // Auto advances one second after the text completes; m_AutoWait prevents a second
                // timer from starting while one is pending.
                if (((IsAuto == true) && (m_AutoWait == false)) || ((IsTempAuto == true) && (m_AutoWait == false) && (TapAction != null)))
                {
                    m_AutoWait = true;
                    Observable.Timer(TimeSpan.FromSeconds(1)).Take(1).Subscribe(__ =>
                    {
                        m_AutoWait = false;
                        TapScreen();
                    });
                }
                // Skip taps every frame, but only when neither auto nor a pending auto timer is
                // active.
                if (((IsAuto == false) && (m_AutoWait == false) && (IsSkip == true)) || ((IsAuto == false) && (m_AutoWait == false) && (IsTempSkip == true) && (TapAction != null)))
                {
                    TapScreen();
                }
            }
            else
            {
				if (Utiles.ScriptCheck) {
					UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, "【スクリプトチェック】", "スクリプトが最後まで到達しました。\n戻ります。", null, () => {
						SceneManager.Instance.ChangeScene(SceneList.eScene._ScriptCheck,ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0);
                        return true;
					});
				} else {
					SceneManager.Instance.ChangeScene (SceneList.eScene._StoryResult, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, SceneManager.Instance.LastEventId);
				}
                enabled = false;
            }
        }
    }

    public int LastPlaySeId = -1;
    public string NOW_BGM_NAME = string.Empty;

    /// <summary>
    /// A pending TapAction takes priority over everything, even before init ends. Otherwise a tap
    /// either finishes the typing animation or, if text is complete and no command runs, requests
    /// the next segment.
    /// </summary>
    private void TapScreen()
    {
        if (TapAction != null)
        {
            TapAction();
            TapAction = null;
            return;
        }
        if (IsInitEnd == false) return;
        if (m_textController.IsCompleteDisplayText)
        {
            if ((m_currentLine < m_scenarios.Length) && (m_commandController.IsCommandRun() == false))
            {
                RequestNextLine();
            }
        }
        else
        {
            m_textController.ForceCompleteDisplayText();
        }
    }

    /// <summary>
    /// Finds the first segment containing ":" plus the tag alone on its line, e.g. ":end" followed
    /// by a newline or the end of the segment. It sets the index to one before that segment, so the
    /// next increment in RequestNextLine lands on it. If there is no match, the position is left
    /// unchanged and a debug assertion is raised.
    /// </summary>
    public void JumpToTag(string tag)
    {
        bool DebugEnd = false;
        for (int i = 0; i < m_scenarios.Length; i++)
        {
            var tagMatch = System.Text.RegularExpressions.Regex.Match(m_scenarios[i], ":" + System.Text.RegularExpressions.Regex.Escape(tag) + "[ \\t\\r]*(\\n|$)");
            int findIndex = tagMatch.Success ? tagMatch.Index : -1;
            if (findIndex != -1)
            {
                m_currentLine = i - 1;
                DebugEnd = true;
                break;
            }
        }

        ScriptErrorCheck(DebugEnd, "[Jump]移動先（" + tag + "）がありません。", (_) => {});

    }

    /// <summary>
    /// Returns a copy, so callers cannot change the stored log through the result.
    /// </summary>
    public List<ScenarioLogData> GetScenarioLog()
    {
        return new List<ScenarioLogData>(m_Scenario_log);
    }

    public void ClearScenarioLog()
    {
        m_Scenario_log.Clear();
    }
    public void AddScenarioLog(ScenarioLogData logData)
    {
        m_Scenario_log.Add(logData);
        if (m_Scenario_log.Count > LOG_MAX)
        {
            m_Scenario_log.RemoveAt(0);
        }
    }

    /// <summary>
    /// In harlem mode this does nothing. While a pause is active (IsTempFlag), only the stashed
    /// temp flags change, and ResumeFlag applies them later; otherwise the live flags change at
    /// once. Skip and auto are made exclusive.
    /// </summary>
    public void ChangeSkipMode()
    {
       if (isHarlemMode) return;
       IsTempSkip = !IsTempSkip;
       IsTempAuto = false;
       if (IsTempFlag == false)
       {
           IsSkip = IsTempSkip;
           IsAuto = false;
       }
       SetTextSpeed();
   }

   public void ChangeAutoMode()
   {
       if (isHarlemMode) return;
       IsTempAuto = !IsTempAuto;
       IsTempSkip = false;
       if (IsTempFlag == false)
       {
           IsAuto = IsTempAuto;
           IsSkip = false;
       }
       m_textController.SetWaitTime(false);
   }

   public void DisableAutoSkipFlag()
   {
       IsTempSkip = false;
       IsTempAuto = false;
       IsSkip = IsTempSkip;
       IsAuto = false;
       SetTextSpeed();
		m_textController.SetWaitTime(false);
   }

    /// <summary>
    /// Forces auto on even if it was off. StorySpeed is restored right after SetWaitTime, so the
    /// saved option keeps its value.
    /// </summary>
    public void SetHarlemAuto()
   {
        IsTempAuto = true;
        IsTempSkip = false;
        if (IsTempFlag == false)
        {
            IsAuto = IsTempAuto;
            IsSkip = false;
        }

        //一時的にStorySpeedを0にして待ち時間を設定する
        int temp = scenarioOption.StorySpeed;
        scenarioOption.StorySpeed = 0;
        m_textController.SetWaitTime(false);
        scenarioOption.StorySpeed = temp;
    }

   /// <summary>
   /// Moves live auto and skip into the temp flags and turns the live ones off. With isPause true
   /// it also sets mPauseFlag, which makes ResumeFlag ignore calls that do not pass true.
   /// </summary>
   public void PauseFlag(bool isPause = false)
   {
        if (isPause)
        {
            mPauseFlag = true;
        }
        IsTempFlag = true;
       IsTempAuto = IsAuto;
       IsTempSkip = IsSkip;
       IsAuto = false;
       IsSkip = false;
       if(isHarlemMode)
       {
            CachedMonoSingleton<ScenarioManager>.Instance.Game.Collider.gameObject.SetActive(false);
        }
   }

   /// <summary>
   /// Does nothing unless a pause is active. Under a menu pause, the plain ResumeFlag called by
   /// RequestNextLine is ignored, so line advances cannot restart auto while the story menu is
   /// open.
   /// </summary>
   public void ResumeFlag(bool isPause = false)
   {
        if (!IsTempFlag)
        {
            return;
        }
        if ((mPauseFlag) && (!isPause))
        {
            return;
        }
        mPauseFlag = false;
       IsAuto = IsTempAuto;
       IsSkip = IsTempSkip;
       IsTempFlag = false;
       // Harlem mode re-enables the world collider and always re-forces auto, whatever mode was
       // stashed.
       if(isHarlemMode)
       {
            CachedMonoSingleton<ScenarioManager>.Instance.Game.Collider.gameObject.SetActive(true);
            SetHarlemAuto();
        }
   }

   public void SetTextSpeed()
   {
        if (IsTempSkip)
        {
            m_textController.SetWaitTime(true);
        }
        else
        {
            m_textController.SetWaitTime(false);
        }
   }

   /// <summary>
   /// Caches the textbox Image on first use and returns quietly if Init has not found the textbox
   /// yet. A duration of 0 applies the saved alpha immediately.
   /// </summary>
   public void SetTextBoxAlpha()
   {
       float target = scenarioOption.BgAlpha;
       if (TextBoxImage == null)
       {
           if (UI.textbox == null) return;
           TextBoxImage = UI.textbox.GetComponent<Image>();
       }
       TextBoxImage.CrossFadeAlpha(target, 0, false);
   }

    /// <summary>
    /// Looks up "nextCollider" by path on every call.
    /// </summary>
    public void SetColliderActive(bool value)
    {
        UI.canvas.FindChild("nextCollider").gameObject.SetActive(value);
    }

   /// <summary>
   /// Pausing with isPause true keeps auto and skip off through every line advance until the menu's
   /// close button calls ResumeFlag(true).
   /// </summary>
   public void OpenStoryMenu()
   {
        PauseFlag(true);
        var closeAction = new UICommonButton.ButtonAction(() =>
        {
            ResumeFlag(true);
            return true;
        });
        UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "ストーリーメニュー", null, prefab.StoryMenu, null, closeAction);
    }

   public void SetStillContent(GameObject stillObj)
   {
       prefab.stillCanvas.SetStill(stillObj);
       mStillFlag = true;
   }

   public void DelStillContent()
   {
        prefab.stillCanvas.RemoveStill();
       mStillFlag = false;
   }

   private void ChkResource(string fileName , System.Action dlEnd = null)
   {
       var checkCom = new CheckScenario(this , m_commandController);
       checkCom.CheckAssetBundle(fileName , dlEnd);
   }

    /// <summary>
    /// Downloads fileName plus ".unity3d" from the server, then has AssetBundleManager unpack the
    /// script text and pass it to endAction. Progress updates only reset the loading timer, so the
    /// loading screen does not time out.
    /// </summary>
    private void LoadScenarioAssetBundle(string fileName, System.Action<string> endAction)
   {
       //まず読み込む
       var file = fileName + ".unity3d";
       var preCom = new System.Action(() =>
       {
           //ダウンロードした後アンバンドル。
            AssetBundleManager.Instance.LoadScenario(fileName, endAction);
       });

       ResourceManager.Instance.RequestSrvResources(this, file, preCom,
           (now, max, prog) =>
           {
               ChangeSceneManager.Instance.ResetLoadingTimer();
           });
   }


   /// <summary>
   /// If any segment contains "addmessage", the player's face icon is loaded before continuing; the
   /// returned sprite is not used here. In both branches EndAction runs once when given.
   /// </summary>
   private void PreCreateFaceIcon(System.Action EndAction = null)
   {
       var Flag = m_scenarios.ToList().Exists((a) => { return (a.IndexOf("addmessage") != -1); });
       if (Flag)
       {
           AvatarManager.Instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female, (sprite) =>
           {
               if (EndAction != null) EndAction();
           });
       }
       else
       {
           if (EndAction != null) EndAction();
       }
   }

    /// <summary>
    /// The assertion fires only in debug builds, but endAction is always invoked with Condition and
    /// must not be null.
    /// </summary>
    public void ScriptErrorCheck(bool Condition, string Message ,System.Action<bool> endAction )
    {
        if (Utiles.debug == true)
        {
            if(Condition == false)
            {
                DebugCommon.ASSERT(false, "スクリプトエラー\n" + Message);
            }
        }
        endAction(Condition);
    }

    /// <summary>
    /// Marks jump labels; every line parser in this class drops everything from the first ":"
    /// onward.
    /// </summary>
    public const string _JUMP_TAG = ":";
    private const int RESOURCE_PRELOAD = 2;


}
