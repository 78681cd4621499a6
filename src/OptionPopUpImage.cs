using UnityEngine;
using UnityEngine.UI;

public class OptionPopUpImage : MonoBehaviour
{
    /// <summary>
    /// 文字の色をそのまま設定するのではなく、OptionPopUpImageの色の作用する比率
    /// 0.0fは文字色はOptionPopUpImageの色にならない
    /// 1.0fはOptionPopUpImageの色に完全になる
    /// 
    /// [アルファ]の比率です文字色の。
    /// </summary>
    public float TextColor_A;

    /// <summary>
    /// 文字の色をそのまま設定するのではなく、OptionPopUpImageの色の作用する比率
    /// 0.0fは文字色はOptionPopUpImageの色にならない
    /// 1.0fはOptionPopUpImageの色に完全になる
    /// 
    /// [RED]の比率です文字色の。
    /// </summary>
    public float TextColor_R;

    /// <summary>
    /// 文字の色をそのまま設定するのではなく、OptionPopUpImageの色の作用する比率
    /// 0.0fは文字色はOptionPopUpImageの色にならない
    /// 1.0fはOptionPopUpImageの色に完全になる
    /// 
    /// [GREEN]の比率です文字色の。
    /// </summary>
    public float TextColor_G;

    /// <summary>
    /// 文字の色をそのまま設定するのではなく、OptionPopUpImageの色の作用する比率
    /// 0.0fは文字色はOptionPopUpImageの色にならない
    /// 1.0fはOptionPopUpImageの色に完全になる
    /// 
    /// [BLUE]の比率です文字色の。
    /// </summary>
    public float TextColor_B;
}
