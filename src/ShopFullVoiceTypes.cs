// Master numbers the full-voice story shop looks up: its event type, shop object type (a present) and ext type (bought once).
public enum EventCampain
{
    GOLD_EVENT = (int)event_type.EVENT_SHOP_FULL_VOICE_STORY,
}

public enum EventCategory
{
    FULL_VOICE_STORY = (int)OBJECT_TYPE.PRESENT,
}

public enum SHOP_AREA
{
    UNDER_EVENT = (int)SHOP_EXT_TYPE.SHOP_BUY_ONCE,
}
