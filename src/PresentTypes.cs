// Present and event type numbers the present list tests: present types are OBJECT_TYPE values, event types event_type values.
public static class MasterItemTable
{
    // Currencies, box and vitality limits show no count; SYSTEM_MAIL is a notice with no item.
    public enum EFFECT_TYPE
    {
        BTL_RECOVERY = (int)OBJECT_TYPE.ITEM,
        GOLD = (int)OBJECT_TYPE.STAR,
        STONE = (int)OBJECT_TYPE.PAID_JEWEL,
        ACC_COMPLETE_TICKET = (int)OBJECT_TYPE.PAID_TICKET,
        CHAR_STAMINA_MAX_BONUS = (int)OBJECT_TYPE.INITIAL_STORY_VITALITY,
        FRIEND_MAX = (int)OBJECT_TYPE.INITIAL_CLOTHING_BOX_MAX,
        EVENT_RESULT_REWARD = (int)OBJECT_TYPE.SYSTEM_MAIL,
    }

    public enum ITEM_TBL_ITEM_TYPE
    {
        VOICE = (int)OBJECT_TYPE.VOICE,
        EPISODE = (int)OBJECT_TYPE.EPISODE,
    }
}

public static class SERVER_CONST
{
    // Item ids from EX_EFFECT up are event items, which the item master may leave out.
    public enum EFFECT_ID_TYPE
    {
        EX_EFFECT = 100,
    }
}

public static class EventDefine
{
    public enum TYPE
    {
        NEW_AVATAR = (int)event_type.EVENT_SHOP_FULL_VOICE_STORY,
    }
}
