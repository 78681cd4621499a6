using System;
using System.Linq;
using Core.Base;
using UnityEngine;
using Xunit;

public class GachaShopTests : IDisposable
{
    // after each test: the popups it left open (results, refusals, daily-mission notes) are closed, as later tests need
    public void Dispose()
    {
        // (a button of a popup under another does nothing: each round tries them all)
        for (int i = 0; i < 3 && Shows("CommonWindow(Clone)"); i++)
            foreach (var b in new[] { "閉じる", "続けて\n購入する", "キャンセル", "OK" })
                if (Engine.Tap("CommonWindow(Clone)/" + b)) Engine.RunFrames(100);
    }

    static void Open(SceneList.eScene scene, string name)
    {
        Assert.True(TestGame.RunUntil(() => !CachedMonoSingleton<SceneManager>.instance.IsChange));
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(scene, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == name));
        Engine.RunFrames(300);
    }

    static CIUserProfile Profile()
    {
        CIUserProfile p = null;
        new CUser().getUserProfile(null, r => p = r);
        return p;
    }

    static int Jewels() { var p = Profile(); return p.free_stone + p.paid_stone; }

    // 100 jewels from the jewel shop, the store stand-in switched to paid (tests only)
    static void BuyJewels()
    {
        Open(SceneList.eScene._ShopJewel, "08_ShopJewel");
        Prime31.GoogleIAB.Paid = true;
        try
        {
            Tap("button_obj(Clone)");
            if (Shows("生年月登録")) Tap("登録");
            Assert.True(TestGame.RunUntil(() => Shows("購入完了")));
        }
        finally { Prime31.GoogleIAB.Paid = false; }
        Tap("閉じる");
    }

    // other tests spend jewels too: a test that pays with them first makes sure of enough
    static void AtLeastJewels(int n) { while (Jewels() < n) BuyJewels(); }

    static void Tap(string name, int frames = 200)
    {
        Assert.True(Engine.Tap(name), name);
        Engine.RunFrames(frames);
    }

    static bool Shows(string text) { return Engine.ScreenText().Contains(text); }

    // the reward of a draw kept as the client's tables hold it (the star gacha gives avatars and interiors)
    static bool Owned(CIUserGacha won)
    {
        if (won.type == 1) return new ModUserClothing().FindByPK(won.id) != null;
        return won.type == 2 && new ModUserFurniture().FindAll("furniture_id = " + won.id).Count > 0;
    }

    static int Draws() { return new ModUserGacha().FindAll("gacha_id = 1").Count; }

    // a draw of the star gacha (id 1): paid, sent as that gacha, kept, and shown after the show's tap back
    static void Draw(string button, int count, int cost)
    {
        int money = Profile().money, draws = Draws();
        Tap(button, 0);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "09_Gacha_Effect"));
        Assert.Equal(count, Gacha.GachaGlobalValue.GACHA_ITEMS.Count);
        Assert.All(Gacha.GachaGlobalValue.GACHA_ITEMS, w => { Assert.Equal(1, w.gacha_id); Assert.True(Owned(w)); });
        Assert.Equal(money - cost, Profile().money);
        Assert.Equal(draws + count, Draws());
        Engine.RunFrames(300);
        Assert.True(Engine.Call("PriseEffectManager.StartAnimation", "0"));
        Engine.RunFrames(120);
        Engine.Drag("320,568");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "09_Gacha" && Shows("ガチャ結果")));
        Engine.RunFrames(100);
        Assert.Equal(count, UnityEngine.Object.FindObjectsOfType<GachaElement>().Length);
        Tap("閉じる");
    }

    [Fact]
    public void GachaDrawsArePaidShownAndKeptAndFiveDrawsBeyondTheStarsRefused()
    {
        TestGame.AtMyPage();
        Open(SceneList.eScene._Gacha_Top, "09_Gacha_Top");
        Tap("Gacha1");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "09_Gacha"));
        Engine.RunFrames(300);
        Draw("_one_button", 1, 100);
        // five at a time (the show's most) for five times the cost; with fewer stars left, refused: nothing paid or drawn
        if (Profile().money >= 500) Draw("_prual_button", 5, 500);
        if (Profile().money >= 500) return;
        int money = Profile().money, draws = Draws();
        Tap("_prual_button");
        Assert.True(Shows("所持スターが足りません。"));
        Assert.Equal(money, Profile().money);
        Assert.Equal(draws, Draws());
        Tap("キャンセル");
    }

    [Fact]
    public void FirstDrawOfAOnceOnlyGachaCostsItsFirstPrice()
    {
        TestGame.AtMyPage();
        AtLeastJewels(10);
        Gacha.GachaGlobalValue.GACHA_ID = 2;
        Open(SceneList.eScene._Gacha, "09_Gacha");
        Assert.True(Shows("30個 → <color=#ffff00>10個</color>"));
        int jewels = Jewels();
        Tap("_one_button", 0);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "09_Gacha_Effect"));
        Assert.Equal(jewels - 10, Jewels());
        Assert.True(TestGame.RunUntil(() => !CachedMonoSingleton<SceneManager>.instance.IsChange));
    }

    [Fact]
    public void ItemShopBuysWithJewelsAndRefusesTooFew()
    {
        TestGame.AtMyPage();
        AtLeastJewels(1);
        Open(SceneList.eScene._ShopItem, "08_ShopItem");
        int jewels = Jewels(), drinks = new ModUserItem().FindByPK(1).value;
        Tap("BtnItem(Clone)");
        Assert.True(Shows("6個セット"));
        UnityEngine.Object.FindObjectsOfType<shop_btn_Select>().First(b => b.Money == 1).OnClick();
        Engine.RunFrames(200);
        Tap("購入する");
        Assert.True(Shows("購入完了"));
        Assert.Equal(jewels - 1, Jewels());
        Assert.Equal(drinks + 1, new ModUserItem().FindByPK(1).value);
        Tap("続けて\n購入する");
        Tap("BtnItem(Clone)");
        UnityEngine.Object.FindObjectsOfType<shop_btn_Select>().First(b => b.Money > Jewels()).OnClick();
        Engine.RunFrames(200);
        Assert.True(Shows("ジュエル不足"));
        Assert.Equal(jewels - 1, Jewels());
    }

    [Fact]
    public void JewelPurchaseEndsUnpaidAndAddsNoJewels()
    {
        TestGame.AtMyPage();
        Open(SceneList.eScene._ShopJewel, "08_ShopJewel");
        // the store's prices are the products' own
        Assert.True(Shows(@"ジュエル100個\n100個120円"));
        int jewels = Jewels();
        Tap("button_obj(Clone)");
        if (Shows("生年月登録")) Tap("登録");
        Assert.True(Shows("購入エラーが発生しました。"));
        Assert.Equal(jewels, Jewels());
        Tap("閉じる");
    }

    [Fact]
    public void PaidJewelPurchaseIsCreditedByTheServer()
    {
        TestGame.AtMyPage();
        int jewels = Jewels();
        BuyJewels();
        Assert.Equal(jewels + 100, Jewels());
    }

    [Fact]
    public void FullVoiceStoryIsBoughtWithJewelsIntoTheAlbum()
    {
        TestGame.AtMyPage();
        AtLeastJewels(30);
        Open(SceneList.eScene._ShopFullVoiceStory, "08_ShopFullVoiceStory");
        int jewels = Jewels();
        Tap("Btn_Buy0");
        Tap("Btn_Ok", 300);
        Assert.True(Shows("購入が完了しました。"));
        for (int i = 0; i < 2 && Shows("_open_button"); i++) Tap("_open_button");
        Assert.Equal(jewels - 30, Jewels());
        Assert.NotNull(new ModUserAlbum().FindByPK(100151, 4));
    }

    [Fact]
    public void AvatarShopTriesAnOutfitOnAndBuysItWithStars()
    {
        TestGame.AtMyPage();
        Open(SceneList.eScene._ShopAvatar, "08_ShopAvatar");
        var icon = UnityEngine.Object.FindObjectsOfType<shop_btn_itemicon_avatar>().Where(i => i.Status.money_type == 1).OrderBy(i => i.Status.money).First();
        var item = icon.Status;
        int stars = Profile().money, owned = Clothing(item.id);
        Tap(icon.name, 100);
        Tap("Btn_TryOn");
        Assert.True(Shows("StarNum \"" + item.money + "個\""));
        Tap("Btn_Buyall");
        Tap("購入する", 300);
        Assert.True(Shows("アバター購入完了"));
        // the result shows what is held now: what was held and the one bought
        Assert.True(Shows("HaveNum \"" + (owned + 1) + "個\""));
        Assert.Equal(stars - item.money, Profile().money);
        Assert.Equal(owned + 1, Clothing(item.id));
    }

    static int Clothing(int id) { var c = new ModUserClothing().FindByPK(id); return c == null ? 0 : c.value; }

    [Fact]
    public void InteriorShopBuysAnInteriorWithStars()
    {
        TestGame.AtMyPage();
        Open(SceneList.eScene._ShopInterior, "08_ShopInterior");
        var item = UnityEngine.Object.FindObjectsOfType<shop_btn_itemicon_interior>().Where(i => i.Status.money_type == 1).OrderBy(i => i.Status.money).First();
        int stars = Profile().money, owned = new ModUserFurniture().FindAll("furniture_id = " + item.Status.id).Count;
        Tap(item.name + "/購入する");
        Tap("CommonWindow(Clone)/購入する", 300);
        Assert.True(Shows("インテリアの購入が完了いたしました。"));
        Assert.Equal(stars - item.Status.money, Profile().money);
        Assert.Equal(owned + 1, new ModUserFurniture().FindAll("furniture_id = " + item.Status.id).Count);
    }

    [Fact]
    public void StoryTicketShopOffersTheStoresTickets()
    {
        TestGame.AtMyPage();
        Open(SceneList.eScene._ShopStoryTicket, "08_ShopStoryTicket");
        Assert.True(Shows(@"ストーリーチケット5枚\n5枚360円"));
    }
}
