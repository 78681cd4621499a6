/*
 * Runs the "select" scenario command: it shows a fixed prompt, then on tap builds shuffled choice
 * buttons, and a chosen answer goes through a confirmation window to OnCheckButtonOk. Answers are
 * kept as a '#'-joined string in scenarioOption, indexed by ScenarioManager.SelectCount, so a
 * choice already on record is replayed straight away outside album and prologue modes. After a
 * confirmed choice, a good choice plays the heart effect into the header gauge, and every path
 * ends in SelectExit, which jumps to the chosen tag and tears down the UI. The end flag is false
 * from the start of Command until SelectExit runs or an error check fails.
 */
using UnityEngine;
using Core.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UniRx;
using System.Linq;

/// <summary>
/// 分岐命令
/// </summary>
public class SelectItem : ICommand,IPreCommand
{
	/// <summary>
	/// Joins and splits the saved answer list in scenarioOption.AnswerList.
	/// </summary>
	private const char separator = '#';
	/// <summary>
	/// Read through IsEnd; Command clears it, and SelectExit or a failed ScriptErrorCheck callback
	/// sets it again.
	/// </summary>
	private bool end = true;
	private GameObject selectObj;
	private GameObject selectCheck;
	private GameObject selectMask;
    /// <summary>
    /// Answers by select index, rebuilt from the saved string on each Command; entry SelectCount is
    /// the answer for the current select.
    /// </summary>
    private List<String> AnswerList;
    /// <summary>
    /// 選択肢のタグリスト
    /// </summary>
    private List<string> selectTags;
    /// <summary>
    /// Plus集合エフェクト時の星出現位置
    /// </summary>
    private const float max = 300f;
    /// <summary>
    /// Buttons are laid out from max downward across the span |max|+|min| = 350.
    /// </summary>
    private const float min = -50f;

#region 拡張
    /// <summary>
    /// プラス集合エフェクト用ハートのリスト
    /// </summary>
    private List<GameObject> Hearts;
#endregion
    public string Tag
    {
        get { return "select"; }
    }
    public void PreCommand(Dictionary<string, string> command)
    {

    }

    /// <summary>
    /// Starts a select: reads count and the jumpN labels, then either replays a stored answer or
    /// waits for a tap to build the buttons.
    /// </summary>
    public void Command(Dictionary<string, string> command)
    {
        end = false;
        //選択肢の数
        string count = CommandController.GetCommand("count", command, string.Empty);
        // The callback marks the command finished when it is given false, so a missing count ends
        // the command.
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(count), "[select] countが指定されていません。", (bool Condition) =>
            {
                if (!Condition)
                    end = true;
            });
        if (string.IsNullOrEmpty(count))
        {
            end = true;
            return;
        }
        // count must be numeric text; Convert.ToInt16 throws on non-numeric text or values outside
        // the Int16 range.
        int count2 = Convert.ToInt16(count);
        //選択肢のタグだけ取得
        selectTags = new List<string>();
        // selectTags keeps the jump labels in script order (jump1 at index 0), so OnCheckButtonOk
        // can turn a chosen jump back into its position.
        for (int i = 0 ; i < count2 ; i++)
        {
            string jump = CommandController.GetCommand("jump" + (i +1), command, string.Empty);
            CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(jump), "[select] jump" + (i + 1) + "が指定されていません。", (bool Condition) =>
                {
                    if (!Condition)
                        end = true;
                });
            selectTags.Add(jump);
        }
        //選択した属性の取得
        string selectTag = string.Empty;
        //_チャプタークリア以降はすでに選択した情報がキャッシュされているのでそれを使用する
        if (string.IsNullOrEmpty(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.AnswerList))
            this.AnswerList = new List<String>();
        else
            this.AnswerList = new List<String>(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.AnswerList.Split(separator));

        // Example: with a saved string "a#b" and SelectCount 1, the stored answer "b" is replayed,
        // and no buttons or prompt are shown.
        if(AnswerList.Count > CachedMonoSingleton<ScenarioManager>.instance.SelectCount && !MonoSingleton<EpisodeManager>.instance.IsAlbumMode && !MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
        {
            selectTag = AnswerList[CachedMonoSingleton<ScenarioManager>.instance.SelectCount];
            Action A = () => 
            {
                this.OnCheckButtonOk(selectTag);    
            };
            // No confirmation window has been made on this path, so OnCheckButtonOk records the
            // answer and goes directly to SelectExit.
            A();
            return;
        }

        // After a 0.1s delay, the prompt text is shown in full and the next tap, not this call,
        // builds the buttons.
        CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(YieldFunction.WaitYieldFunction(
                0.1f,
                () =>
                {
                    CachedMonoSingleton<ScenarioManager>.instance.m_textController.SetNextLine("＜選択してください＞");//#0190 selectのタグのテキストの固定
                    CachedMonoSingleton<ScenarioManager>.instance.m_textController.ForceCompleteDisplayText();

                    CachedMonoSingleton<ScenarioManager>.instance.TapAction = () =>
                    {
                        if (!Utiles.ScriptCheck)
                        {
                            //HearFlust設定 余計な処理を挟まないようにここで生成
                            Hearts = new List<GameObject>();
                            // Hearts start far off-screen at z 3000 with zero scale, so they stay
                            // invisible until HeartEffect moves them.
                            for (int i = 0; i < 15; i++)
                            {
                                var heart = GameObject.Instantiate(CachedMonoSingleton<ScenarioManager>.instance.prefab.SelectHeart) as GameObject;
                                heart.transform.position = new Vector3(0, 0, 3000);
                                heart.transform.localScale = Vector3.zero;
                                Hearts.Add(heart);
                            }
                        }
                        // selectTag is still empty here, and CreateSelect does not read that
                        // argument.
                        CreateSelect(command, selectTag);
                    };
                }));
    }

	/// <summary>
	/// 選択肢生成
	/// </summary>
	private void CreateSelect(Dictionary<string, string> command,string selectTag = null)
	{
        // Auto and skip are turned off so the scenario waits for a choice.
        CachedMonoSingleton<ScenarioManager>.instance.DisableAutoSkipFlag();

		//選択肢用ボタンが押下操作を吸ってしまうためマスクを
        selectMask = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/CommonUI/Mask")) as GameObject;
        selectMask.transform.SetParent(CachedMonoSingleton<ScenarioManager>.instance.UI.Select);
        selectMask.transform.localScale = Vector3.one;
        Image selectImage = selectMask.GetComponent<Image>();
        selectImage.color = new Color(0.0f, 0f, 0f, 0.3137255f);
        RectTransform mrt = selectMask.GetComponent<RectTransform>();
        mrt.localScale = Vector3.one;
        mrt.offsetMax = new Vector2(1f, 1f);
        mrt.offsetMin = new Vector2(0f, 0f);
        mrt.anchorMax = Vector2.one;
        mrt.anchorMin = Vector2.zero;
        mrt.anchoredPosition3D = Vector3.zero;
        mrt.sizeDelta = new Vector2(20, 20);

        selectObj = new GameObject("SelectObject");
        selectObj.transform.SetParent(CachedMonoSingleton<ScenarioManager>.instance.UI.Select);
        GameObject button = Resources.Load<GameObject>("Prefab/04_Scenario/Button");

        // Example: 3 choices give 350 / 3 ≈ 116.7, so the buttons sit at y 300, 183.3 and 66.7.
        float Interval = Mathf.Abs(max) + Mathf.Abs(min);
        float nextSelectInterval = Interval / selectTags.Count;

        //配置順番
        List<int> Locaters = new List<int>();

        for(int i=0;i<selectTags.Count;i++)
        {
            Locaters.Add(i);
        }

        // Fisher–Yates shuffle: the screen order is random, but each button still pairs its own
        // tagN text with its jumpN label.
        for (int i = Locaters.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            int tmp = Locaters[i];
            Locaters[i] = Locaters[j];
            Locaters[j] = tmp;
        }

        for (int i = 0; i < selectTags.Count; i++)
        {
            int selecttype = Locaters[i];
            // tagN is the button caption, and jumpN is the label jumped to when that choice is
            // confirmed.
            string tag = CommandController.GetCommand("tag" + (selecttype + 1), command, string.Empty);
            string jump = CommandController.GetCommand("jump" + (selecttype + 1), command, string.Empty);
            CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tag), "[select] tag"+(selecttype+1)+"が指定されていません。", (bool Condition) =>
                {
                    if (!Condition)
                        end = true;
                });
            CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(jump), "[select] jump" + (selecttype + 1) + "が指定されていません。", (bool Condition) =>
                {
                    if (!Condition)
                        end = true;
                });

            //ボタン生成
            GameObject buttonObj = GameObject.Instantiate(button) as GameObject;
            buttonObj.transform.SetParent(selectObj.transform);
            //ポジション
            buttonObj.transform.localPosition = new Vector3(0, max - (nextSelectInterval * i), 0);
            Button selectButton = buttonObj.GetComponent<Button>();
            // tag and jump are declared inside the loop, so each listener captures its own pair.
            selectButton.onClick.AddListener(() => { this.OnClickButton(tag, jump); });
            Transform textObj = buttonObj.transform.FindChild("Text");
            Text buttonText = textObj.GetComponent<Text>();
            buttonText.text = tag;
        }
        // The RectTransform is added after the buttons are parented and is stretched over the
        // Select layer.
        RectTransform rt = selectObj.AddComponent<RectTransform>();
        rt.localScale = Vector3.one;
        rt.offsetMax = new Vector2(1f, 1f);
        rt.offsetMin = new Vector2(0f, 0f);
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.zero;
        rt.anchoredPosition3D = Vector3.zero;
	}

    /// <summary>
    /// ボタン押下
    /// </summary>
    public void OnClickButton(string text,string data)
    {
        //確認ウィンドウ生成
        selectObj.SetActive(false);
        // Opens the confirmation window over the hidden buttons; data is the jump label that is
        // passed on if the choice is accepted.
        selectCheck = GameObject.Instantiate(CachedMonoSingleton<ScenarioManager>.instance.prefab.SelectChack) as GameObject;
        selectCheck.transform.SetParent(CachedMonoSingleton<ScenarioManager>.instance.UI.Select);
        RectTransform rt = selectCheck.GetComponent<RectTransform>();
        rt.localScale = Vector3.one;
        rt.offsetMax = new Vector2(1f, 1f);
        rt.offsetMin = new Vector2(0f, 0f);
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.zero;
        rt.anchoredPosition3D = Vector3.zero;
        Text selectText = selectCheck.transform.FindChild("select_base/Text").GetComponent<Text>();
        selectText.text = text;
        selectCheck.transform.FindChild("select_cancel").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Both buttons are disabled before acting, so a second press cannot cancel or
                // accept twice.
                selectCheck.transform.FindChild("select_cancel").GetComponent<Button>().interactable = false;
                selectCheck.transform.FindChild("select_ok").GetComponent<Button>().interactable = false;

                OnCheckButtonCancel();
            });
        selectCheck.transform.FindChild("select_ok").GetComponent<Button>().onClick.AddListener(() =>
            {
                selectCheck.transform.FindChild("select_cancel").GetComponent<Button>().interactable = false;
                selectCheck.transform.FindChild("select_ok").GetComponent<Button>().interactable = false;

                OnCheckButtonOk(data);
            });
    }

    /// <summary>
    /// 確認ボタン押下OK
    /// </summary>
    private void OnCheckButtonOk(string data)
    {
        //選択した部分を保持しておく
        if(!MonoSingleton<EpisodeManager>.instance.IsAlbumMode && !MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
        {
            // Maps the jump label to its script position and clamps it. Index 0→SelectType 1, 1→2,
            // and 2 or more→2; a label not found gives -1→0.
            var selectidx = selectTags.FindIndex(a => a == data);
            if (selectidx <= -1)
                selectidx = -1;
            if (selectidx >= 2)
                selectidx = 1;
            CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.SelectType = selectidx + 1;
        }
        if(!MonoSingleton<EpisodeManager>.instance.IsAlbumMode && !MonoSingleton<EpisodeManager>.instance.IsPrologueMode)
        {
            // Appends when this select is new, or overwrites the earlier answer when it is being
            // replayed, then saves the joined string to slot 0.
            if (AnswerList.Count <= CachedMonoSingleton<ScenarioManager>.instance.SelectCount)
                AnswerList.Add(data);
            else
                AnswerList[CachedMonoSingleton<ScenarioManager>.instance.SelectCount] = data;
            CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.AnswerList = string.Join(separator.ToString(), AnswerList.ToArray());
            CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.Save(0);
        }

        // SelectCount advances in every mode, so the next select reads the next answer index.
        CachedMonoSingleton<ScenarioManager>.instance.SelectCount++;

        // The heart effect needs the confirmation window's AtPos and EndPos children, so without
        // the window it exits directly.
        if (selectCheck == null || Utiles.ScriptCheck)
            SelectExit(data);
        else
        {
            // The scenario name is parsed as an integer id, and the stored SelectType decides
            // whether the choice counts as good and how much it adds.
            MonoSingleton<EpisodeManager>.instance.GetScenarioData(Convert.ToInt32(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.ScenarioName), (CIMstEpisode episode, List<CIMstScenarioInfo> scenarioInfo) =>
                {
                    if (scenarioInfo != null)
                    {
                        StoryResultPopup.eChoiceType type = MonoSingleton<EpisodeManager>.instance.IsGoodChoice(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.SelectType, scenarioInfo);
                        if (type == StoryResultPopup.eChoiceType.Good)
                        {
                            int addCount = MonoSingleton<EpisodeManager>.instance.GetChoiceValue(CachedMonoSingleton<ScenarioManager>.instance.scenarioOption.SelectType, scenarioInfo);
                            CachedMonoSingleton<ScenarioManager>.instance.StartCoroutine(HeartEffect(data, addCount));
                        }
                        else
                            SelectExit(data);
                    }
                    else
                        SelectExit(data);
                });
        }

       
    }

    /// <summary>
    /// Clears leftover hearts, jumps to the chosen label, marks the command finished and destroys
    /// the button, confirmation and mask objects.
    /// </summary>
    private void SelectExit(string data)
    {
        if (!Utiles.ScriptCheck)
        {
            if (Hearts != null)
            {
                // After HeartEffect the list is already empty, because each heart destroys itself
                // when its flight ends.
                int lastCount = Hearts.Count;
                for (int i = lastCount - 1; i >= 0; i--)
                {
                    if (Hearts[i] != null)
                        GameObject.Destroy(Hearts[i]);
                }
                Hearts.Clear();
            }
        }
        CachedMonoSingleton<ScenarioManager>.instance.JumpToTag(data);
        end = true;
        if (selectObj != null)
            GameObject.Destroy(selectObj);
        if (selectCheck != null)
            GameObject.Destroy(selectCheck);
        if (selectMask != null)
            GameObject.Destroy(selectMask);

        selectObj = null;
        selectCheck = null;
        selectMask = null;
    }

    /// <summary>
    /// 演出
    /// </summary>
    private IEnumerator HeartEffect(string data,float AddCount)
    {
        //タップした座標にエフェクトを設定
        Vector2 tapPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        //ハートが飛ぶ。減る数
        int createCount = Mathf.RoundToInt(AddCount * 2);
        float stopTime = 1.0f;

        //まずは飛散
        Hearts.ForEach(a => 
        {
            a.transform.position = tapPoint;
            a.transform.localScale = Vector3.zero;

            // Each heart scatters up to one world unit from the tap point in x and y over
            // stopTime.
            Vector3 scatter = new Vector3(tapPoint.x + UnityEngine.Random.Range(-1.0f, 1.0f), tapPoint.y + UnityEngine.Random.Range(-1.0f, 1.0f), 0);
            iTween.MoveTo(a, iTween.Hash("x", scatter.x, "y", scatter.y, "time", stopTime, "EaseType", iTween.EaseType.easeOutQuint));
            iTween.ScaleTo(a, iTween.Hash("x", 0.3f, "y", 0.3f, "time", stopTime, "EaseType", iTween.EaseType.easeOutQuint));
        });

        yield return null;

        //1枚毎にの増加割合
        float avg = AddCount / Hearts.Count;

        //ヘッダー表示
        UIHeader head = CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;
        head.SetHideHeader(0);
        head.SetIconState(false);
        head.GlobalMenuButtonState(false);
        head.SetShowHeader(0.5f);

        int nowCount = 0;

        Action CountUpAct = () => 
        {
            nowCount ++;

            // Passes the running total, not the single-heart increment.
            head.AddEffectLoveGauge(avg * nowCount);
        };

        yield return new WaitForSeconds(0.45f);

        Transform endPos = selectCheck.transform.FindChild("EndPos");

        int atPosCount = 5;

        List<Transform> atPos = new List<Transform>();
        
        for(int i=0;i<atPosCount;i++)
        {
            atPos.Add(selectCheck.transform.FindChild("AtPos" + i));
        }

        //過不足が出ないようにするため
        float MoveTime = 1.5f;
        int count = 0;
        Hearts.ForEach(@_ => 
        {
            //設定した座標に飛ばす
            iTween.Stop(@_);

            List<Vector3> path = new List<Vector3>();
            path.Add(@_.transform.position);
            // Round-robin over the five AtPos points: with 15 hearts, each point is the midpoint
            // for three.
            var at = atPos[(count++) % atPosCount];
            path.Add(new Vector3(at.transform.position.x,at.transform.position.y,0));
            path.Add(new Vector3(endPos.transform.position.x,endPos.transform.position.y,0));

            float Time = UnityEngine.Random.Range(1.5f, 2);
            // MoveTime ends as the longest flight time, which is at least 1.5s.
            if (MoveTime < Time)
                MoveTime = Time;

            iTween.MoveTo(@_,iTween.Hash("Path",path.ToArray(),"time",Time,"EaseType",iTween.EaseType.easeInOutSine));

            // A one-shot timer matched to this heart's flight: the gauge steps and the heart is
            // destroyed only when it arrives.
            Observable.Interval(TimeSpan.FromSeconds(Time)).Take((1)).Subscribe(__ => 
            {
                //オーバーしてしまうので1毎なのが確定したタイミングで増やす
                CountUpAct();

                //使用済みのを消す
                GameObject.Destroy(@_);
            });
        });

        // The hearts are now owned by their timers, so SelectExit will not destroy them early.
        Hearts.Clear();

        // Waits past the last arrival so every gauge step is in before the header hides.
        yield return new WaitForSeconds(MoveTime + 0.5f);

        //非表示にして
        head.SetHideHeader(0.5f);

        SelectExit(data);

        yield return null;

    }
    /// <summary>
    /// 確認ボタン押下キャンセル
    /// </summary>
    private void OnCheckButtonCancel()
    {
        selectObj.SetActive(true);
        GameObject.Destroy(selectCheck);
    }
    
    /// <summary>
    /// False while a choice is pending or the heart effect is running.
    /// </summary>
    public bool IsEnd
    {
        get { return end; }
    }
}
