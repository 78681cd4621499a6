/*
 * CIGuestAvatarInfo gets InterfaceBase's field-name filling, but CIGuestInfo has no base class, so
 * its fields start as plain language defaults; avatar_list holds CIGuestAvatarInfo records.
 */
using System.Collections.Generic;

using LitJson;

/// <summary>
/// ゲスト登録に際し、デフォルトでログインした人が選択するアバターのリスト
/// </summary>
public class CIGuestAvatarInfo : InterfaceBase<CIGuestAvatarInfo>
{
    public int id;
    public int value;
    public int type;
    public int sense;
}

/// <summary>
/// ゲスト登録に際し、ゲストユーザに反映するユーザ情報
/// </summary>
public class CIGuestInfo
{
    public string user_id;
    public string first_name;
    public string last_name;
    public int main_character_id;
    public List<CIGuestAvatarInfo> avatar_list;
}
