// What the story's prefab files (and the characters in its asset bundles) hold: the children their code finds by name.
using System;
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Story;

namespace Player.Prefabs
{
    public static class Story
    {
        /// <summary>Registers the story prefabs; the prefab a serialized field points at goes under "<type's FullName>.<field>".</summary>
        public static void Register()
        {
            // a choice button and the mask behind the choices (SelectItem)
            Prefab("Prefab/04_Scenario/Button", "Button", go => { go.AddComponent<Image>(); go.AddComponent<Button>(); S.Ui(go, "Text", typeof(Text)); });
            Prefab("Prefab/CommonUI/Mask", "Mask", go => go.AddComponent<Image>());
            // the header the story hides and the choice's heart effect fills (UIPartsManager)
            Prefab("UIParts/UIHeader", "UIHeader", go =>
            {
                foreach (var t in new[] { "SubTitle/Text", "Money/Bar/Text", "Stone/Bar/Text", "BackButton/Text" }) S.Ui(go, t, typeof(Text));
                S.Ui(go, "BackButton", typeof(Image), typeof(Button));
                S.Ui(go, "TopMenu", typeof(Image), typeof(Button));
                S.Ui(go, "LoveGauge/base/LoveGauge", typeof(Slider));
                S.Ui(go, "IconBase/Mask/Icon", typeof(Image));
                S.Ui(go, "IconBase/IconFrame", typeof(Image), typeof(Button));
                S.Ui(go, "Grade", typeof(Image));
                go.AddComponent<UIHeader>().m_GradeSpriteArray = S.Sprites(10);
            });
            // the story's long loading screen (its random background comes with a story's start, EpisodeManager) and the backgrounds
            foreach (var bar in new[] { "LongLoadingBar", "LongLoadingBarRandom" })
                Prefab("Core.Scene.SceneAccessoryManager+PrefabList." + bar, bar, go =>
                {
                    var l = go.AddComponent<Core.Scene.Loading_long>();
                    l.BGType = bar == "LongLoadingBar" ? LoadingBG.Type.TOWER : LoadingBG.Type.RANDOM;
                    l.LoadingPos = S.Ui(go, "LoadingPos", typeof(Image)).transform;
                });
            Prefab("Core.Scene.SceneAccessoryManager+PrefabList.LoadingBGRandom", "LoadingBGRandom", go => go.AddComponent<LoadingBGRandom>());
            Prefab("Core.Scene.SceneAccessoryManager+PrefabList.LoadingBGTower", "LoadingBGTower", go => go.AddComponent<LoadingBGTower>());
            // the prefabs ScenarioManager's PrefabList names
            Prefab("ScenarioManager+PrefabList.SelectChack", "SelectChack", go =>
            {
                S.Ui(go, "select_base/Text", typeof(Text));
                S.Ui(go, "select_cancel", typeof(Image), typeof(Button));
                S.Ui(go, "select_ok", typeof(Image), typeof(Button));
                S.Ui(go, "EndPos");
                for (int i = 0; i < 5; i++) S.Ui(go, "AtPos" + i);
            });
            Prefab("ScenarioManager+PrefabList.StoryMenu", "StoryMenu", go =>
            {
                foreach (var b in new[] { "Option", "Log", "MyPage" }) S.Ui(go, b + "/Text", typeof(Text));
                foreach (var b in new[] { "Option", "Log", "MyPage" }) S.Ui(go, b, typeof(Image), typeof(Button));
                go.AddComponent<StoryMenu>();
            });
            Prefab("ScenarioManager+PrefabList.TextMesh3D", "TextMesh3D", go => go.AddComponent<TextMesh>());
            // the story menu's log window and its lines
            Prefab("StoryMenu.UIScrool", "UIScrool", go => { S.Ui(go, "Scroll/Content"); S.Ui(go, "Scroll", typeof(ScrollRect)); go.AddComponent<ScrollObject>(); });
            // a message of the LINE-like chat (StoryMessageManager)
            Prefab("StoryMessageManager.PrefabStoryMessage", "StoryMessage", go =>
            {
                S.Ui(go, "Face/Mask/Image", typeof(Image));
                S.Ui(go, "Name", typeof(Text));
                S.Ui(go, "Message", typeof(Text));
                go.AddComponent<StoryMessage>();
            });
            Stills();
            // the panels 04_StoryMission shows for the next episode's mission, with their story purchase buttons
            Prefab("StoryMissionScene+Prefabs.AvatarMission", "AvatarMission", go =>
            {
                S.Ui(S.BuyButton(go, "Special"), "mensButton/GameObject", typeof(Text));
                S.Ui(go, "Special/mensButton", typeof(Image), typeof(Button));
                S.BuyButton(go, "Normal");
                go.AddComponent<AvatarMission>();
            });
            Prefab("StoryMissionScene+Prefabs.clearAvatarMission", "ClearAvatarMission", go =>
            {
                S.Ui(S.BuyButton(go, "Special"), "mensButton/GameObject", typeof(Text));
                S.Ui(go, "Special/mensButton", typeof(Image), typeof(Button));
                S.BuyButton(go, "Normal");
                S.Ui(go, "Message", typeof(Text));
                foreach (var b in new[] { "NextButton", "SpesialButton" }) S.Ui(go, b + "/Text", typeof(Text));
                var clear = go.AddComponent<ClearAvatarMission>();
                clear.NextButton = S.Ui(go, "NextButton", typeof(Image), typeof(Button)).GetComponent<Button>();
                clear.SpesialButton = S.Ui(go, "SpesialButton", typeof(Image), typeof(Button)).GetComponent<Button>();
            });
            foreach (var mission in new[] { "TalkMission", "GameMission" })
                Prefab("StoryMissionScene+Prefabs." + mission, mission, go =>
                {
                    foreach (var t in new[] { "Text", "AllScoreText", "AtScoreText", "AllScoreValue", "AtScoreValue" }) S.Ui(go, "Normal/" + t, typeof(Text));
                    S.Ui(go, "Normal/Button", typeof(Image), typeof(Button));
                    S.Ui(S.BuyButton(go, "Special"), "ItemNote", typeof(Text));
                    if (mission == "TalkMission") go.AddComponent<TalkMission>(); else go.AddComponent<GameMission>();
                });
            Prefab("StoryMissionScene+Prefabs.clearMission", "ClearMission", go =>
            {
                S.Ui(go, "Text", typeof(Text));
                S.Ui(go, "Button", typeof(Image), typeof(Button));
                S.BuyButton(go, "Special");
                go.AddComponent<ClearMission>();
            });
            // the mission outfit's purchase popup: the outfit, what it costs and what the player has
            Prefab("StoryMissionScene+Prefabs.buyAvaterPop", "BuyAvaterPop", go =>
            {
                S.Ui(go, "ItemList/BuyAvatarInteriorBase/ItemIcon", typeof(Image));
                S.Ui(go, "ItemList/BuyAvatarInteriorBase/PriceIcon", typeof(Image));
                foreach (var t in new[] { "HavePriceNum", "NeedPriceNum", "Txt_NeedPrice", "Txt_HavePrice", "Txt_Message1", "Txt_Message2" }) S.Ui(go, "BottomMessage/" + t, typeof(Text));
                S.Ui(go, "BottomMessage/Txt_NeedPrice/NeedPriceIcon", typeof(Image));
                S.Ui(go, "BottomMessage/Txt_HavePrice/HavePriceIcon", typeof(Image));
                go.AddComponent<BuyShopItemUI>();
            });
            // the harem episode's purchase popup (04_StoryBuyHarlem)
            Prefab("StoryBuyHarlemScene+hierarchys.BuyUI", "BuyUI", go =>
            {
                foreach (var t in new[] { "Name", "Need/name", "Need/money", "Have/name", "Have/money", "BuyMessage" }) S.Ui(go, t, typeof(Text));
                S.Ui(go, "icon", typeof(Image));
                go.AddComponent<BuyAvatarUI>();
            });
            // the item-use popup (UseItemManager: a story ticket when the story vitality is out): texts, the detail list, the count dial
            Prefab("UIParts/UseItemSimple", "UseItemSimple", go =>
            {
                foreach (var t in new[] { "IconBase/Txt_ItemName", "IconBase/Txt_Message1", "Txt_Message", "Txt_Message2" }) S.Ui(go, t, typeof(Text));
                var ui = go.AddComponent<UseItemUI>();
                ui._list = S.Ui(go, "List", typeof(LayoutElement));
                ui._dial = Menu.Dial(go, "Dial/Dial", "1");
                ui._list_object = Resources.Load<GameObject>("Menu/UseItemDetail").GetComponent<UseItemDetailObject>();
            });
            // a character in its asset bundle: body and face sprites, the faces it can change to
            foreach (var chara in new[] { "chara_1", "chara_2", "chara_3", "chara_4", "chara_5" })
                Prefab(chara, chara, go =>
                {
                    go.AddComponent<SpriteRenderer>();
                    S.Ui(go, "face", typeof(SpriteRenderer));
                    var faces = S.Sprites(3);
                    for (int i = 0; i < faces.Length; i++) faces[i].name = "face_" + i;
                    go.AddComponent<SpriteContainer>().Sprites = faces;
                });
        }

        // a still in its asset bundle (high and low quality): an object on the still layer
        static void Stills()
        {
            foreach (var id in new[] { "7001", "7002", "7003" })
                foreach (var name in new[] { id, id + "_lq" }) Prefab(name, name, go => go.layer = 10);
        }

        static void Prefab(string path, string name, Action<GameObject> build)
        {
            Resources.RegisterPrefab(path, () =>
            {
                var go = new GameObject(name, typeof(RectTransform));
                build(go);
                return go;
            });
        }
    }
}
