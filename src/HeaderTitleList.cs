using UnityEngine;

public static class HeaderTitleList
{
    public static string[] HeaderMesList = new string[] { 
        "Room",                     //アキカンナ

        "Harem",                    //ハーレム権購入
        "Avatar Mission",           //コーディネートミッション
        "Talk Mission",             //おはなしミッション
        "Game Mission",             //ゲームミッション

        "Talk",                     //おはなし
        "Talk",                     //おはなしTOP
        "Album",                    //アルバム
        "Item",                     //アイテム

        "Shop",                     //SHOP
        "Avatar Shop",              //衣装ショップ
        "Interior Shop",            //家具ショップ
        "Item Shop",                //アイテムショップ
        "Jewel Shop",               //ダイヤショップ
        "Story Ticket Shop",        //はなしチケットショップ
        "Gacha",                    //ガチャ
		"This Week Ranking",        //ゲームランキング
		"Last Week Ranking",        //ゲーム先週ランキング
		"Ranking Reward", 

        "Game",                     //ゲーム
        "Present",                  //プレゼント
        "Closet"                    //クローゼット
    };

	public enum eHeaderMesId
	{
		Room,                     //アキカンナ
		
		BuyHarlem,                    //ハーレム権購入
        AvatarMission,           //コーディネートミッション
        TalkMission,             //おはなしミッション
        MiniGameMission,             //ゲームミッション
        
        Talk,                     //おはなし
		TalkTop,                     //おはなしTOP
		Album,                    //アルバム
		Item,                     //アイテム
		
		Shop,                     //SHOP
		AvatarShop,              //衣装ショップ
		InteriorShop,            //家具ショップ
		ItemShop,                //アイテムショップ
		JewelShop,               //ダイヤショップ
		StoryTicketShop,        //はなしチケットショップ
		GachaTop,                    //ガチャ
        GAME_RANKING,
        GAME_LAST_WEEK_RANKING,
        GAME_TEXT_RANKING_BTN_RANK,

        
		Game,                     //ゲーム
		Present,                  //プレゼント
		Closet                    //クローゼット
	}
}
