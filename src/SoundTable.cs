/*
 * Builds the BGM, jingle and sound effect tables for Core.Sound, creating a new array on every
 * call so callers never share one instance. Entries sit in a fixed order and each carries a
 * resource path string.
 */
using UnityEngine;

public static class SoundTable
{
    /// <summary>
    /// Both BGM entries share every argument except the path.
    /// </summary>
    public static Core.Sound.BgmInfo[] createBgmTable()
    {
        return new Core.Sound.BgmInfo[]{
            new Core.Sound.BgmInfo(1f, (string)null, 0, "Sound/BGM/bgm_menu", 0 ),
            new Core.Sound.BgmInfo(1f, (string)null, 0, "Sound/BGM/bgm_game", 0 ),
        };
    }

    /// <summary>
    /// Jingles use the same SeInfo type as sound effects and all belong to SEGROUP.SYSTEM; only the
    /// path and the last argument differ between them.
    /// </summary>
    public static Core.Sound.SeInfo[] createJingleTable()
    {
        return new Core.Sound.SeInfo[]{
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/jingle/gacha", 12 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/jingle/chapter", 3 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/jingle/mission", 8 ),
        };
    }

    /// <summary>
    /// All fourteen entries share SEGROUP.SYSTEM and the same numeric arguments and differ only by
    /// path, so inserting one shifts the position of every entry after it.
    /// </summary>
    public static Core.Sound.SeInfo[] createSeTable()
    {
        return new Core.Sound.SeInfo[]{
            // SYSTEM SE ( idはenumと順番が同じかチェックを ) 
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/se_button_cursol", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/se_button_ok1", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/se_button_ok2", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/se_button_cancel", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/se_button_ng", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/disappair_1", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/disappair_2", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/disappair_3", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/disappair_4", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/touch_move", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/tumse", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/tensuu", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/tumclear", 0 ),
            new Core.Sound.SeInfo(SEGROUP.SYSTEM, 0, 1, "Sound/SE/kaiten", 0 ),
        };
    }
}
