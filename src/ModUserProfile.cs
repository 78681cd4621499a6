/*
 * Holds one user profile row in memory and exposes its columns as properties whose setters change
 * that in-memory copy. The constructor loads a profile, and Find and FindGuest replace it with the
 * non-guest or guest row. Writing back to the table goes through Save with a record passed by the
 * caller, typically taken from UserProfile after the properties have been set. Lookups and deletes
 * on the table are keyed by user_id.
 */
using LitJson;

public class ModUserProfile : ModUserBase<TblUserProfile>
{
    /// <summary>
    /// Set to true by every property setter that changes the held profile.
    /// </summary>
    private bool isDurty = false;

    private TblUserProfile userProfile;
    public ModUserProfile() : base()
    {
        // A null condition is passed, so whatever row the base Find returns unfiltered becomes the
        // held profile; with none, an empty TblUserProfile is used.
        TblUserProfile profile = Find(null);
        if (profile != null)
        {
            userProfile = profile;
        }
        else
        {
            userProfile = new TblUserProfile();
        }
    }

    public TblUserProfile FindByPK(int id)
    {
		// The int id is written as a quoted literal, e.g. FindByPK(5) builds "user_id = '5'".
		string where = string.Format("user_id = '{0}'", id);
        return Find(where);
    }

    public void Find()
    {
        // Looks for the non-guest profile (guest_flag = 0) and keeps the current profile when no
        // row matches.
        string where = string.Format("guest_flag = 0");
        TblUserProfile profile = Find(where);
        if (profile != null)
        {
            userProfile = profile;
        }
    }

    public void FindGuest()
    {
        string where = string.Format("guest_flag = 1");
        // The result of the guest lookup (guest_flag = 1) is assigned directly to the held
        // profile.
        userProfile = Find(where);
    }

    public void Save(TblUserProfile table)
    {
        // Saves the record given as an argument rather than the held profile, keyed on its user_id
        // as a quoted literal.
        string where = string.Format("user_id = '{0}'", table.user_id);
        Save<TblUserProfile>(table, where);
    }

    public void DeleteByPK(int user_id)
    {
        string where = string.Format("user_id = '{0}'", user_id);
        DeleteAll(where);
    }

    public void Delete()
    {
        // No condition is given, so every profile row is removed.
        DeleteAll();
    }

    public string UserId
    {
        get
        {
            return userProfile.user_id;
        }
        set
        {
            // Assigns only while the held user_id is null or empty, e.g. setting "a1" on a new
            // profile works, but a later "b2" is ignored and does not mark a change.
            if (string.IsNullOrEmpty(userProfile.user_id)) //Check is first insert user
            {
                userProfile.user_id = value;
                isDurty = true;
            }
        }
    }

    public string UUID
    {
        get
        {
            return userProfile.uuid;
        }
        set
        {
            userProfile.uuid = value; isDurty = true;
        }
    }

    public string FirstName
    {
        get
        {
            return userProfile.first_name;
        }
        set
        {
            userProfile.first_name = value; isDurty = true;
        }
    }

    public string LastName
    {
        get
        {
            return userProfile.last_name;
        }
        set
        {
            userProfile.last_name = value; isDurty = true;
        }
    }

    public string UserBirthday
    {
        get
        {
            return userProfile.user_birthday;
        }
        set
        {
            userProfile.user_birthday = value; isDurty = true;
        }
    }
    public int RankId
    {
        get
        {
            return userProfile.rank_id;
        }
        set
        {
            userProfile.rank_id = value; isDurty = true;
        }
    }
    public int Money
    {
        get
        {
            return userProfile.money;
        }
        set
        {
            userProfile.money = value; isDurty = true;
        }
    }
    public int PaidStone
    {
        get
        {
            return userProfile.paid_stone;
        }
        set
        {
            userProfile.paid_stone = value; isDurty = true;
        }
    }
    public int FreeStone
    {
        get
        {
            return userProfile.free_stone;
        }
        set
        {
            userProfile.free_stone = value; isDurty = true;
        }
    }

    public int PaidTicket
    {
        get
        {
            return userProfile.paid_ticket;
        }
        set
        {
            userProfile.paid_ticket = value; isDurty = true;
        }
    }
    public int FreeTicket
    {
        get
        {
            return userProfile.free_ticket;
        }
        set
        {
            userProfile.free_ticket = value; isDurty = true;
        }
    }
    public string PaymentBirthday
    {
        get
        {
            return userProfile.payment_birthday;
        }
        set
        {
            userProfile.payment_birthday = value; isDurty = true;
        }
    }
    public int MainCharacterId
    {
        get
        {
            return userProfile.main_character_id;
        }
        set
        {
            userProfile.main_character_id = value; isDurty = true;
        }
    }
    public int ClothingBox
    {
        get
        {
            return userProfile.clothing_box;
        }
        set
        {
            userProfile.clothing_box = value; isDurty = true;
        }
    }
    public int FurnitureBox
    {
        get
        {
            return userProfile.furniture_box;
        }
        set
        {
            userProfile.furniture_box = value; isDurty = true;
        }
    }
    public int StoryVitality
    {
        get
        {
            return userProfile.story_vitality;
        }
        set
        {
            userProfile.story_vitality = value; isDurty = true;
        }
    }

    public int StoryVitalityUpdate
    {
        get
        {
            return userProfile.story_vitality_update;
        }
        set
        {
            userProfile.story_vitality_update = value; isDurty = true;
        }
    }
    public int TalkVitality
    {
        get
        {
            return userProfile.talk_vitality;
        }
        set
        {
            userProfile.talk_vitality = value; isDurty = true;
        }
    }

    public int TalkVitalityUpdate
    {
        get
        {
            return userProfile.talk_vitality_update;
        }
        set
        {
            userProfile.talk_vitality_update = value; isDurty = true;
        }
    }
    public int GameVitality
    {
        get
        {
            return userProfile.game_vitality;
        }
        set
        {
            userProfile.game_vitality = value; isDurty = true;
        }
    }

    public int GameVitalityUpdate
    {
        get
        {
            return userProfile.game_vitality_update;
        }
        set
        {
            userProfile.game_vitality_update = value; isDurty = true;
        }
    }
    public int GuestFlag
    {
        get
        {
            return userProfile.guest_flag;
        }
        set
        {
            userProfile.guest_flag = value; isDurty = true;
        }
    }

    public TblUserProfile UserProfile
    {
        get
        {
            return userProfile;
        }
        // Replaces the whole held record, so later property reads and writes act on the new
        // object.
        set
        {
            userProfile = value; isDurty = true;
        }
    }
}
