/*
 * The user profile stored as JSON by ProfileCtrl. The *_vitality and *_update pairs have the same
 * shape as the point count and update stamp that DataCommon's point methods take. When nothing is
 * stored, Clear fills in fixed placeholder values.
 */
using LitJson;
using System;
using System.Collections.Generic;

public sealed class CProfile
{
    public string first_name;
    public string last_name;
    public string user_birthday;
    public int money;
    public int paid_stone;
    public int free_stone;
    public int    paid_ticket;
    public int    free_ticket;
    public string payment_birthday;
    public int main_character_id;
    public int clothing_box;
    public int furniture_box;
    /// <summary>
    /// Each vitality is a point count, paired with the Unix second of its last server update.
    /// </summary>
    public int story_vitality;
    public int story_vitality_update;
    public int talk_vitality;
    public int talk_vitality_update;
    public int game_vitality;
    public int game_vitality_update;
    public string invitation_code;
    public string original_invitation_code;
    public string invited_code;
    public int tutorial_status;
    public int    ban_status;
    /// <summary>
    /// Left null by the constructor; Clear sets it to an empty list.
    /// </summary>
    public List<string> MyCoordinate;
    public CProfile()
    {

    }
}

public class ProfileCtrl : CDataCtrl
{
    public CProfile Profile = new CProfile();

    public ProfileCtrl() : base("CProfileCtrl")
    {
        versionCheckType = CheckType.BOOT_CHECK;
    }

    /// <summary>
    /// Placeholder values for a profile that has no stored data yet. The update stamps of 0 lie far
    /// in the past for the point calculations.
    /// </summary>
    public override void Clear()
    {
        Profile = new CProfile();
        Profile.first_name              = "デバッグ";
        Profile.last_name               = "苗字";
        Profile.user_birthday           = "20150101";
        Profile.money                   = 123456;
        Profile.paid_stone              = 100;
        Profile.free_stone              = 99;
        Profile.paid_ticket             = 10;
        Profile.free_ticket             = 5;
        Profile.payment_birthday        = String.Empty;
        Profile.main_character_id       = 0;
        Profile.clothing_box            = 255;
        Profile.furniture_box           = 255;
        Profile.story_vitality          = 3;
        Profile.story_vitality_update   = 0;
        Profile.talk_vitality           = 7;
        Profile.talk_vitality_update    = 0;
        Profile.game_vitality           = 7;
        Profile.game_vitality_update    = 0;
        Profile.invitation_code         = "invitation_code";
        Profile.original_invitation_code= "original_invitation_code";
        Profile.invited_code            = "invited_code";
        Profile.tutorial_status         = 1;
        Profile.ban_status              = 0;
        Profile.MyCoordinate = new List<string>();
    }

    public override bool Save()
    {
        return SaveString(JsonMapper.ToJson(Profile));
    }

    /// <summary>
    /// Returns false when nothing is stored, but the placeholder profile is still set, so Profile
    /// is never left from a previous state.
    /// </summary>
    public override bool Load()
    {
        string data = LoadString();

        if (data != null)
        {
            Clear();
            Profile = JsonMapper.ToObject<CProfile>(data);
        }
        else
        {
            Clear();
            return false;
        }

        return true;
    }
}
