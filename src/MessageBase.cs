/*
 * Types a message out step by step on a UI Text inside a balloon and resizes the balloon to fit.
 * SetText loads the text, and Update drains it on a timer through ShowNext. Each ShowNext step
 * moves one character or one whole rich-text tag into the shown text, then ChangeSize recomputes
 * the size from the shown lines. When nothing remains, the component hands itself to
 * MessageManager and disables itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using Core.Base;
using Core.Network;
using UniRx;

public class MessageBase : CachedMonoBehaviour
{
    /// <summary>
    /// <para>ノーマルのウェイトタイム</para>
    /// <para>現在このタイマーがメッセージの表示スピード。</para>
    /// </summary>
    public const float NomalWaitTimer = 0.05f;
    /// <summary>現在表示されてないメッセージ</summary>
    private string currentText = string.Empty;
    /// <summary>ノーマルのウェイトタイム</summary>
    private float nexttimer = NomalWaitTimer;
    /// <summary>表示したメッセージ</summary>
    private string showText = string.Empty;
    /// <summary>カラータグの最終行</summary>
    private string EndText = string.Empty;

    /// <summary>表示されてないメッセージが残り0になっているか</summary>
    public bool IsCompleteDisplayText
    {
        get { return currentText == string.Empty; }
    }

    /// <summary>背景画像横幅の追加分</summary>
    private const float _ADD_BALLOON_SIZE_WIDTH = 30;
    /// <summary>背景画像縦幅の追加分</summary>
    private const float _ADD_MESSAGE_SIZE_HEIGHT = 30;

    /// <summary>背景画像横幅の最大サイズ</summary>
    private const float _MAX_BALLOON_SIZE_WIDTH = 500;
    
    /// <summary>横幅の最小サイズ</summary>
    private float _DEFAULT_BALLOON_SIZE_WIDTH;
    /// <summary>縦幅の最小サイズ</summary>
    private float _DEFAULT_BALLOON_SIZE_HEIGHT;
    /// <summary>メッセージ部分の最小サイズ</summary>
    private float _DEFAULT_MESSAGE_SIZE_HEIGHT;

    /// <summary>背景セルよりはみ出るのを防ぐため、さらにレイアウトセル管理が必要に</summary>
    private LayoutElement m_layoutElement = null;

    /// <summary>背景画像</summary>
    private RectTransform m_balloon = null;

    /// <summary>メッセージ表示向け</summary>
    private Text m_Text = null;
    
    /// <summary>エントリーポイント</summary>
    private void Awake()
    {
        m_layoutElement = GetComponent<LayoutElement>();

        m_balloon = cachedTransform.FindChild("balloon").GetComponent<RectTransform>();
        m_Text = cachedTransform.FindChild("balloon/Text").GetComponent<Text>();

        // The sizes set in the prefab become the baseline that ChangeSize grows from, so Awake
        // must run before SetText.
        _DEFAULT_BALLOON_SIZE_WIDTH = m_balloon.sizeDelta.x;
        _DEFAULT_BALLOON_SIZE_HEIGHT = m_balloon.sizeDelta.y;
        _DEFAULT_MESSAGE_SIZE_HEIGHT = m_layoutElement.preferredHeight;
    }

    private void Start()
    {
        // On the first frame MessageManager reports skip, the step delay drops to 0.01 seconds for
        // the rest of this object's life.
        Observable.EveryUpdate()
            .Where(_ => CachedMonoSingleton<MessageManager>.instance.isSkip)
            .Take(1)
            .Subscribe(_ =>
            {
                nexttimer = 0.01f;
            }).AddTo(gameObject);
    }

    private float nowTime;
    private void Update()
    {
        // Once all text is shown, the next message is requested and Update is switched off, so
        // this runs once.
        if (IsCompleteDisplayText)
        {
            CachedMonoSingleton<MessageManager>.instance.StartNextMessage(this);
            enabled = false;
            return;
        }

        // One frame can reveal several steps: with a 0.05 wait and a 0.12 second frame, two steps
        // show and 0.02 carries over.
        nowTime += Time.deltaTime;
        while (nowTime >= nexttimer && !IsCompleteDisplayText)
        {
            nowTime -= nexttimer;
            ShowNext();
        }
    }

    public void SetText(string message)
    {
        currentText = message;
        showText = string.Empty;
        ShowNext();
        // Cleared after the first step so the next step waits a full interval.
        nowTime = 0.0f;

        ChangeSize();
    }

    private void ShowNext()
    {
        if(currentText.Length <= 0)
        {
            return;
        }

        string mojiretsu = currentText.Substring(0, 1);

        if (mojiretsu == "<" )
        {
            int ind = currentText.IndexOf(">");
            // With no > left, na is just <, the opening-tag pattern cannot match, and the else
            // branch shows it as a plain character.
            if (ind < 0) ind = 0;
            string na = currentText.Substring(0, ind + 1);
            var reg = new Regex("<[^/].*?>");
            var match = reg.Match(na);
            if (match.Success)
            {
                currentText = currentText.Substring(match.Length);
                mojiretsu = match.Value;

                // EndText is the next closing tag in the remaining text, appended so partial
                // markup stays closed; after the opening tag of <color=red>ab</color> the Text
                // shows <color=red></color>, then <color=red>a</color>.
                reg = new Regex("</.*?>");
                match = reg.Match(currentText.Replace("\n", string.Empty).Replace("\r", string.Empty));
                if (match.Success)
                {
                    EndText = match.Value;
                }
                else
                {
                    EndText = string.Empty;
                }
            }
            else
            {
                // A closing tag is moved whole into the shown text, and EndText is cleared since
                // the tag now closes the markup itself.
                currentText = currentText.Substring(na.Length);
                mojiretsu = na;
                EndText = string.Empty;
            }
        }
        else
        {
            currentText = currentText.Substring(1);
        }
        
        showText += mojiretsu;
        m_Text.text = showText + EndText;

        ChangeSize();
    }

    private void ChangeSize()
    {
        float w = 0;
        float h = 0;

        string[] text = m_Text.text.Split('\n');
        foreach (var t in text)
        {
            // Tags are stripped so only visible characters count toward a line's width.
            w = Mathf.Max(w, Regex.Replace(t, "<[^>]*>", string.Empty).Length);
        }
        // w and h count characters and lines beyond the first; ab and cde on two lines give w = 2
        // and h = 1, adding 60 to the width (capped at 500) and 30 to the height.
        w--;
        h = text.Length - 1;

        m_layoutElement.preferredHeight = _DEFAULT_MESSAGE_SIZE_HEIGHT + (_ADD_MESSAGE_SIZE_HEIGHT * h);
        m_balloon.sizeDelta = new Vector2(Mathf.Min(_DEFAULT_BALLOON_SIZE_WIDTH + (_ADD_BALLOON_SIZE_WIDTH * w), _MAX_BALLOON_SIZE_WIDTH), _DEFAULT_BALLOON_SIZE_HEIGHT);
    }
}
