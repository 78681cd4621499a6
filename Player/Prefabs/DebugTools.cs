// What the makers' tools' prefab files hold: the debug panel (its button template, list and close button) and its outfit/furniture row.
using UnityEngine;
using UnityEngine.UI;
using S = Player.Scenes.Menu;

namespace Player.Prefabs
{
    public static class DebugTools
    {
        /// <summary>Registers the debug prefabs; the Player calls it at start.</summary>
        public static void Register()
        {
            // a row of the outfit/furniture grant lists (DebugPanel.CreateCloset/CreateFurniture find these children)
            Resources.RegisterPrefab("Debug/BuyShopItemUI", () =>
            {
                var go = S.Ui(null, "BuyShopItemUI", typeof(BuyShopItemUI));
                S.Ui<Toggle>(go, "Toggle");
                return go;
            });
            // the panel DebugButton opens: menu buttons are copies of BaseButton in element, whose parent it hides while working
            Resources.RegisterPrefab("Debug/DebugPanel", () =>
            {
                var go = S.Ui(null, "DebugPanel", typeof(Image), typeof(DebugPanel));
                var panel = go.GetComponent<DebugPanel>();
                panel.element = S.Ui<RectTransform>(go, "Scroll/Content", typeof(VerticalLayoutGroup));
                panel.BaseButton = S.Btn(go, "BaseButton", "").gameObject;
                panel.CloseButton = S.Btn(go, "CloseButton", "閉じる", panel.ClosePanel).gameObject;
                var prefabs = typeof(DebugPanel).GetField("prefabs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(panel);
                prefabs.GetType().GetField("buyShopItemUI").SetValue(prefabs, Resources.Load<BuyShopItemUI>("Debug/BuyShopItemUI"));
                return go;
            });
        }
    }
}
