using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ClosetRoomTests
{
    // the scene opened by the global menu's button (from wherever the last test left the player), with no popup left open
    static void Open(System.Action menuButton, string name)
    {
        ClosePopups();
        menuButton();
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == name && !SceneManager.instance.IsChange));
        Engine.RunFrames(300);
    }

    static void ClosePopups()
    {
        foreach (var popup in Object.FindObjectsOfType<UIPopupWindow>()) popup.Close();
        Engine.RunFrames(60);
    }

    // a tap on the named object (or the one showing that text) once it shows
    static void Tap(string name, int frames = 60)
    {
        Assert.True(TestGame.RunUntil(() => Engine.Tap(name), 600), name);
        Engine.RunFrames(frames);
    }

    static void Tap(Component button)
    {
        Assert.True(PointerInput.Tap(button.gameObject));
        Engine.RunFrames(60);
    }

    static TblUserClothing Clothing(int id) { return new ModUserClothing().FindByPK(id); }
    static System.Collections.Generic.List<TblUserFurniture> Furniture(string where) { return new ModUserFurniture().FindAll(where, null, "ASC"); }
    static int Money() { int m = 0; new CUser().getUserProfile(AppManager.instance, p => m = p.money); return m; }
    static UserItemManager Items() { return GameObject.Find("ItemManager").GetComponent<UserItemManager>(); }

    [Fact]
    public void ClosetDressesTheAvatarAndSavesIt()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_closet, "15_closet");
        Tap("TabBase(Clone)/Scroll/ScrollItem/Tab(Clone)3");
        var worn = Items().SetIdList.ToList();
        var top = Object.FindObjectsOfType<closet_btn_item_avatar>().First(b => b.gameObject.activeInHierarchy && !worn.Contains(b.ListIndex));
        int id = top.ListIndex;
        Tap(top);
        Assert.Contains(id, Items().SetIdList);
        int was = worn.Single(w => !Items().SetIdList.Contains(w));
        Tap("BtnSetOk");
        Assert.True(TestGame.RunUntil(() => Clothing(id).status == 1));
        Assert.Equal(0, Clothing(was).status);
        // the top worn before put back on and saved
        Tap(Object.FindObjectsOfType<closet_btn_item_avatar>().First(b => b.ListIndex == was));
        Tap("BtnSetOk");
        Assert.True(TestGame.RunUntil(() => Clothing(was).status == 1 && Clothing(id).status == 0));
    }

    [Fact]
    public void ClosetSaleListLeavesOutWornItemsAndPaysTheMasterPrice()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_closet, "15_closet");
        Tap("BtnSaleAll", 120);
        var items = Items();
        Assert.NotEmpty(items.SetIdList);
        Assert.All(items.AvatarStatusSaleList, a => Assert.True(!items.SetIdList.Contains(a.id) || a.value > 1));
        Assert.Equal(items.AvatarAllList.Sum(a => a.value) - items.AvatarAllList.Count(a => items.SetIdList.Contains(a.id)), items.AvatarStatusSaleList.Count);
        int money = Money(), had = Clothing(6002).value;
        Tap(Object.FindObjectsOfType<closet_btn_item_sale>().First(b => b.GetStatus() != null && b.GetStatus().id == 6002));
        Tap("Btn_Sale");
        Tap("CommonWindow(Clone)/売却する");
        Tap("CommonWindow(Clone)/OK", 120);
        Assert.True(TestGame.RunUntil(() => Money() == money + new ModMasterClothing().FindByPK(6002).price));
        Assert.Equal(had - 1, Clothing(6002) == null ? 0 : Clothing(6002).value);
        Tap("CommonWindow(Clone)/閉じる");
    }

    [Fact]
    public void ClosetRefusesToSellTheLastOfAWornItem()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_closet, "15_closet");
        var items = Items();
        var worn = Object.FindObjectsOfType<closet_btn_item_avatar>().First(b => b.gameObject.activeSelf && items.SetIdList.Contains(b.ListIndex));
        // a finger held on the item opens its sale popup
        ExecuteEvents.Execute(worn.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerDownHandler);
        Engine.RunFrames(60);
        Assert.Contains("着用中のアバターを全て売却することはできません", Engine.ScreenText());
        ClosePopups();
    }

    // a finger put on the piece being placed, through the room's touch panel, and moved by a part of the screen
    static void DragTarget(float dx, float dy)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(RoomManager.instance.InteriorEditor.target.position);
        float x = p.x + dx * Screen.width, y = p.y + dy * Screen.height;
        Engine.Drag(string.Format(System.Globalization.CultureInfo.InvariantCulture, "TouchPanel {0},{1} {2},{3} {4},{5}", p.x, p.y, (p.x + x) / 2, (p.y + y) / 2, x, y));
        Engine.RunFrames(10);
    }

    [Fact]
    public void RoomPlacesFurnitureMovedByDragWithinTheFloorAndSavesIt()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_room, "03_Room");
        Tap("edit_button");
        Tap("TabBase(Clone)/Scroll/ScrollItem/Tab(Clone)1");
        Tap("Interior0", 120);
        var room = RoomManager.instance;
        Assert.Equal(RoomManager.eRoomMode.Setup, room.RoomMode);
        int uid = room.InteriorEditor.target.GetComponent<InteriorObject>().InteriorStatus.uid;
        // dragged up into the wall, off the floor: the placement is refused
        DragTarget(0.1f, 0.4f);
        Tap("Btn_Complete");
        Assert.Equal(RoomManager.eRoomMode.Setup, room.RoomMode);
        Assert.DoesNotContain("インテリア設置確認", Engine.ScreenText());
        // back onto the floor and to the right: placed
        DragTarget(0f, -0.4f);
        Tap("Btn_Complete");
        Tap("CommonWindow(Clone)/OK");
        Tap("Btn_Buyall");
        Assert.True(TestGame.RunUntil(() => Furniture("uid = " + uid)[0].status == 1));
        var sofa = Furniture("uid = " + uid)[0];
        Assert.InRange(sofa.pos_x, 60, 70);
        // shown again where it was saved
        Open(AppManager.instance.menu_btn_room, "03_Room");
        var placed = RoomManager.instance.m_Interiors.Single(o => o.GetComponent<InteriorObject>().InteriorStatus.uid == uid);
        Assert.Equal(sofa.pos_x / 100f, placed.transform.localPosition.x, 2);
    }

    [Fact]
    public void RoomChangesTheWallAndSavesIt()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_room, "03_Room");
        Tap("edit_button");
        Tap("TabBase(Clone)/Scroll/ScrollItem/Tab(Clone)5");
        Tap("Interior0", 120);
        Tap("Btn_Complete");
        Tap("Btn_Buyall");
        Assert.True(TestGame.RunUntil(() => Furniture("furniture_id = 14003")[0].status == 1));
        var wall = Furniture("furniture_id = 14003")[0];
        Assert.Equal(0, wall.direction);
        Assert.Equal(14003, RoomManager.instance.WallManager.CurrentWallLeft.furniture_id);
    }

    [Fact]
    public void RoomSellsAnInteriorAtTheMasterPrice()
    {
        TestGame.AtMyPage();
        Open(AppManager.instance.menu_btn_room, "03_Room");
        int money = Money(), had = Furniture("furniture_id = 14004").Count;
        Tap("sale_button", 120);
        Tap(Object.FindObjectsOfType<room_btn_item_saleinterior>().First(b => b.GetStatus() != null && b.GetStatus().furniture_id == 14004));
        Tap("Btn_Sale");
        Tap("CommonWindow(Clone)/売却する");
        Tap("CommonWindow(Clone)/OK", 120);
        Assert.True(TestGame.RunUntil(() => Money() == money + new ModMasterFurniture().FindByPK(14004).price));
        Assert.Equal(had - 1, Furniture("furniture_id = 14004").Count);
        Tap("CommonWindow(Clone)/閉じる");
    }

    // the character switch from My Page's menu: the current one is reset first if its story has begun
    static int SwitchTo(string button)
    {
        Open(AppManager.instance.menu_btn_mypage, "02_MyPage");
        Assert.True(Engine.Call("AppManager.menu_btn_cc"));
        Engine.RunFrames(120);
        if (Engine.ScreenText().Contains("キャラクター変更")) Tap("CommonWindow(Clone)/OK");
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "17_switchChara"));
        Engine.RunFrames(300);
        Tap(button, 120);
        Tap("CharaButton", 120);
        Assert.True(TestGame.RunUntil(() => TestGame.Scene() == "02_MyPage"));
        CIUserCharacter main = null;
        new CUser().getMainCharacter(AppManager.instance, c => main = c);
        return main.id;
    }

    [Fact]
    public void SwitchingCharactersChangesTheMainCharacter()
    {
        TestGame.AtMyPage();
        Assert.Equal(2, SwitchTo("Chara4"));
        Assert.Equal(1, SwitchTo("Chara3"));
    }

    // the lines of a screen that show what the jobs keep: worn and owned counts, placed pieces and where, the main character's name plate
    static string[] Kept(string screen)
    {
        return screen.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("ItemStatusNum") || l.StartsWith("HaveAvatarNum") || l.Contains(" @") || l.StartsWith("CharaName")).ToArray();
    }

    [Fact]
    public void ASecondStartShowsTheSavedOutfitRoomAndCharacter()
    {
        TestGame.AtMyPage();
        var shown = Kept(Engine.ScreenText(true)).ToList();
        Open(AppManager.instance.menu_btn_closet, "15_closet");
        shown.AddRange(Kept(Engine.ScreenText()));
        Open(AppManager.instance.menu_btn_room, "03_Room");
        shown.AddRange(Kept(Engine.ScreenText()));
        // a second start of the player with a copy of the same data folder
        string output = TestGame.SecondStart("call TitleScene.Next\nframes 900\ntap BtnOk\nframes 300\nscreen all\ncall AppManager.menu_btn_closet\nframes 600\nscreen\ncall AppManager.menu_btn_room\nframes 600\nscreen\nquit\n");
        Assert.Equal(shown, Kept(output.Substring(output.IndexOf("> screen all"))));
    }
}
