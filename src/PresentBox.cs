/*
 * A present list stored as JSON through CDataCtrl string storage.
 */
using LitJson;
using System.Collections.Generic;


public class PresentBox
{
    public List<PresentBoxData> data = new List<PresentBoxData>();

    public class PresentBoxData
    {
        public int      icon_id;
        public string   item_name;
        public string   item_detail;
    }
}
public class PresernBoxCtrl : CDataCtrl
{
    public PresentBox Present = new PresentBox();

    public PresernBoxCtrl() : base("PresernBoxCtrl")
    {
        versionCheckType = CheckType.BOOT_CHECK;
    }

    public override void Clear()
    {
        // Leaves one test item in the list.
        Present = new PresentBox();

        PresentBox.PresentBoxData data = new PresentBox.PresentBoxData();
        data.item_name      = "Test_Item";
        data.item_detail    = "Test_Itemの情報です。";
        data.icon_id        = 0;
        Present.data.Add( data );
    }

    public override bool Save()
    {
        return SaveString(JsonMapper.ToJson(Present));
    }

    /// <summary>
    /// With nothing stored, the list falls back to the single test item and false is returned.
    /// Otherwise the parsed data replaces it.
    /// </summary>
    public override bool Load()
    {
        string data = LoadString();

        if (data != null)
        {
            Clear();
            Present = JsonMapper.ToObject<PresentBox>(data);
        }
        else
        {
            Clear();
            return false;
        }

        return true;
    }
}
