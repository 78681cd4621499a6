/*
 * Scenario display settings stored as JSON. The scenario name is not persisted.
 */
using LitJson;
using System.Collections.Generic;

public sealed class ScenarioCtrlData
{
    public enum eStorySpeed
    {
        Slow,
        Nomal,
        High
    }

    public string ScenarioName;
    public double BgAlpha = 0.5;
    public eStorySpeed StorySpeed = eStorySpeed.Nomal;
    public List<string> AnswerList = new List<string>();
}

public class ScenarioCtrl : CDataCtrl
{
    public ScenarioCtrlData ScenarioData = new ScenarioCtrlData();

    public ScenarioCtrl() : base("CScenarioCtrl")
    {
        versionCheckType = CheckType.BOOT_CHECK;
    }

    public override void Clear()
    {
        ScenarioData = new ScenarioCtrlData();
    }

    public override bool Save()
    {
        string name = ScenarioData.ScenarioName;
        // The name is blanked during serialization and restored afterwards, so saved data always
        // holds an empty name.
        ScenarioData.ScenarioName = string.Empty; //Saveの時、名前だけ外す為に一旦退避
        bool data = SaveString(JsonMapper.ToJson(ScenarioData));
        ScenarioData.ScenarioName = name;
        return data;
    }

    /// <summary>
    /// With nothing stored, returns false and keeps the current settings.
    /// </summary>
    public override bool Load()
    {
        string data = LoadString();
        if (data != null)
        {
            Clear();
            ScenarioData = JsonMapper.ToObject<ScenarioCtrlData>(data);
        }
        else {
            return false;
        }
        return true;
    }
}
