// Item effect numbers (item_effect values) under the names the shop, buy and closet code gives them.
public static class ItemType
{
    public const int happy_endingt_favorability = (int)item_effect.UP_FAVORABILITY;
    public const int affinity_value = (int)item_effect.UP_TALK_POINT;
    public const int score = (int)item_effect.UP_GAME_TPTAL_POINT;
    public const int total_score = (int)item_effect.UP_GAME_TPTAL_POINT_EVENT;
}

public enum EffectType
{
    ClothSpaceAdd = (int)item_effect.EXTEND_CLOTHING_BOX,
    JingroStorageAdd = (int)item_effect.EXTEND_INTERIOR_BOX,
}

public static class PlayerItem
{
    public static class PLAYER_ITEM_TYPE
    {
        public const int PLAYER_ITEM_FURNITURE_UP = (int)item_effect.EXTEND_INTERIOR_BOX;
    }
}

// Status filter of CCloset.GetClothingList: 2 selects the clothing being worn.
public static class AvatarList
{
    public enum ClothingMealType
    {
        Onepiece = 2,
    }
}
