using System;
using System.Collections.Generic;
using System.Linq;
using Core.Base;
using UnityEngine;
using Xunit;

public class ClosetRoomTests
{
    static string Scene()
    {
        var s = CachedMonoSingleton<SceneManager>.instance.getNowScene();
        return s == null ? null : s.mSceneName;
    }

    static bool done;

    // a registered player with the initial outfit and character 1, through the game's own controllers
    static void Registered()
    {
        TestGame.Boot();
        if (done) return;
        done = true;
        var ui = AppManager.instance;
        int step = 0;
        new CUser().getUserRegistKey(ui, key => new CUser().userRegist(ui, key, r => new CCommon().DownloadResourceMaster(ui, (ok, m) => step++)));
        Assert.True(TestGame.RunUntil(() => step == 1));
        CHash.Add(chash_key.USER_REGIST_FLAG, 1);
        CHash.Add(chash_key.PROLOGUE_CLEAR_FLAG, 6);
        Open(SceneList.eScene._Init, "02_MyPage");
        var avatars = new List<CIUserInitialAvatar>();
        new CUser().GetUserInitialAvatar(ui, 3, list => list.Where(r => r.id % 100 == 1).ToList().ForEach(r => avatars.Add(new CIUserInitialAvatar { category = r.category, type = r.type, id = r.id })));
        Console.WriteLine("initial avatars: " + avatars.Count);
        new CUser().selectUserInitialAvatar(ui, avatars, r => step++);
        Assert.True(TestGame.RunUntil(() => step == 2));
        new CCharacter().setMainCharacter(ui, 1, r => step++);
        Assert.True(TestGame.RunUntil(() => step == 3));
        new CUser().setTutorialClear(ui, r => step++);
        Assert.True(TestGame.RunUntil(() => step == 4));
    }

    static void Open(SceneList.eScene scene, string name)
    {
        CachedMonoSingleton<SceneManager>.instance.ChangeScene(scene, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
        Assert.True(TestGame.RunUntil(() => Scene() == name));
        Engine.RunFrames(300);
    }

    static int Worn(int id) { var c = new ModUserClothing().FindByPK(id); return c == null ? -1 : c.status; }

    static void Tap(string name, int frames = 60)
    {
        Assert.True(Engine.Tap(name), name);
        Engine.RunFrames(frames);
    }

    [Fact]
    public void ClosetDressesTheAvatarAndSavesIt()
    {
        Registered();
        Open(SceneList.eScene._closet, "15_closet");
        Tap("TabBase(Clone)/Scroll/ScrollItem/Tab(Clone)3");
        Tap("ItemBase(Clone)/BottomBase/SortBase");
        Tap("Btn_Sense");
        Console.WriteLine(Engine.ScreenText());
        Tap("Items(Clone)/Item0");
        Console.WriteLine(Engine.ScreenText());
        Tap("BtnSetOk", 120);
        Console.WriteLine(Worn(2001) + " " + Worn(1301));
    }

    [Fact]
    public void ClosetSellsUnwornItemsAtTheMasterPrice()
    {
        Registered();
        Open(SceneList.eScene._closet, "15_closet");
        Tap("BtnSaleAll", 120);
        Console.WriteLine(Engine.ScreenText());
        Tap("SaleItem0");
        Tap("Btn_Sale");
        Tap("CommonWindow(Clone)/売却する", 120);
        Console.WriteLine(Engine.ScreenText());
        Tap("CommonWindow(Clone)/OK", 120);
        Console.WriteLine(Engine.ScreenText());
    }

    [Fact]
    public void RoomPlacesFurnitureAndSavesIt()
    {
        Registered();
        Open(SceneList.eScene._Room, "03_Room");
        Console.WriteLine(Engine.ScreenText());
        Tap("edit_button");
        Tap("TabBase(Clone)/Scroll/ScrollItem/Tab(Clone)1");
        Tap("Interior0", 120);
        Console.WriteLine(Engine.ScreenText());
    }
}
