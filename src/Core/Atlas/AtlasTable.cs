#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Core.Atlas
{
    /// <summary>
    /// Resourcesにあるフォルダのみ
    /// </summary>
    public static class AtlasTable
    {
        // パステーブル
        public static string[] AtlasPathTable = new string[]
        {
            "Atlas/00_Common/Bg",   //0
            "Atlas/00_Common/chara",//1
            "Atlas/00_Common/common",//2
            "Atlas/00_Common/wifi",//3
            "Atlas/01_Title/title",//4
            "Atlas/02_MyPage/menu",//5
            "Atlas/02_MyPage/mypage",//6
            "Atlas/03_Room/Room",//7
            "Atlas/04_Story/Action",//8
            "Atlas/04_Story/harlem",//9
            "Atlas/04_Story/mission",//10
            "Atlas/04_Story/sidestory",//11
            "Atlas/04_Story/story",//12
            "Atlas/04_Story/UI",//13
            "Atlas/05_SideStory/blue_icon",//14
            "Atlas/05_SideStory/chara_icon",//15
            "Atlas/05_SideStory/chara_name",//16
            "Atlas/05_SideStory/gray_icon",//17
            "Atlas/05_SideStory/pink_icon",//18
            "Atlas/05_SideStory/ui",//19
            "Atlas/05_Talk/Talk",//20
            "Atlas/06_Album/albam",//21
            "Atlas/08_Shop/shop",//22
            "Atlas/08_Shop/shop_beginner_item",//23
            "Atlas/08_Shop/shop_full_voice",//24
            "Atlas/08_Shop/shop_full_voice_popup",//25
            "Atlas/08_Shop/shop_monthly_free",//26
            "Atlas/09_Gacha/gacha",//27
            "Atlas/10_MiniGame/MiniGame",//28
            "Atlas/15_closet/closet",//29
            "Atlas/17_switchChara/switchChara",//30
            "Atlas/22_GameFever/fever",//31
            "Atlas/22_GameFever/game_result",//32
            "Atlas/22_GameFever/mypage",//33
            "Atlas/24_daily_mission/daily_mission_popup",//34
            "Atlas/25_fortune/uranai_kekka",//35
            "Atlas/25_fortune/uranai_kekka_popup",//36
            "Atlas/25_fortune/uranai_top",//37
            "Atlas/26_LoginGrade/LoginGrade",//38
            "Atlas/99_Logo/logo",//39
            "Atlas/99_Other/Friend",//40
            "Atlas/99_Other/LoginBonus",//41
            "Atlas/99_Other/Review",//42
        };
        
        /// <summary>
        /// Resources上のパスを取得
        /// </summary>
        public static string GetResourcesPath(eAtlasTable atlas)
        {
            return AtlasPathTable[(int)atlas];
        }

        /// <summary>
        /// Resources上からロードするパスを指定
        /// </summary>
        public static Sprite[] LoadAtlas(eAtlasTable atlas)
        {
            return Resources.LoadAll<Sprite>(GetResourcesPath(atlas));
        }

        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Common
        {
            // スプライトテーブル
            public static string[] AtlasTableBg = new string[]
            {
                "avatar_bg",
"black",
            };public static string[] AtlasTablechara = new string[]
            {
                "common_chara_mini01",
"common_chara_mini02",
"common_chara_mini03",
"common_chara_mini04",
"common_chara_mini05",
            };public static string[] AtlasTablecommon = new string[]
            {
                "common_bar",
"common_bar_base",
"common_btn_arrowbtn",
"common_btn_avatar_change_bg_female",
"common_btn_avatar_change_bg_male",
"common_btn_avatar_change_mask",
"common_btn_avatar_change_rim_female",
"common_btn_avatar_change_rim_male",
"common_btn_menu",
"common_btn_m_black",
"common_btn_m_blue",
"common_btn_m_pink",
"common_btn_m_red",
"common_btn_setting",
"common_btn_sort",
"common_btn_s_blue",
"common_btn_s_red",
"common_btn_toggle_off",
"common_btn_toggle_on",
"common_btn_turn",
"common_carousel_off",
"common_carousel_on",
"common_checkbox_base",
"common_checkbox_chack",
"common_flash",
"common_gage_base",
"common_gage_flame",
"common_gauge_lovegauge",
"common_gradation_pattern",
"common_icon_jewel",
"common_icon_sound",
"common_icon_star",
"common_img_arrow",
"common_img_arrow_min",
"common_img_badge",
"common_img_base",
"common_img_base_pattern",
"common_img_base_rc",
"common_img_base_rim_rc",
"common_img_bg",
"common_img_bracket_black",
"common_img_bracket_blue",
"common_img_bracket_red",
"common_img_bracket_white",
"common_img_charahead01",
"common_img_charahead02",
"common_img_charahead03",
"common_img_charahead04",
"common_img_charahead05",
"common_img_flame",
"common_img_header",
"common_img_header_base",
"common_img_header_circle",
"common_img_header_lovegauge_end",
"common_img_helptext",
"common_img_hr",
"common_img_hr02",
"common_img_hr_base",
"common_img_hr_popup",
"common_img_hr_popup_title",
"common_img_hr_tab",
"common_img_light",
"common_img_loading",
"common_img_popup",
"common_img_ribbon_blue",
"common_img_ribbon_red",
"common_img_select_thumb",
"common_img_slidebox",
"common_img_sort_base",
"common_img_textbox",
"common_img_title",
"common_mask_avatar_circle",
"common_scroll_bar",
"common_scroll_base",
"common_slide_bar",
"common_slide_btn",
"common_star",
"common_star_empty",
"common_tab_min_off",
"common_tab_min_on",
"common_tab_off",
"common_tab_on",
"coomon_icon_01",
"coomon_icon_02",
"loading_bg",
"loading_black",
"newe_bana",
"news_base",
"news_btn_arrow",
"news_closebtn",
"news_event_01",
"news_event_02",
"news_icon_event",
"news_icon_fuguai",
"news_icon_jyuyou",
"news_icon_mente",
"news_icon_oshirase",
"news_icon_update",
"news_icon_yokoku",
"news_img_tag",
"news_new",
"news_osirase_01",
"news_osirase_02",
            };public static string[] AtlasTablewifi = new string[]
            {
                "CarrierDataNetwork",
"LocalAreaNetwork",
"NotReachable",
            };public static string GetAtlasTableName_Bg(eBg spriteName)
            {
                return AtlasTableBg[(int)spriteName];
            }public static string GetAtlasTableName_chara(echara spriteName)
            {
                return AtlasTablechara[(int)spriteName];
            }public static string GetAtlasTableName_common(ecommon spriteName)
            {
                return AtlasTablecommon[(int)spriteName];
            }public static string GetAtlasTableName_wifi(ewifi spriteName)
            {
                return AtlasTablewifi[(int)spriteName];
            }public enum eBg
            {
                None = -1,
                avatar_bg,
black,
            }public enum echara
            {
                None = -1,
                common_chara_mini01,
common_chara_mini02,
common_chara_mini03,
common_chara_mini04,
common_chara_mini05,
            }public enum ecommon
            {
                None = -1,
                common_bar,
common_bar_base,
common_btn_arrowbtn,
common_btn_avatar_change_bg_female,
common_btn_avatar_change_bg_male,
common_btn_avatar_change_mask,
common_btn_avatar_change_rim_female,
common_btn_avatar_change_rim_male,
common_btn_menu,
common_btn_m_black,
common_btn_m_blue,
common_btn_m_pink,
common_btn_m_red,
common_btn_setting,
common_btn_sort,
common_btn_s_blue,
common_btn_s_red,
common_btn_toggle_off,
common_btn_toggle_on,
common_btn_turn,
common_carousel_off,
common_carousel_on,
common_checkbox_base,
common_checkbox_chack,
common_flash,
common_gage_base,
common_gage_flame,
common_gauge_lovegauge,
common_gradation_pattern,
common_icon_jewel,
common_icon_sound,
common_icon_star,
common_img_arrow,
common_img_arrow_min,
common_img_badge,
common_img_base,
common_img_base_pattern,
common_img_base_rc,
common_img_base_rim_rc,
common_img_bg,
common_img_bracket_black,
common_img_bracket_blue,
common_img_bracket_red,
common_img_bracket_white,
common_img_charahead01,
common_img_charahead02,
common_img_charahead03,
common_img_charahead04,
common_img_charahead05,
common_img_flame,
common_img_header,
common_img_header_base,
common_img_header_circle,
common_img_header_lovegauge_end,
common_img_helptext,
common_img_hr,
common_img_hr02,
common_img_hr_base,
common_img_hr_popup,
common_img_hr_popup_title,
common_img_hr_tab,
common_img_light,
common_img_loading,
common_img_popup,
common_img_ribbon_blue,
common_img_ribbon_red,
common_img_select_thumb,
common_img_slidebox,
common_img_sort_base,
common_img_textbox,
common_img_title,
common_mask_avatar_circle,
common_scroll_bar,
common_scroll_base,
common_slide_bar,
common_slide_btn,
common_star,
common_star_empty,
common_tab_min_off,
common_tab_min_on,
common_tab_off,
common_tab_on,
coomon_icon_01,
coomon_icon_02,
loading_bg,
loading_black,
newe_bana,
news_base,
news_btn_arrow,
news_closebtn,
news_event_01,
news_event_02,
news_icon_event,
news_icon_fuguai,
news_icon_jyuyou,
news_icon_mente,
news_icon_oshirase,
news_icon_update,
news_icon_yokoku,
news_img_tag,
news_new,
news_osirase_01,
news_osirase_02,
            }public enum ewifi
            {
                None = -1,
                CarrierDataNetwork,
LocalAreaNetwork,
NotReachable,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Title
        {
            // スプライトテーブル
            public static string[] AtlasTabletitle = new string[]
            {
                "title",
            };public static string GetAtlasTableName_title(etitle spriteName)
            {
                return AtlasTabletitle[(int)spriteName];
            }public enum etitle
            {
                None = -1,
                title,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _MyPage
        {
            // スプライトテーブル
            public static string[] AtlasTablemenu = new string[]
            {
                "menu_btn_album",
"menu_btn_cc",
"menu_btn_closet",
"menu_btn_data",
"menu_btn_friend",
"menu_btn_gacha",
"menu_btn_game",
"menu_btn_gametop",
"menu_btn_help",
"menu_btn_info",
"menu_btn_item",
"menu_btn_message",
"menu_btn_mypage",
"menu_btn_news",
"menu_btn_option",
"menu_btn_room",
"menu_btn_serial",
"menu_btn_shop",
"menu_btn_story",
"menu_btn_support",
"menu_btn_talk",
"menu_img_change_name",
            };public static string[] AtlasTablemypage = new string[]
            {
                "charaInfo_img_clear",
"charaInfo_img_not_clear",
"mypage_btn_album",
"mypage_btn_Avatar",
"mypage_btn_charachange01",
"mypage_btn_charachange02",
"mypage_btn_charachange03",
"mypage_btn_charachange04",
"mypage_btn_charachange05",
"mypage_btn_conversation01",
"mypage_btn_conversation02",
"mypage_btn_conversation03",
"mypage_btn_conversation04",
"mypage_btn_conversation05",
"mypage_btn_gacha",
"mypage_btn_game",
"mypage_btn_game_off",
"mypage_btn_item",
"mypage_btn_main",
"mypage_btn_main_l",
"mypage_btn_main_part_1",
"mypage_btn_main_part_2",
"mypage_btn_main_part_3",
"mypage_btn_mensstory01",
"mypage_btn_mensstory02",
"mypage_btn_mensstory03",
"mypage_btn_mensstory04",
"mypage_btn_mensstory05",
"mypage_btn_name",
"mypage_btn_name_1",
"mypage_btn_name_2",
"mypage_btn_name_3",
"mypage_btn_name_4",
"mypage_btn_name_5",
"mypage_btn_other",
"mypage_btn_other_l",
"mypage_btn_present",
"mypage_btn_room",
"mypage_btn_shop",
"mypage_btn_story",
"mypage_btn_story_off",
"mypage_btn_talk",
"mypage_btn_talk_off",
"mypage_btn_voice01",
"mypage_btn_voice02",
"mypage_btn_voice03",
"mypage_btn_voice04",
"mypage_btn_voice05",
"mypage_img_chain",
"mypage_img_chain01",
"mypage_img_chain02",
"mypage_img_congratulations",
"mypage_img_happyend",
"mypage_img_normalend",
"mypage_img_story_heart_off",
"mypage_img_story_heart_on",
"mypage_num",
            };public static string GetAtlasTableName_menu(emenu spriteName)
            {
                return AtlasTablemenu[(int)spriteName];
            }public static string GetAtlasTableName_mypage(emypage spriteName)
            {
                return AtlasTablemypage[(int)spriteName];
            }public enum emenu
            {
                None = -1,
                menu_btn_album,
menu_btn_cc,
menu_btn_closet,
menu_btn_data,
menu_btn_friend,
menu_btn_gacha,
menu_btn_game,
menu_btn_gametop,
menu_btn_help,
menu_btn_info,
menu_btn_item,
menu_btn_message,
menu_btn_mypage,
menu_btn_news,
menu_btn_option,
menu_btn_room,
menu_btn_serial,
menu_btn_shop,
menu_btn_story,
menu_btn_support,
menu_btn_talk,
menu_img_change_name,
            }public enum emypage
            {
                None = -1,
                charaInfo_img_clear,
charaInfo_img_not_clear,
mypage_btn_album,
mypage_btn_Avatar,
mypage_btn_charachange01,
mypage_btn_charachange02,
mypage_btn_charachange03,
mypage_btn_charachange04,
mypage_btn_charachange05,
mypage_btn_conversation01,
mypage_btn_conversation02,
mypage_btn_conversation03,
mypage_btn_conversation04,
mypage_btn_conversation05,
mypage_btn_gacha,
mypage_btn_game,
mypage_btn_game_off,
mypage_btn_item,
mypage_btn_main,
mypage_btn_main_l,
mypage_btn_main_part_1,
mypage_btn_main_part_2,
mypage_btn_main_part_3,
mypage_btn_mensstory01,
mypage_btn_mensstory02,
mypage_btn_mensstory03,
mypage_btn_mensstory04,
mypage_btn_mensstory05,
mypage_btn_name,
mypage_btn_name_1,
mypage_btn_name_2,
mypage_btn_name_3,
mypage_btn_name_4,
mypage_btn_name_5,
mypage_btn_other,
mypage_btn_other_l,
mypage_btn_present,
mypage_btn_room,
mypage_btn_shop,
mypage_btn_story,
mypage_btn_story_off,
mypage_btn_talk,
mypage_btn_talk_off,
mypage_btn_voice01,
mypage_btn_voice02,
mypage_btn_voice03,
mypage_btn_voice04,
mypage_btn_voice05,
mypage_img_chain,
mypage_img_chain01,
mypage_img_chain02,
mypage_img_congratulations,
mypage_img_happyend,
mypage_img_normalend,
mypage_img_story_heart_off,
mypage_img_story_heart_on,
mypage_num,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Room
        {
            // スプライトテーブル
            public static string[] AtlasTableRoom = new string[]
            {
                "room_btn_back",
"room_btn_cancel",
"room_btn_ok",
"room_btn_turn",
"room_img_avatar_base",
"room_img_avatar_rim",
"room_img_floor",
"room_img_floor_off",
"room_img_floor_on",
"room_img_item_floor_blue",
"room_img_item_floor_red",
"room_img_item_wall_bule",
"room_img_item_wall_red",
"room_img_wall",
"room_img_wall_off",
"room_img_wall_on",
"room_mask_avatar",
            };public static string GetAtlasTableName_Room(eRoom spriteName)
            {
                return AtlasTableRoom[(int)spriteName];
            }public enum eRoom
            {
                None = -1,
                room_btn_back,
room_btn_cancel,
room_btn_ok,
room_btn_turn,
room_img_avatar_base,
room_img_avatar_rim,
room_img_floor,
room_img_floor_off,
room_img_floor_on,
room_img_item_floor_blue,
room_img_item_floor_red,
room_img_item_wall_bule,
room_img_item_wall_red,
room_img_wall,
room_img_wall_off,
room_img_wall_on,
room_mask_avatar,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Story
        {
            // スプライトテーブル
            public static string[] AtlasTableAction = new string[]
            {
                "action_icon_heart",
            };public static string[] AtlasTableharlem = new string[]
            {
                "harem_stamp_1",
"harem_stamp_2",
"harem_stamp_3",
"harem_stamp_base",
"harlem_balloon01",
"harlem_balloon02",
"harlem_balloon03",
"harlem_balloon04",
"harlem_balloon05",
"harlem_img_badge",
"harlem_img_bg",
"harlem_img_finger",
"harlem_img_title",
            };public static string[] AtlasTablemission = new string[]
            {
                "common_touch_base",
"mission_avatar",
"mission_bg05",
"mission_clear",
"mission_deco",
"mission_game",
"mission_icon_avatar",
"mission_icon_game",
"mission_icon_talk",
"mission_mission",
"mission_talk",
            };public static string[] AtlasTablesidestory = new string[]
            {
                "sidestory_img_flame",
"sidestory_img_line1",
"sidestory_img_line2",
"sidestory_img_mode01",
"sidestory_img_mode02",
"sidestory_img_mode03",
"sidestory_img_mode04",
"sidestory_img_mode05",
"sidestory_mask",
            };public static string[] AtlasTablestory = new string[]
            {
                "story_btn_auto",
"story_btn_blue",
"story_btn_ff",
"story_btn_mission_game",
"story_btn_mission_talk",
"story_btn_opt_auto_blue",
"story_btn_opt_auto_red",
"story_btn_red",
"story_btn_tel_off",
"story_btn_tel_on",
"story_episode_clear",
"story_img_avatar_base_male",
"story_img_chapterclear",
"story_img_decoration_bottom",
"story_img_decoration_hr",
"story_img_decoration_top",
"story_img_goodchoice",
"story_img_line_base",
"story_img_missionclear",
"story_img_mission_header_back",
"story_img_mission_header_base01",
"story_img_mission_header_base02",
"story_img_mission_header_base03",
"story_img_mission_header_base04",
"story_img_mission_header_base05",
"story_img_mission_header_chara01",
"story_img_mission_header_chara02",
"story_img_mission_header_chara03",
"story_img_mission_header_chara04",
"story_img_mission_header_chara05",
"story_img_mission_header_mission01",
"story_img_mission_header_mission02",
"story_img_mission_header_mission03",
"story_img_mission_header_mission04",
"story_img_mission_header_mission05",
"story_img_misson_mensstory",
"story_img_normalchoice",
"story_img_opt_text_base",
"story_img_opt_text_rim",
"story_img_punctuation",
"story_img_select_base",
"story_img_tel_bg",
"story_img_tel_head",
"story_img_text_base",
"story_mask_avatar_male",
            };public static string[] AtlasTableUI = new string[]
            {
                "auto",
"line",
"option",
"skip",
            };public static string GetAtlasTableName_Action(eAction spriteName)
            {
                return AtlasTableAction[(int)spriteName];
            }public static string GetAtlasTableName_harlem(eharlem spriteName)
            {
                return AtlasTableharlem[(int)spriteName];
            }public static string GetAtlasTableName_mission(emission spriteName)
            {
                return AtlasTablemission[(int)spriteName];
            }public static string GetAtlasTableName_sidestory(esidestory spriteName)
            {
                return AtlasTablesidestory[(int)spriteName];
            }public static string GetAtlasTableName_story(estory spriteName)
            {
                return AtlasTablestory[(int)spriteName];
            }public static string GetAtlasTableName_UI(eUI spriteName)
            {
                return AtlasTableUI[(int)spriteName];
            }public enum eAction
            {
                None = -1,
                action_icon_heart,
            }public enum eUI
            {
                None = -1,
                auto,
line,
option,
skip,
            }public enum eharlem
            {
                None = -1,
                harem_stamp_1,
harem_stamp_2,
harem_stamp_3,
harem_stamp_base,
harlem_balloon01,
harlem_balloon02,
harlem_balloon03,
harlem_balloon04,
harlem_balloon05,
harlem_img_badge,
harlem_img_bg,
harlem_img_finger,
harlem_img_title,
            }public enum emission
            {
                None = -1,
                common_touch_base,
mission_avatar,
mission_bg05,
mission_clear,
mission_deco,
mission_game,
mission_icon_avatar,
mission_icon_game,
mission_icon_talk,
mission_mission,
mission_talk,
            }public enum esidestory
            {
                None = -1,
                sidestory_img_flame,
sidestory_img_line1,
sidestory_img_line2,
sidestory_img_mode01,
sidestory_img_mode02,
sidestory_img_mode03,
sidestory_img_mode04,
sidestory_img_mode05,
sidestory_mask,
            }public enum estory
            {
                None = -1,
                story_btn_auto,
story_btn_blue,
story_btn_ff,
story_btn_mission_game,
story_btn_mission_talk,
story_btn_opt_auto_blue,
story_btn_opt_auto_red,
story_btn_red,
story_btn_tel_off,
story_btn_tel_on,
story_episode_clear,
story_img_avatar_base_male,
story_img_chapterclear,
story_img_decoration_bottom,
story_img_decoration_hr,
story_img_decoration_top,
story_img_goodchoice,
story_img_line_base,
story_img_missionclear,
story_img_mission_header_back,
story_img_mission_header_base01,
story_img_mission_header_base02,
story_img_mission_header_base03,
story_img_mission_header_base04,
story_img_mission_header_base05,
story_img_mission_header_chara01,
story_img_mission_header_chara02,
story_img_mission_header_chara03,
story_img_mission_header_chara04,
story_img_mission_header_chara05,
story_img_mission_header_mission01,
story_img_mission_header_mission02,
story_img_mission_header_mission03,
story_img_mission_header_mission04,
story_img_mission_header_mission05,
story_img_misson_mensstory,
story_img_normalchoice,
story_img_opt_text_base,
story_img_opt_text_rim,
story_img_punctuation,
story_img_select_base,
story_img_tel_bg,
story_img_tel_head,
story_img_text_base,
story_mask_avatar_male,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _SideStory
        {
            // スプライトテーブル
            public static string[] AtlasTableblue_icon = new string[]
            {
                "side_story_seat_mode_mode_blue_1",
"side_story_seat_mode_mode_blue_2",
"side_story_seat_mode_mode_blue_3",
"side_story_seat_mode_mode_blue_4",
"side_story_seat_mode_mode_blue_5",
            };public static string[] AtlasTablechara_icon = new string[]
            {
                "side_story_seat_icon_chara1",
"side_story_seat_icon_chara2",
"side_story_seat_icon_chara3",
"side_story_seat_icon_chara4",
"side_story_seat_icon_chara5",
            };public static string[] AtlasTablechara_name = new string[]
            {
                "side_story_seat_head_titletext_01",
"side_story_seat_head_titletext_02",
"side_story_seat_head_titletext_03",
"side_story_seat_head_titletext_04",
"side_story_seat_head_titletext_05",
            };public static string[] AtlasTablegray_icon = new string[]
            {
                "side_story_seat_mode_mode_gray_1",
"side_story_seat_mode_mode_gray_2",
"side_story_seat_mode_mode_gray_3",
"side_story_seat_mode_mode_gray_4",
"side_story_seat_mode_mode_gray_5",
            };public static string[] AtlasTablepink_icon = new string[]
            {
                "side_story_seat_mode_mode_pink_1",
"side_story_seat_mode_mode_pink_2",
"side_story_seat_mode_mode_pink_3",
"side_story_seat_mode_mode_pink_4",
"side_story_seat_mode_mode_pink_5",
            };public static string[] AtlasTableui = new string[]
            {
                "side_story_seat_blueicon",
"side_story_seat_closebtn",
"side_story_seat_diamond_blue",
"side_story_seat_diamond_gray",
"side_story_seat_diamond_hikari",
"side_story_seat_diamond_pink",
"side_story_seat_grayicon",
"side_story_seat_head_book",
"side_story_seat_head_chara_shade",
"side_story_seat_head_compseattitle",
"side_story_seat_head_titletext",
"side_story_seat_head_title_hr",
"side_story_seat_pinkicon",
            };public static string GetAtlasTableName_blue_icon(eblue_icon spriteName)
            {
                return AtlasTableblue_icon[(int)spriteName];
            }public static string GetAtlasTableName_chara_icon(echara_icon spriteName)
            {
                return AtlasTablechara_icon[(int)spriteName];
            }public static string GetAtlasTableName_chara_name(echara_name spriteName)
            {
                return AtlasTablechara_name[(int)spriteName];
            }public static string GetAtlasTableName_gray_icon(egray_icon spriteName)
            {
                return AtlasTablegray_icon[(int)spriteName];
            }public static string GetAtlasTableName_pink_icon(epink_icon spriteName)
            {
                return AtlasTablepink_icon[(int)spriteName];
            }public static string GetAtlasTableName_ui(eui spriteName)
            {
                return AtlasTableui[(int)spriteName];
            }public enum eblue_icon
            {
                None = -1,
                side_story_seat_mode_mode_blue_1,
side_story_seat_mode_mode_blue_2,
side_story_seat_mode_mode_blue_3,
side_story_seat_mode_mode_blue_4,
side_story_seat_mode_mode_blue_5,
            }public enum echara_icon
            {
                None = -1,
                side_story_seat_icon_chara1,
side_story_seat_icon_chara2,
side_story_seat_icon_chara3,
side_story_seat_icon_chara4,
side_story_seat_icon_chara5,
            }public enum echara_name
            {
                None = -1,
                side_story_seat_head_titletext_01,
side_story_seat_head_titletext_02,
side_story_seat_head_titletext_03,
side_story_seat_head_titletext_04,
side_story_seat_head_titletext_05,
            }public enum egray_icon
            {
                None = -1,
                side_story_seat_mode_mode_gray_1,
side_story_seat_mode_mode_gray_2,
side_story_seat_mode_mode_gray_3,
side_story_seat_mode_mode_gray_4,
side_story_seat_mode_mode_gray_5,
            }public enum epink_icon
            {
                None = -1,
                side_story_seat_mode_mode_pink_1,
side_story_seat_mode_mode_pink_2,
side_story_seat_mode_mode_pink_3,
side_story_seat_mode_mode_pink_4,
side_story_seat_mode_mode_pink_5,
            }public enum eui
            {
                None = -1,
                side_story_seat_blueicon,
side_story_seat_closebtn,
side_story_seat_diamond_blue,
side_story_seat_diamond_gray,
side_story_seat_diamond_hikari,
side_story_seat_diamond_pink,
side_story_seat_grayicon,
side_story_seat_head_book,
side_story_seat_head_chara_shade,
side_story_seat_head_compseattitle,
side_story_seat_head_titletext,
side_story_seat_head_title_hr,
side_story_seat_pinkicon,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Talk
        {
            // スプライトテーブル
            public static string[] AtlasTableTalk = new string[]
            {
                "talk_img_attention",
"talk_img_balloon",
"talk_img_chara_base_top",
"talk_img_chara_black",
"talk_img_chara_rim",
"talk_img_chara_rim_top",
"talk_img_chara__base_red",
"talk_img_friendly",
"talk_img_lovegauge_base",
"talk_img_mission",
"talk_img_missionpt",
"talk_img_stamina_off",
"talk_img_stamina_on",
"talk_mask_chara",
"talk_mask_chara_top",
"talk_num",
"talk_top_fukidasi",
"talk_top_kagi",
"talk_tutorial_fukidasi",
"talk_tutorial_yubiicon",
            };public static string GetAtlasTableName_Talk(eTalk spriteName)
            {
                return AtlasTableTalk[(int)spriteName];
            }public enum eTalk
            {
                None = -1,
                talk_img_attention,
talk_img_balloon,
talk_img_chara_base_top,
talk_img_chara_black,
talk_img_chara_rim,
talk_img_chara_rim_top,
talk_img_chara__base_red,
talk_img_friendly,
talk_img_lovegauge_base,
talk_img_mission,
talk_img_missionpt,
talk_img_stamina_off,
talk_img_stamina_on,
talk_mask_chara,
talk_mask_chara_top,
talk_num,
talk_top_fukidasi,
talk_top_kagi,
talk_tutorial_fukidasi,
talk_tutorial_yubiicon,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Album
        {
            // スプライトテーブル
            public static string[] AtlasTablealbam = new string[]
            {
                "album_btn_event",
"album_btn_main",
"album_btn_play_off 1",
"album_btn_play_off",
"album_btn_play_on",
"album_btn_play_time",
"album_img_base",
"album_img_base_rock",
"album_img_hr",
            };public static string GetAtlasTableName_albam(ealbam spriteName)
            {
                return AtlasTablealbam[(int)spriteName];
            }public enum ealbam
            {
                None = -1,
                album_btn_event,
album_btn_main,
album_btn_play_off1,
album_btn_play_off,
album_btn_play_on,
album_btn_play_time,
album_img_base,
album_img_base_rock,
album_img_hr,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Shop
        {
            // スプライトテーブル
            public static string[] AtlasTableshop = new string[]
            {
                "shop_btn_avatar_top",
"shop_btn_interior_top",
"shop_btn_item",
"shop_btn_item_top",
"shop_btn_jewel",
"shop_btn_jewel_top",
"shop_btn_ribbon",
"shop_btn_ticket",
"shop_btn_ticket_top",
"shop_img_item_avatar",
"shop_img_item_friendly",
"shop_img_item_game",
"shop_img_item_interior",
"shop_img_item_lovept",
"shop_img_item_talk",
"shop_img_triangle",
"shop_top_avatar_btn",
"shop_top_interior_btn",
"shop_top_item_btn",
"shop_top_VoiceStory_btn",
            };public static string[] AtlasTableshop_beginner_item = new string[]
            {
                "shop_beginner_beginner",
"shop_beginner_buy_box",
"shop_beginner_buy_buy",
"shop_beginner_buy_buy2",
"shop_beginner_buy_kakunin",
"shop_beginner_buy_kakunin2",
"shop_beginner_buy_kakuninpopuo",
"shop_beginner_buy_popuo",
"shop_beginner_closed",
"shop_beginner_jewel1",
"shop_beginner_jewel2",
"shop_beginner_special",
            };public static string[] AtlasTableshop_full_voice = new string[]
            {
                "album_banner",
"FullVoice_stoy1",
"FullVoice_stoy2",
"FullVoice_stoy_buy_btn",
"FullVoice_stoy_closse_btn",
"FullVoice_stoy_stoy_btn",
"FullVoice_top_bg",
"FullVoice_top_bg1",
"FullVoice_top_carousel_off",
"FullVoice_top_carousel_on",
"FullVoice_top_chara",
"FullVoice_top_eventhome_btn",
"FullVoice_top_logo",
"FullVoice_top_main_arrow1",
"FullVoice_top_main_arrow2",
"FullVoice_top_text",
            };public static string[] AtlasTableshop_full_voice_popup = new string[]
            {
                "FullVoice_buy_kakunin_bana",
"FullVoice_buy_kakunin_bg",
"FullVoice_buy_kakunin_buy_btn",
"FullVoice_buy_kakunin_closse_btn",
"FullVoice_buy_kakunin_icon1",
"FullVoice_buy_kakunin_icon2",
"FullVoice_buy_kakunin_stoy_btn",
"FullVoice_closse_iconbtn",
"FullVoice_popup",
"FullVoice_popup_base",
"FullVoice_popup_waku1",
"FullVoice_popup_waku2",
            };public static string[] AtlasTableshop_monthly_free = new string[]
            {
                "menu_global_free_e",
"menu_global_free_e2",
"menu_global_free_f",
"menu_global_free_icon",
"menu_global_free_r",
"monthly_free_bar1",
"monthly_free_bar2",
"monthly_free_course_btn",
"monthly_free_title",
"mypage_new_icon",
"mypage_story_btn",
"mypage_story_btn_icon_off",
"mypage_story_btn_icon_on",
"shop_top_jewel_btn",
"shop_top_monthly_btn",
"shop_top_new_icon",
"shop_top_ticket_btn",
            };public static string GetAtlasTableName_shop(eshop spriteName)
            {
                return AtlasTableshop[(int)spriteName];
            }public static string GetAtlasTableName_shop_beginner_item(eshop_beginner_item spriteName)
            {
                return AtlasTableshop_beginner_item[(int)spriteName];
            }public static string GetAtlasTableName_shop_full_voice(eshop_full_voice spriteName)
            {
                return AtlasTableshop_full_voice[(int)spriteName];
            }public static string GetAtlasTableName_shop_full_voice_popup(eshop_full_voice_popup spriteName)
            {
                return AtlasTableshop_full_voice_popup[(int)spriteName];
            }public static string GetAtlasTableName_shop_monthly_free(eshop_monthly_free spriteName)
            {
                return AtlasTableshop_monthly_free[(int)spriteName];
            }public enum eshop
            {
                None = -1,
                shop_btn_avatar_top,
shop_btn_interior_top,
shop_btn_item,
shop_btn_item_top,
shop_btn_jewel,
shop_btn_jewel_top,
shop_btn_ribbon,
shop_btn_ticket,
shop_btn_ticket_top,
shop_img_item_avatar,
shop_img_item_friendly,
shop_img_item_game,
shop_img_item_interior,
shop_img_item_lovept,
shop_img_item_talk,
shop_img_triangle,
shop_top_avatar_btn,
shop_top_interior_btn,
shop_top_item_btn,
shop_top_VoiceStory_btn,
            }public enum eshop_beginner_item
            {
                None = -1,
                shop_beginner_beginner,
shop_beginner_buy_box,
shop_beginner_buy_buy,
shop_beginner_buy_buy2,
shop_beginner_buy_kakunin,
shop_beginner_buy_kakunin2,
shop_beginner_buy_kakuninpopuo,
shop_beginner_buy_popuo,
shop_beginner_closed,
shop_beginner_jewel1,
shop_beginner_jewel2,
shop_beginner_special,
            }public enum eshop_full_voice
            {
                None = -1,
                album_banner,
FullVoice_stoy1,
FullVoice_stoy2,
FullVoice_stoy_buy_btn,
FullVoice_stoy_closse_btn,
FullVoice_stoy_stoy_btn,
FullVoice_top_bg,
FullVoice_top_bg1,
FullVoice_top_carousel_off,
FullVoice_top_carousel_on,
FullVoice_top_chara,
FullVoice_top_eventhome_btn,
FullVoice_top_logo,
FullVoice_top_main_arrow1,
FullVoice_top_main_arrow2,
FullVoice_top_text,
            }public enum eshop_full_voice_popup
            {
                None = -1,
                FullVoice_buy_kakunin_bana,
FullVoice_buy_kakunin_bg,
FullVoice_buy_kakunin_buy_btn,
FullVoice_buy_kakunin_closse_btn,
FullVoice_buy_kakunin_icon1,
FullVoice_buy_kakunin_icon2,
FullVoice_buy_kakunin_stoy_btn,
FullVoice_closse_iconbtn,
FullVoice_popup,
FullVoice_popup_base,
FullVoice_popup_waku1,
FullVoice_popup_waku2,
            }public enum eshop_monthly_free
            {
                None = -1,
                menu_global_free_e,
menu_global_free_e2,
menu_global_free_f,
menu_global_free_icon,
menu_global_free_r,
monthly_free_bar1,
monthly_free_bar2,
monthly_free_course_btn,
monthly_free_title,
mypage_new_icon,
mypage_story_btn,
mypage_story_btn_icon_off,
mypage_story_btn_icon_on,
shop_top_jewel_btn,
shop_top_monthly_btn,
shop_top_new_icon,
shop_top_ticket_btn,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Gacha
        {
            // スプライトテーブル
            public static string[] AtlasTablegacha = new string[]
            {
                "common_icon_plus",
"common_img_get_ribbon",
"gacha_bana1",
"gacha_bana2",
"new_text",
"Normal",
"Rare",
"star",
"star_empty",
"SuperRare",
            };public static string GetAtlasTableName_gacha(egacha spriteName)
            {
                return AtlasTablegacha[(int)spriteName];
            }public enum egacha
            {
                None = -1,
                common_icon_plus,
common_img_get_ribbon,
gacha_bana1,
gacha_bana2,
new_text,
Normal,
Rare,
star,
star_empty,
SuperRare,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _MiniGame
        {
            // スプライトテーブル
            public static string[] AtlasTableMiniGame = new string[]
            {
                "game_btn_ranking",
"game_btn_reset",
"game_btn_start",
"game_btn_stop",
"game_gauge",
"game_gauge_base",
"game_img_balloon",
"game_img_bracket_",
"game_img_glass",
"game_img_heart",
"game_img_hr",
"game_img_popup_bottom",
"game_img_rank_base_other",
"game_img_rank_base_own",
"game_img_stamina_off",
"game_img_stamina_on",
"game_img_timer_off",
"game_img_timer_on",
"game_mask_rank_base",
"game_num",
            };public static string GetAtlasTableName_MiniGame(eMiniGame spriteName)
            {
                return AtlasTableMiniGame[(int)spriteName];
            }public enum eMiniGame
            {
                None = -1,
                game_btn_ranking,
game_btn_reset,
game_btn_start,
game_btn_stop,
game_gauge,
game_gauge_base,
game_img_balloon,
game_img_bracket_,
game_img_glass,
game_img_heart,
game_img_hr,
game_img_popup_bottom,
game_img_rank_base_other,
game_img_rank_base_own,
game_img_stamina_off,
game_img_stamina_on,
game_img_timer_off,
game_img_timer_on,
game_mask_rank_base,
game_num,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _closet
        {
            // スプライトテーブル
            public static string[] AtlasTablecloset = new string[]
            {
                "closet_btn_gacha",
"closet_btn_shop",
            };public static string GetAtlasTableName_closet(ecloset spriteName)
            {
                return AtlasTablecloset[(int)spriteName];
            }public enum ecloset
            {
                None = -1,
                closet_btn_gacha,
closet_btn_shop,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _switchChara
        {
            // スプライトテーブル
            public static string[] AtlasTableswitchChara = new string[]
            {
                "mask",
"option_img_bottomcolor01",
"option_img_bottomcolor02",
"option_img_bottomcolor03",
"option_img_bottomcolor04",
"option_img_bottomcolor05",
"option_img_chara_base01",
"option_img_chara_base02",
"option_img_chara_base03",
"option_img_chara_base04",
"option_img_chara_base05",
"option_img_chara_bottom01",
"option_img_chara_bottom02",
"option_img_chara_bottom03",
"option_img_chara_bottom04",
"option_img_chara_bottom05",
"option_img_chara_chart",
"option_img_chara_h101",
"option_img_chara_h102",
"option_img_chara_h103",
"option_img_chara_h104",
"option_img_chara_h105",
"option_img_chara_name01",
"option_img_chara_name02",
"option_img_chara_name03",
"option_img_chara_name04",
"option_img_chara_name05",
"option_img_chara_navi",
"option_img_chara_word01",
"option_img_chara_word02",
"option_img_chara_word03",
"option_img_chara_word04",
"option_img_chara_word05",
"option_img_name01",
"option_img_name02",
"option_img_name03",
"option_img_name04",
"option_img_name05",
            };public static string GetAtlasTableName_switchChara(eswitchChara spriteName)
            {
                return AtlasTableswitchChara[(int)spriteName];
            }public enum eswitchChara
            {
                None = -1,
                mask,
option_img_bottomcolor01,
option_img_bottomcolor02,
option_img_bottomcolor03,
option_img_bottomcolor04,
option_img_bottomcolor05,
option_img_chara_base01,
option_img_chara_base02,
option_img_chara_base03,
option_img_chara_base04,
option_img_chara_base05,
option_img_chara_bottom01,
option_img_chara_bottom02,
option_img_chara_bottom03,
option_img_chara_bottom04,
option_img_chara_bottom05,
option_img_chara_chart,
option_img_chara_h101,
option_img_chara_h102,
option_img_chara_h103,
option_img_chara_h104,
option_img_chara_h105,
option_img_chara_name01,
option_img_chara_name02,
option_img_chara_name03,
option_img_chara_name04,
option_img_chara_name05,
option_img_chara_navi,
option_img_chara_word01,
option_img_chara_word02,
option_img_chara_word03,
option_img_chara_word04,
option_img_chara_word05,
option_img_name01,
option_img_name02,
option_img_name03,
option_img_name04,
option_img_name05,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _GameFever
        {
            // スプライトテーブル
            public static string[] AtlasTablefever = new string[]
            {
                "menu_global_fever_!",
"menu_global_fever_e",
"menu_global_fever_e2",
"menu_global_fever_f",
"menu_global_fever_r",
"menu_global_fever_v",
            };public static string[] AtlasTablegame_result = new string[]
            {
                "tumu_result_+",
"tumu_result_0",
"tumu_result_1",
"tumu_result_2",
"tumu_result_3",
"tumu_result_4",
"tumu_result_5",
"tumu_result_6",
"tumu_result_7",
"tumu_result_8",
"tumu_result_9",
"tumu_result_bonus_b",
"tumu_result_bonus_e",
"tumu_result_bonus_e2",
"tumu_result_bonus_f",
"tumu_result_bonus_hoshi",
"tumu_result_bonus_n",
"tumu_result_bonus_o",
"tumu_result_bonus_r",
"tumu_result_bonus_s",
"tumu_result_bonus_u",
"tumu_result_bonus_v",
"tumu_result_persent",
            };public static string[] AtlasTablemypage = new string[]
            {
                "mypage_chibi_chara01",
"mypage_chibi_chara02",
"mypage_chibi_chara03",
"mypage_chibi_chara04",
"mypage_chibi_chara05",
"mypage_hukidashi",
            };public static string GetAtlasTableName_fever(efever spriteName)
            {
                return AtlasTablefever[(int)spriteName];
            }public static string GetAtlasTableName_game_result(egame_result spriteName)
            {
                return AtlasTablegame_result[(int)spriteName];
            }public static string GetAtlasTableName_mypage(emypage spriteName)
            {
                return AtlasTablemypage[(int)spriteName];
            }public enum efever
            {
                None = -1,
                menu_global_fever_,
menu_global_fever_e,
menu_global_fever_e2,
menu_global_fever_f,
menu_global_fever_r,
menu_global_fever_v,
            }public enum egame_result
            {
                None = -1,
                tumu_result_,
tumu_result_0,
tumu_result_1,
tumu_result_2,
tumu_result_3,
tumu_result_4,
tumu_result_5,
tumu_result_6,
tumu_result_7,
tumu_result_8,
tumu_result_9,
tumu_result_bonus_b,
tumu_result_bonus_e,
tumu_result_bonus_e2,
tumu_result_bonus_f,
tumu_result_bonus_hoshi,
tumu_result_bonus_n,
tumu_result_bonus_o,
tumu_result_bonus_r,
tumu_result_bonus_s,
tumu_result_bonus_u,
tumu_result_bonus_v,
tumu_result_persent,
            }public enum emypage
            {
                None = -1,
                mypage_chibi_chara01,
mypage_chibi_chara02,
mypage_chibi_chara03,
mypage_chibi_chara04,
mypage_chibi_chara05,
mypage_hukidashi,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _daily_mission
        {
            // スプライトテーブル
            public static string[] AtlasTabledaily_mission_popup = new string[]
            {
                "dailymission_base",
"dailymission_bg",
"dailymission_btn1",
"dailymission_btn2",
"dailymission_btn3",
"dailymission_btn_base",
"dailymission_btn_clear_black",
"dailymission_btn_clear_stamp",
"dailymission_btn_clear_text",
"dailymission_chain",
"dailymission_close_btn",
"dailymission_icon1_sun",
"dailymission_icon2_present",
"dailymission_icon3_crown",
"dailymission_icon4_clover",
"dailymission_item_avatar",
"dailymission_item_friendly",
"dailymission_item_game",
"dailymission_item_interior",
"dailymission_item_lovept",
"dailymission_item_talk",
"dailymission_jewel",
"dailymission_star",
"dailymission_star_icon",
"dailymission_storyticket",
            };public static string GetAtlasTableName_daily_mission_popup(edaily_mission_popup spriteName)
            {
                return AtlasTabledaily_mission_popup[(int)spriteName];
            }public enum edaily_mission_popup
            {
                None = -1,
                dailymission_base,
dailymission_bg,
dailymission_btn1,
dailymission_btn2,
dailymission_btn3,
dailymission_btn_base,
dailymission_btn_clear_black,
dailymission_btn_clear_stamp,
dailymission_btn_clear_text,
dailymission_chain,
dailymission_close_btn,
dailymission_icon1_sun,
dailymission_icon2_present,
dailymission_icon3_crown,
dailymission_icon4_clover,
dailymission_item_avatar,
dailymission_item_friendly,
dailymission_item_game,
dailymission_item_interior,
dailymission_item_lovept,
dailymission_item_talk,
dailymission_jewel,
dailymission_star,
dailymission_star_icon,
dailymission_storyticket,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _fortune
        {
            // スプライトテーブル
            public static string[] AtlasTableuranai_kekka = new string[]
            {
                "uranai_kekka_base",
"uranai_kekka_base2",
"uranai_kekka_onstellation_01",
"uranai_kekka_onstellation_01s",
"uranai_kekka_onstellation_02",
"uranai_kekka_onstellation_02s",
"uranai_kekka_onstellation_03",
"uranai_kekka_onstellation_03s",
"uranai_kekka_onstellation_04",
"uranai_kekka_onstellation_04s",
"uranai_kekka_onstellation_05",
"uranai_kekka_onstellation_05s",
"uranai_kekka_onstellation_06",
"uranai_kekka_onstellation_06s",
"uranai_kekka_onstellation_07",
"uranai_kekka_onstellation_07s",
"uranai_kekka_onstellation_08",
"uranai_kekka_onstellation_08s",
"uranai_kekka_onstellation_09",
"uranai_kekka_onstellation_09s",
"uranai_kekka_onstellation_10",
"uranai_kekka_onstellation_10s",
"uranai_kekka_onstellation_11",
"uranai_kekka_onstellation_11s",
"uranai_kekka_onstellation_12",
"uranai_kekka_onstellation_12s",
"uranai_kekka_onstellation_frame",
"uranai_kekka_ranking_base",
"uranai_kekka_ranking_no1",
"uranai_kekka_ranking_no10",
"uranai_kekka_ranking_no10_s",
"uranai_kekka_ranking_no11",
"uranai_kekka_ranking_no11_s",
"uranai_kekka_ranking_no12",
"uranai_kekka_ranking_no12_s",
"uranai_kekka_ranking_no1_s",
"uranai_kekka_ranking_no2",
"uranai_kekka_ranking_no2_s",
"uranai_kekka_ranking_no3",
"uranai_kekka_ranking_no3_s",
"uranai_kekka_ranking_no4",
"uranai_kekka_ranking_no4_s",
"uranai_kekka_ranking_no5",
"uranai_kekka_ranking_no5_s",
"uranai_kekka_ranking_no6",
"uranai_kekka_ranking_no6_s",
"uranai_kekka_ranking_no7",
"uranai_kekka_ranking_no7_s",
"uranai_kekka_ranking_no8",
"uranai_kekka_ranking_no8_s",
"uranai_kekka_ranking_no9",
"uranai_kekka_ranking_no9_s",
"uranai_kekka_text",
"uranai_top_all_icon_off",
"uranai_top_all_icon_on",
"uranai_top_all_text",
"uranai_top_love_icon_off",
"uranai_top_love_icon_on",
"uranai_top_love_text",
"uranai_top_money_icon_off",
"uranai_top_money_icon_on",
"uranai_top_money_text",
"uranai_top_work_icon_off",
"uranai_top_work_icon_on",
"uranai_top_work_text",
            };public static string[] AtlasTableuranai_kekka_popup = new string[]
            {
                "uranai_kekka_popup_base",
"uranai_kekka_popup_bg",
"uranai_kekka_popup_chara01",
"uranai_kekka_popup_chara02",
"uranai_kekka_popup_chara03",
"uranai_kekka_popup_chara04",
"uranai_kekka_popup_chara05",
"uranai_kekka_popup_close_btn",
"uranai_kekka_popup_close_icon",
"uranai_kekka_popup_hukidashi",
            };public static string[] AtlasTableuranai_top = new string[]
            {
                "uranai_top_bg",
"uranai_top_btn",
"uranai_top_frame",
"uranai_top_text",
"uranai_top_title",
"uranai_top_title2",
            };public static string GetAtlasTableName_uranai_kekka(euranai_kekka spriteName)
            {
                return AtlasTableuranai_kekka[(int)spriteName];
            }public static string GetAtlasTableName_uranai_kekka_popup(euranai_kekka_popup spriteName)
            {
                return AtlasTableuranai_kekka_popup[(int)spriteName];
            }public static string GetAtlasTableName_uranai_top(euranai_top spriteName)
            {
                return AtlasTableuranai_top[(int)spriteName];
            }public enum euranai_kekka
            {
                None = -1,
                uranai_kekka_base,
uranai_kekka_base2,
uranai_kekka_onstellation_01,
uranai_kekka_onstellation_01s,
uranai_kekka_onstellation_02,
uranai_kekka_onstellation_02s,
uranai_kekka_onstellation_03,
uranai_kekka_onstellation_03s,
uranai_kekka_onstellation_04,
uranai_kekka_onstellation_04s,
uranai_kekka_onstellation_05,
uranai_kekka_onstellation_05s,
uranai_kekka_onstellation_06,
uranai_kekka_onstellation_06s,
uranai_kekka_onstellation_07,
uranai_kekka_onstellation_07s,
uranai_kekka_onstellation_08,
uranai_kekka_onstellation_08s,
uranai_kekka_onstellation_09,
uranai_kekka_onstellation_09s,
uranai_kekka_onstellation_10,
uranai_kekka_onstellation_10s,
uranai_kekka_onstellation_11,
uranai_kekka_onstellation_11s,
uranai_kekka_onstellation_12,
uranai_kekka_onstellation_12s,
uranai_kekka_onstellation_frame,
uranai_kekka_ranking_base,
uranai_kekka_ranking_no1,
uranai_kekka_ranking_no10,
uranai_kekka_ranking_no10_s,
uranai_kekka_ranking_no11,
uranai_kekka_ranking_no11_s,
uranai_kekka_ranking_no12,
uranai_kekka_ranking_no12_s,
uranai_kekka_ranking_no1_s,
uranai_kekka_ranking_no2,
uranai_kekka_ranking_no2_s,
uranai_kekka_ranking_no3,
uranai_kekka_ranking_no3_s,
uranai_kekka_ranking_no4,
uranai_kekka_ranking_no4_s,
uranai_kekka_ranking_no5,
uranai_kekka_ranking_no5_s,
uranai_kekka_ranking_no6,
uranai_kekka_ranking_no6_s,
uranai_kekka_ranking_no7,
uranai_kekka_ranking_no7_s,
uranai_kekka_ranking_no8,
uranai_kekka_ranking_no8_s,
uranai_kekka_ranking_no9,
uranai_kekka_ranking_no9_s,
uranai_kekka_text,
uranai_top_all_icon_off,
uranai_top_all_icon_on,
uranai_top_all_text,
uranai_top_love_icon_off,
uranai_top_love_icon_on,
uranai_top_love_text,
uranai_top_money_icon_off,
uranai_top_money_icon_on,
uranai_top_money_text,
uranai_top_work_icon_off,
uranai_top_work_icon_on,
uranai_top_work_text,
            }public enum euranai_kekka_popup
            {
                None = -1,
                uranai_kekka_popup_base,
uranai_kekka_popup_bg,
uranai_kekka_popup_chara01,
uranai_kekka_popup_chara02,
uranai_kekka_popup_chara03,
uranai_kekka_popup_chara04,
uranai_kekka_popup_chara05,
uranai_kekka_popup_close_btn,
uranai_kekka_popup_close_icon,
uranai_kekka_popup_hukidashi,
            }public enum euranai_top
            {
                None = -1,
                uranai_top_bg,
uranai_top_btn,
uranai_top_frame,
uranai_top_text,
uranai_top_title,
uranai_top_title2,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _LoginGrade
        {
            // スプライトテーブル
            public static string[] AtlasTableLoginGrade = new string[]
            {
                "grade_black",
"grade_bronze",
"grade_full_voice_icon",
"grade_gold",
"grade_loginbonus_black",
"grade_loginbonus_bronze",
"grade_loginbonus_gold",
"grade_loginbonus_normal",
"grade_loginbonus_platinum",
"grade_loginbonus_silver",
"grade_platinum",
"grade_popup_black",
"grade_popup_bronze",
"grade_popup_gold",
"grade_popup_platinum",
"grade_popup_silver",
"grade_silver",
"grade_story_voice_1",
"grade_story_voice_2",
"grade_story_voice_3",
"grade_story_voice_4",
"grade_story_voice_5",
"grade_thumb_special",
            };public static string GetAtlasTableName_LoginGrade(eLoginGrade spriteName)
            {
                return AtlasTableLoginGrade[(int)spriteName];
            }public enum eLoginGrade
            {
                None = -1,
                grade_black,
grade_bronze,
grade_full_voice_icon,
grade_gold,
grade_loginbonus_black,
grade_loginbonus_bronze,
grade_loginbonus_gold,
grade_loginbonus_normal,
grade_loginbonus_platinum,
grade_loginbonus_silver,
grade_platinum,
grade_popup_black,
grade_popup_bronze,
grade_popup_gold,
grade_popup_platinum,
grade_popup_silver,
grade_silver,
grade_story_voice_1,
grade_story_voice_2,
grade_story_voice_3,
grade_story_voice_4,
grade_story_voice_5,
grade_thumb_special,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Logo
        {
            // スプライトテーブル
            public static string[] AtlasTablelogo = new string[]
            {
                "logo",
"splash",
            };public static string GetAtlasTableName_logo(elogo spriteName)
            {
                return AtlasTablelogo[(int)spriteName];
            }public enum elogo
            {
                None = -1,
                logo,
splash,
            }
        }
        /// <summary>
        /// AtlasTableクラス
        /// </summary>
        public static class _Other
        {
            // スプライトテーブル
            public static string[] AtlasTableFriend = new string[]
            {
                "bana",
"friend_btn_fb",
"friend_btn_line",
"friend_btn_mail",
"friend_btn_review",
"friend_btn_review2",
"friend_btn_review3",
"friend_btn_Twitter",
"friend_invite",
            };public static string[] AtlasTableLoginBonus = new string[]
            {
                "login_img_chain",
"login_img_get",
"login_img_jewel",
"login_img_loginbonus",
            };public static string[] AtlasTableReview = new string[]
            {
                "review_img_chara1",
"review_img_chara2",
"review_img_chara3",
"review_img_chara4",
"review_img_chara5",
"review_popup_bg",
"review_popup_colse_icon",
            };public static string GetAtlasTableName_Friend(eFriend spriteName)
            {
                return AtlasTableFriend[(int)spriteName];
            }public static string GetAtlasTableName_LoginBonus(eLoginBonus spriteName)
            {
                return AtlasTableLoginBonus[(int)spriteName];
            }public static string GetAtlasTableName_Review(eReview spriteName)
            {
                return AtlasTableReview[(int)spriteName];
            }public enum eFriend
            {
                None = -1,
                bana,
friend_btn_fb,
friend_btn_line,
friend_btn_mail,
friend_btn_review,
friend_btn_review2,
friend_btn_review3,
friend_btn_Twitter,
friend_invite,
            }public enum eLoginBonus
            {
                None = -1,
                login_img_chain,
login_img_get,
login_img_jewel,
login_img_loginbonus,
            }public enum eReview
            {
                None = -1,
                review_img_chara1,
review_img_chara2,
review_img_chara3,
review_img_chara4,
review_img_chara5,
review_popup_bg,
review_popup_colse_icon,
            }
        }
    

        public enum eAtlasTable
        {
            None = -1,
            _Common_Bg,//0
            _Common_chara,//1
            _Common_common,//2
            _Common_wifi,//3
            _Title_title,//4
            _MyPage_menu,//5
            _MyPage_mypage,//6
            _Room_Room,//7
            _Story_Action,//8
            _Story_harlem,//9
            _Story_mission,//10
            _Story_sidestory,//11
            _Story_story,//12
            _Story_UI,//13
            _SideStory_blue_icon,//14
            _SideStory_chara_icon,//15
            _SideStory_chara_name,//16
            _SideStory_gray_icon,//17
            _SideStory_pink_icon,//18
            _SideStory_ui,//19
            _Talk_Talk,//20
            _Album_albam,//21
            _Shop_shop,//22
            _Shop_shop_beginner_item,//23
            _Shop_shop_full_voice,//24
            _Shop_shop_full_voice_popup,//25
            _Shop_shop_monthly_free,//26
            _Gacha_gacha,//27
            _MiniGame_MiniGame,//28
            _closet_closet,//29
            _switchChara_switchChara,//30
            _GameFever_fever,//31
            _GameFever_game_result,//32
            _GameFever_mypage,//33
            _daily_mission_daily_mission_popup,//34
            _fortune_uranai_kekka,//35
            _fortune_uranai_kekka_popup,//36
            _fortune_uranai_top,//37
            _LoginGrade_LoginGrade,//38
            _Logo_logo,//39
            _Other_Friend,//40
            _Other_LoginBonus,//41
            _Other_Review,//42
        }
    }
}
