/*
 * Room furniture layout stored as JSON. Coordinates are kept as strings.
 */
using LitJson;
using System.Collections.Generic;

public sealed class RoomCoordinate
{
    public List<InteriorData> MyCoordinate = new List<InteriorData>();
    public class InteriorData
    {
        public string Id;
        public string x;
        public string y;
        public bool flip;
    }
}
public class MyRoomCoordinate : CDataCtrl
{
    public RoomCoordinate Coordinate = new RoomCoordinate();

    public MyRoomCoordinate()
        : base("CMyRoomCoordinate")
    {
        versionCheckType = CheckType.BOOT_CHECK;
    }

    public override void Clear()
    {
        Coordinate = new RoomCoordinate();
    }

    public override bool Save()
    {
        return SaveString(JsonMapper.ToJson(Coordinate));
    }

    /// <summary>
    /// With nothing stored, returns false and keeps the current layout untouched.
    /// </summary>
    public override bool Load()
    {
        string data = LoadString();
        if (data != null)
        {
            Clear();
            Coordinate = JsonMapper.ToObject<RoomCoordinate>(data);
        }
        else {
            return false;
        }

        return true;
    }
}
