/// <summary>
/// character_id and shop_id with status and string create and update times.
/// </summary>
public class CIUserUserMission : InterfaceBase<CIUserUserMission>
{
    public int character_id;
    public int shop_id;
    public int status;
    public string create_time;
    public string update_time;
}
