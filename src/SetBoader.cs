/*
 * Shows or hides the Game.Boader object according to the state argument. The argument is parsed as
 * a boolean. The command finishes immediately, and a missing state is reported through
 * ScriptErrorCheck.
 */
using UnityEngine;
using System.Collections.Generic;
using Core.Base;
using Core.Sound;

/// <summary>
/// ボーダー
/// </summary>
public class SetBoader : ICommand, IPreCommand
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
            return "boader";
        }
    }

    public void PreCommand(Dictionary<string, string> command)
    {
    }

    /// <summary>
    /// ボーダーモードの変更
    /// state：　true or false
    /// </summary>
    /// <param name="command"></param>
    public void Command(Dictionary<string, string> command)
    {
        var tmp_state = CommandController.GetCommand("state", command, string.Empty);

        //引数が入っていない場合
        CachedMonoSingleton<ScenarioManager>.instance.ScriptErrorCheck(!string.IsNullOrEmpty(tmp_state), "[boader] stateが指定されていません。",
        Condition =>
        {
            if (Condition)
            {
                // trueかfalseが入っていいるか
                bool tmp_bool = System.Convert.ToBoolean(tmp_state);

                // Convert.ToBoolean accepts "true" or "false" in any letter case; any other text
                // throws a FormatException.
                CachedMonoSingleton<ScenarioManager>.instance.Game.Boader.gameObject.SetActive(tmp_bool);
            }
        });
    }
}
