/*
 * Looks up a scene path by casting an eScene value to its declaration position and reading that
 * slot of ScenePathTable. The two lists are parallel and hold 69 entries each, so the enum and the
 * table must gain, lose or reorder entries together. A change to only one of them shifts every
 * later lookup onto the wrong scene without raising any error.
 */
using UnityEngine;

//シーン一覧
public static class SceneList
{
	//Sceneのパステーブル
	public static string[] ScenePathTable = { 
        "Scene/00_Logo",
        "Scene/01_Title",
        "Scene/02_MyPage",
        "Scene/03_Room",
        "Scene/04_Story",
        "Scene/04_StoryBuyHarlem",
        "Scene/04_StoryMission",
        "Scene/04_StoryHarlem",
        "Scene/04_StoryMissionClear",
        "Scene/04_StoryMissionEvent",
        "Scene/04_StoryResult",
        "Scene/04_StorySidestory",
        "Scene/05_Talk",
        "Scene/05_TalkTop",
        "Scene/06_Album",
        "Scene/07_Item",
        "Scene/08_Shop",
        "Scene/08_ShopAvatar",
        "Scene/08_ShopInterior",
        "Scene/08_ShopItem",
        "Scene/08_ShopJewel",
        "Scene/08_ShopStoryTicket",
        "Scene/08_ShopFullVoiceStory",
        "Scene/09_Gacha",
        "Scene/09_Gacha_Effect",
        "Scene/09_Gacha_Top",
        "Scene/10_MiniGame",
        "Scene/10_MiniGame_Ranking",
        "Scene/10_MiniGame_RankingItem",
        "Scene/10_MiniGame_Top",
        "Scene/11_friend",
        "Scene/12_Option",
        "Scene/13_Init",
        "Scene/14_Present",
        "Scene/15_closet",
        "Scene/16_userregister",
        "Scene/17_switchChara",
        "Scene/18_PrologFitting",
        "Scene/19_OpeningMovie",
        "Scene/20_SelectChara",
        "Scene/21_EventMyPage",
        "Scene/21_EventOP",
        "Scene/21_EventShop",
        "Scene/21_EventShopSetItem",
        "Scene/21_EventGame",
        "Scene/21_EventGameRanking",
        "Scene/21_EventGameRankingItem",
        "Scene/21_EventGameTop",
        "Scene/21_EventCharacterSelect",
        "Scene/21_EventCharacterInfo",
        "Scene/21_EventSpecialFavor",
        "Scene/21_EventTop",
        "Scene/21_EventStoryMissionEvent",
        "Scene/21_EventStoryMission",
        "Scene/21_EventStoryMissionClear",
        "Scene/21_EventSelectClear",
        "Scene/21_EventEpisodeClear",
        "Scene/21_EventBuySpecialItem",
        "Scene/21_EventStoryMain",
        "Scene/21_EventOPTypeB",
        "Scene/21_EventStoryTop",
        "Scene/22_TodayFortune",
        "Scene/93_APITest",
        "Scene/94_DebugRoom",
        "Scene/95_DebugAvatar",
        "Scene/96_SoundTest",
        "Scene/97_StillTest",
		"Scene/98_ScriptCheck",
        "Scene/99_Test",
    };
	
	//Scene列挙型
	public enum eScene
	{
        /// <summary>
        /// Members carry no explicit values, so they number from 0 in declaration order, and that
        /// order alone ties each one to its path.
        /// </summary>
        _Logo,
        _Title,
        _MyPage,
        _Room,
        _Story,
        /// <summary>
        /// The number inside the path is not the enum value: _StoryBuyHarlem is 5 yet maps to
        /// "Scene/04_StoryBuyHarlem", and _Talk is 12 yet maps to "Scene/05_Talk".
        /// </summary>
        _StoryBuyHarlem,
        _StoryMission,
        _StoryHarlem,
        _StoryMissionClear,
        _StoryMissionEvent,
        _StoryResult,
        _StorySidestory,
        _Talk,
        _TalkTop,
        _Album,
        _Item,
        _Shop,
        _ShopAvatar,
        _ShopInterior,
        _ShopItem,
        _ShopJewel,
        _ShopStoryTicket,
        _ShopFullVoiceStory,
        _Gacha,
        _Gacha_Effect,
        _Gacha_Top,
        _MiniGame,
        _MiniGame_Ranking,
        _MiniGame_RankingItem,
        _MiniGame_Top,
        _friend,
        _Option,
        _Init,
        _Present,
        _closet,
        _userregister,
        _switchChara,
        _PrologFitting,
        _OpeningMovie,
        _SelectChara,
        /// <summary>
        /// The event scenes occupy indices 40 to 60, so inserting one here moves the index of every
        /// later scene, including the debug and test ones.
        /// </summary>
        _EventMyPage,
        _EventOP,
        _EventShop,
        _EventShopSetItem,
        _EventGame,
        _EventGameRanking,
        _EventGameRankingItem,
        _EventGameTop,
        _EventCharacterSelect,
        _EventCharacterInfo,
        _EventSpecialFavor,
        _EventTop,
        _EventStoryMissionEvent,
        _EventStoryMission,
        _EventStoryMissionClear,
        _EventSelectClear,
        _EventEpisodeClear,
        _EventBuySpecialItem,
        _EventStoryMain,
        _EventOPTypeB,
        _EventStoryTop,
        _TodayFortune,
        _APITest,
        _DebugRoom,
        _DebugAvatar,
        _SoundTest,
        _StillTest,
		_ScriptCheck,
        /// <summary>
        /// As the last member, _Test is 68, the highest index the table accepts, and maps to
        /// "Scene/99_Test".
        /// </summary>
        _Test,
	}

	//Sceneのパスを返す
	public static string GetScenePath(eScene scene)
	{
		// Any integer cast to eScene compiles, so a value below 0 or above 68 reaches the array
		// and throws IndexOutOfRangeException rather than returning a path.
		return ScenePathTable[ (int) scene ];
	}
}
