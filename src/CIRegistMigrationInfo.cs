/*
 * String ids and names plus counts; result_code is parsed from a JSON integer and cast to
 * API_RESULT_CODE.
 */
using LitJson;

public class CIRegistMigrationInfo : InterfaceBase<CIRegistMigrationInfo>
{
    public string user_id;
    public string regist_key;
    public string last_name;
    public string first_name;
    public int star;
    public int jewel;
    public int ticket;
    public Constants.API_RESULT_CODE result_code;
}
