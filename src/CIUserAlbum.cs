/// <summary>
/// InterfaceBase record of named entries with integer status and show_flag values.
/// </summary>
public class CIUserAlbum : InterfaceBase<CIUserAlbum>
{
    public int id;
    public string name;
    public int type;
    public int character_id;
    public int show_catalog;
    public int event_id;
    public int status;
    public int show_flag;
}
