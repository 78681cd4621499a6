/*
 * Holds a string key and an API result code, which InterfaceBase starts at OK.
 */
using LitJson;

public class CIGameStartInfo : InterfaceBase<CIGameStartInfo>
{
    public string game_key;
    public Constants.API_RESULT_CODE result_code;
}
