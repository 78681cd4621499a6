/*
 * Per-character progress lists, saved and loaded as JSON by UserCharcterCtrl.
 */
using LitJson;
using System.Collections.Generic;

public sealed class CUserCharcter
{
    public List<UserCharcterData> character = new List<UserCharcterData>();
    public class UserCharcterData
	{
		public int character_id;
		public List<int> favorability;
		public List<int> game_total_point;
		public List<int> game_max_point;
		public List<int> story_progress;
    }
}
public class UserCharcterCtrl : CDataCtrl
{
    public CUserCharcter UserCharcter = new CUserCharcter();

    public UserCharcterCtrl() : base("CUserCharcterCtrl")
    {
        versionCheckType = CheckType.BOOT_CHECK;
    }

    public override void Clear()
    {
        UserCharcter = new CUserCharcter();
    }

    public override bool Save()
    {
        return SaveString(JsonMapper.ToJson(UserCharcter));
    }

    /// <summary>
    /// With nothing stored, returns false and leaves the current data unchanged.
    /// </summary>
    public override bool Load()
    {
        string data = LoadString();

        if (data != null)
        {
            Clear();
            UserCharcter = JsonMapper.ToObject<CUserCharcter>(data);
        }
        else
        {
            return false;
        }

        return true;
    }
}
