/*
 * Text content for a popup that sits on a shared background. It sets the text, font size, line
 * spacing, position and alignment of one Text, and it reports the popup height through
 * ContentHeight. Reset restores fixed defaults so one instance can be reused for different
 * messages.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// コモンポップアップ
/// コモンバックグラウンドの上に置いて使う
/// </summary>
public class CommonPopUp : PopupContentBase
{
    public Text _text;

    /// <summary>
    /// デフォルトフォントサイズ
    /// </summary>
    private const int m_default_size    = 30;
    /// <summary>
    /// デフォルト行スペース
    /// </summary>
    private const float m_default_space = 0.8f;

    /// <summary>
    /// デフォルトのハイト
    /// </summary>
    private const float m_default_height = 250;

    // 表示するフォントサイズで広さを決める
    public float Height = 150; //デフォルトポップアップの高さ

    /// <summary>
    /// Its value is not applied to _text by this class; the setters and Reset write the font size
    /// directly.
    /// </summary>
    public int FontSize = m_default_size;

    /// <summary>
    /// コンテンツの高さを返す
    /// </summary>
    public override float ContentHeight
    {
        // Returns Height, which starts at 150, becomes 250 after Reset, and otherwise holds
        // whatever SetHeight last set.
        get { return Height; }
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Reset uses the 250 default height rather than the field's initial 150.
        Height              = m_default_height;
        _text.fontSize      = m_default_size;
        _text.text          = string.Empty;
        _text.lineSpacing   = m_default_space;
        _text.transform.localPosition = Vector3.zero;
        _text.alignment     = TextAnchor.UpperLeft;
    }

    public void SetHeight(float height)
    {
        Height = height;
    }
    
    /// <summary>
    /// ポップアップコモンセット
    /// </summary>
    /// <param name="text"></param>
    public void SetText(string text)
    {
        _text.text = text;
    }
    
    /// <summary>
    /// ポジションセット
    /// </summary>
    /// <param name="pos"></param>
    public void SetPosition(Vector3 pos)
    {
        _text.transform.localPosition = pos;
    }
    
    /// <summary>
    /// スペーシングセット
    /// </summary>
    /// <param name="space"></param>
    public void SetSpacing(float space)
    {
        _text.lineSpacing = space;
    }
    
    /// <summary>
    /// フォントサイズセット
    /// </summary>
    /// <param name="size"></param>
    public void SetFontSize(int size)
    {
        _text.fontSize = size;
    }

    /// <summary>
    /// アンカーをセット
    /// </summary>
    /// <param name="anchor"></param>
    public void SetTextAnchor(TextAnchor anchor)
    {
        _text.alignment = anchor;
    }
}
