using UnityEngine;

public static class BottomTextList
{
    /// <summary>
    /// ボトムでのメッセージID
    /// </summary>
    public enum eBottomMesId
    {
        /// <summary>
        /// ルーム編集画面
        /// </summary>
        RoomEditMode = 0,
        /// <summary>
        /// ルーム売却画面
        /// </summary>
        RoomSaleMode,
        /// <summary>
        /// ハーレムの購入画面
        /// </summary>
        BuyHarlemText,
        /// <summary>
        /// ハーレム中のText
        /// </summary>
        HarlemText = 3,
        /// <summary>
        /// MissionTextのアバターモードは
        /// </summary>
        MISSION_AVATER_TEXT,
        /// <summary>
        /// MissionTextのTALKは
        /// </summary>
        MISSION_TALK_TEXT,
        /// <summary>
        /// MissionTextのGAMEは
        /// </summary>
        MISSION_GAME_TEXT,
        /// <summary>
        /// TALKは
        /// </summary>
        TalkText,
        /// <summary>
        /// TALK画面TOPでのテキスト
        /// </summary>
        TalkTopText,
        /// <summary>
        /// ALBUMのTOP
        /// </summary>
        AlbumText,
        /// <summary>
        /// ITEM
        /// </summary>
        ItemText,
        /// <summary>
        /// ショップトップ
        /// </summary>
        ShopText,
        /// <summary>
        /// アバターショップ
        /// </summary>
        AvaterShop,
        /// <summary>
        /// インテリアショップ
        /// </summary>
        InteriorShop,
        /// <summary>
        /// アイテムショップ
        /// </summary>
        ItemShop,
        /// <summary>
        /// ジュエルショップ
        /// </summary>
        JewelShop,
        /// <summary>
        /// 月額ショップ
        /// </summary>
        MonthlyFeeShop,
        /// <summary>
        /// ストーリーチケットショップ
        /// </summary>
        StoryTicketShop,
        /// <summary>
        /// GACHA
        /// </summary>
        GACHA_TEXT_INFOMATION,
        /// <summary>
        /// ガチャTOP
        /// </summary>
        GACHA_TEXT_TOP_INFOMATION,
        /// <summary>
        /// ゲームTOP
        /// </summary>
        GAME_TOP_TEXT_INFOMATION,
        /// <summary>
        /// プレゼント
        /// </summary>
        PRESENT_TEXT_INFOMATION,
        /// <summary>
        /// アバター着せ替えモード
        /// </summary>
        ClosetPutonMode,
        /// <summary>
        /// アバター売却画面
        /// </summary>
        ClosetSaleMode,
    };

    public enum eEventBottonMesID
    {
        /// <summary>
        /// イベントショップTOP
        /// </summary>
        EVENT_SHOP_TOP_INFOMATION,
        /// <summary>
        /// イベントショップ商品画面
        /// </summary>
        EVENT_SHOP_ITEM_INFOMATION,
        /// <summary>
        /// イベントゲームTOP
        /// </summary>
        EVENT_GAME_TOP_INFOMATION,
        /// <summary>
        /// イベント用のアバターミッションのテキスト
        /// </summary>
        EVENT_AVATER_MISSION,
        /// <summary>
        /// イベントのミニゲーム用のミッションのテキスト
        /// </summary>
        EVENT_GAME_MISSION,
        /// <summary>
        /// イベントスペシャルサンキューページ
        /// </summary>
        EVENT_SPECIAL_FAVOR,
        /// <summary>
        /// エンド選択
        /// </summary>
        EVENT_SELECT_CLEAR,
    };


    /// <summary>
    /// ボトムにでかく出し表示を出すテキスト
    /// </summary>
    public static string[] BottomMesList =
    {
        "配置替えしたい時は、インテリアアイテムを長押しすることで簡単に変更できるよ！"
        , "インテリアを売却すると、「スター」を獲得することができるよ。売却したインテリアは元に戻すことができないから気をつけてね！"
        , "ハーレムモード突入！カレに触れるだけでココでしか聞けないボイスをGET。ハーレムモードはAlbumから何度でも聞くことができるからお得だね♪"
        , "カレの身体、カレの髪、カレの胸、カレの顔……触れるだけでカレの声が聞けちゃうよ。レアボイスが2種類あるから探してみてね！"
        , "Mission発生だね。Special Dressingでクリアすると、今しか見れないMen’s Storyが見れるんだよ。女子トークならぬ、男子トークってことだよ。"
        , "Mission発生だね。カレとたくさんおしゃべりして、親密度を上げるとクリアできるよ。カレとの距離が早く近づくといいね。"
        , "Mission発生だね。同じキャラの顔を3つ以上なぞってね。攻略キャラをたくさんなぞって消すと、いいことがあるよ～。"
        , "「相槌」打つタイミングによって獲得Ptが変わるよ。同じ会話だからといって、油断は禁物だね！いろんな場所で「相槌」してみてね。"
        , "「！」マークの付いてるキャラとの親密度を上げると、攻略キャラのカレ目線ストーリーが開放されるよ。「mission」マークのキャラの親密度を上げると「Mission Clear」できるよ。"
        , "ストーリーとアニメーションスチルが保存されてるよ。カレとの思い出を振り返りたい時に、開いてみてね。素敵な思い出でAlbumをいっぱいにしてね！"
        , "所持しているアイテムが表示されているよ。アイテム購入の前に一度確認するといいね。"
        , "ゲーム進行に必要なモノがすべて揃っているよ！オマケ付きのアイテムを購入するなど、ゲームをうまく進めてみてね。"
        , "アナタとカレのアバターを購入できるよ。お揃いの服や、お互いの個性を活かしたファッションにこだわってみたり、他の友達に自慢してみよう！"
        , "Room（お部屋）に配置するインテリアを購入することができるよ。お部屋に遊びに来たカレの反応が楽しみだね。"
        , "ゲーム進行に必要なアイテムが購入できるよ。ゲーム進行で困ったときは、アイテムを使用するとうまく進めることもあるよ。"
        , "Jewel（ジュエル）は、アバター、インテリア、アイテム購入や、ガチャを引いたりする時に持ってると便利だよ。オマケ付きを購入してゲームをうまく進めてみてね。"
        , "月額課金ショップです"
        , "1枚で1Episodeを進めることができます。カレとの恋をどんどん進めたいアナタにはオススメのアイテムだよ！"
        , string.Empty                            // Gacha TEXT
        , string.Empty                            // Gacha Text Top
        , "称号は全部で10ランクあるよ。最上級の称号を目指してがんばって！きっと、カレらもあなたに早く近づきたいと思っているよ。"                                   // ゲームTOP
        , "受け取ってないアイテムがあったら、受け取ってね。ゲーム進行に有利になるはずだよ。既に受け取ってるものも確認できるから、気になったら見てみてね。"       // Present
        , "アナタとカレのアバターをコーディネートできるよ。お揃いに着替えてみたり、お互いの個性を活かしたファッションにこだわってみたり、他の友達に自慢してみよう！"        // アバター着せ替えモード
        , "アバターを売却すると、「スター」を獲得することができるよ。売却したアバターは元に戻すことができないから気をつけてね！"        // アバター売却画面
    };

    /// <summary>
    /// ボトムにでかく出し表示を出すテキスト
    /// </summary>
    public static string[] EventBottomMesList =
    {
        "イベント専用のアイテムが購入できるよ！イベントのみでしか使えないから気を付けてね！"
        ,"お得なセットアイテムの中身はゴージャス！早期クリアを目指してね。"
        ,"イベント限定のGameだよ。カレアバターとインテリアをたくさん持っていると高得点が出やすいよ♪"
        ,"Mission発生だね。ジュエルかスターで購入してストーリーを先に進めよう！"
        ,"Mission発生だね。同じキャラの顔を３つ以上なぞってね。たくさんキャラを消そう♪"
        ,"イベントの各特典を確認しよう♪ここでしか手に入らないアイテムばかりだからコンプ目指してね！"
        ,"「Happy End」と「Normal End」のどちらかに進もう！「Normal End」はアバターやスチルがもらえないから"
    };
}
