// Master values for campaigns (Mst campaign type and cycle) and the item effects CommonUtils.GetItemNum tells apart.
public static class CimlGlobalParams
{
    public enum CAMPAIGN_TYPE {
        NONE,
        GAME_FEVER,
    }

    public enum CAMPAIGN_CYCLE_TYPE {
        ONCE = 1,
        DAILY,
        WEEKLY,
        MONTHLY,
    }

    // Box extensions and the event score item by their item_effect; the counted recovery items after them.
    public enum ITEM_EFFECT_TYPE {
        CLOTHING = (int)item_effect.EXTEND_CLOTHING_BOX,
        FURNITURE = (int)item_effect.EXTEND_INTERIOR_BOX,
        GAME_SCORE_ADD = (int)item_effect.UP_GAME_TPTAL_POINT_EVENT,
        NON_UNIQUE = (int)item_effect.RECOVER_TALK_VITALITY,
        UNIQUE = (int)item_effect.RECOVER_GAME_VITALITY,
        AUTO_CIRCLE = (int)item_effect.RECOVER_STORY_VITALITY,
        OFFSET_RANDOM = (int)item_effect.RECOVER_EVENT_GAME_VITALITY,
    }
}
