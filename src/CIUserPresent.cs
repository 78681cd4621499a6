/// <summary>
/// Row of uid, type, id and value with title text, status and string timestamps.
/// </summary>
public class CIUserPresent : InterfaceBase<CIUserPresent>
{
    public int uid;
    public int type;
    public int id;
    public int value;
    public string title;
    public string contents;
    public int status;
    public string create_time;
    public string update_time;
}
