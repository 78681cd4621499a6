/*
 * Changes the text font, the font size, or both, through TextController. Each argument is optional
 * and is applied on its own. The command finishes at once.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;

/// <summary>
/// フォント
/// </summary>
public class SetFont : ICommand, IPreCommand
{

    public bool IsEnd
    {
        get
        {
            return true;
        }
    }


    public string Tag
    {
        get
        {
            return "font";
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
     
    }

    /// <summary>
    /// フォント変更
    /// fontname　フォントネーム
    /// size フォントサイズ
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        var tmp_fontName = CommandController.GetCommand("fontname", command, string.Empty);
        var tmp_fontSize = CommandController.GetCommand("size", command, string.Empty);

        // フォントを使用する場合は読み込む
        if (!string.IsNullOrEmpty(tmp_fontName))
        {
            // Resources.Load looks in a Font folder under Resources. It returns null when no font
            // of that name exists, and that null is passed on to SetFontData.
            Font font = Resources.Load<Font>("Font/" + tmp_fontName);
            CachedMonoSingleton<TextController>.instance.SetFontData(font);
        }

        // フォントのサイズが指定されていた場合はサイズ変更を行う
        if(!string.IsNullOrEmpty(tmp_fontSize))
        { 
            // Convert.ToInt16 limits the size to -32768..32767. Text outside that range throws an
            // OverflowException, and non-numeric text throws a FormatException.
            int l_fontSize = System.Convert.ToInt16(tmp_fontSize);

            CachedMonoSingleton<TextController>.instance.SetFontSize(l_fontSize);
        }
    }
}
