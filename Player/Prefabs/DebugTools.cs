// What the makers' tools' prefab files hold: the debug panel (its button template, list and close button) and its outfit/furniture row.
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Prefabs
{
    public static class DebugTools
    {
        /// <summary>Registers the debug prefabs under the serialized fields that point at them ("<type>.<field>").</summary>
        public static void Register()
        {
            // the popup's input line, and the text and pull-down rows its lists are made of (the debug menus' number and choice entries)
            Resources.RegisterPrefab("UIPopupWindow+UIPopupParts.UIInput", () =>
            {
                var go = S.Ui(null, "UIInput", typeof(UIInput));
                S.Ui<Text>(go, "Text");
                S.Field(go, "InputField");
                S.Ui<Text>(go, "InputField/Placeholder");
                return go;
            });
            Resources.RegisterPrefab("UIPopupWindow+UIScroolObjParts.UIText", () => S.Ui(null, "UIText", typeof(Text)));
            Resources.RegisterPrefab("UIPopupWindow+UIScroolObjParts.UIPullDown", () =>
            {
                var go = S.Ui(null, "UIPullDown", typeof(PullDown));
                var p = go.GetComponent<PullDown>();
                p.SelectButton = S.Btn(go, "SelectButton", "");
                p.PanelContent = S.Ui<RectTransform>(go, "Panel/Content", typeof(VerticalLayoutGroup));
                p.BaseButtton = S.Btn(p.PanelContent.gameObject, "BaseButtton", "").gameObject;
                return go;
            });
            // the debug room's tile colliders under a placed furniture (Resources/Prefab)
            foreach (var name in new[] { "DebugInteriorCollder", "DebugWallCollder" })
                Resources.RegisterPrefab("Prefab/" + name, () => Avatar.Square(name, typeof(DebugInteriorCollder)));
            // a row of the outfit/furniture grant lists (DebugPanel.CreateCloset/CreateFurniture find these children)
            Resources.RegisterPrefab("DebugPanel+Prefabs.buyShopItemUI", () =>
            {
                var go = S.Ui(null, "BuyShopItemUI", typeof(BuyShopItemUI));
                S.Ui<Toggle>(go, "Toggle");
                return go;
            });
            // the panel DebugButton opens: menu buttons are copies of BaseButton in element, whose parent it hides while working
            Resources.RegisterPrefab("DebugButton.PanelPrefab", () =>
            {
                var go = S.Ui(null, "DebugPanel", typeof(Image), typeof(DebugPanel));
                var panel = go.GetComponent<DebugPanel>();
                panel.element = S.Ui<RectTransform>(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                panel.BaseButton = S.Btn(go, "BaseButton", "").gameObject;
                panel.CloseButton = S.Btn(go, "CloseButton", null, panel.ClosePanel).gameObject;
                return go;
            });
        }
    }
}
