// Sprite indices in the common and story atlases for the present list's panel and button images.
namespace Core.Atlas
{
    public static class COMMON_ATLAS
    {
        public enum COMMON_ICON
        {
            R_ONE_BUTTON = (int)AtlasTable._Common.ecommon.common_btn_m_blue,
            R_ONE_BUTTON_PINK = (int)AtlasTable._Common.ecommon.common_btn_m_pink,
        }
    }

    public static class STORY_ATLAS
    {
        public enum STORY_ICON
        {
            PRESET_READ_01 = (int)AtlasTable._Story.estory.story_btn_blue,
            PRESET_READ_07 = (int)AtlasTable._Story.estory.story_btn_red,
        }
    }
}
