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
            // the debug room's tile colliders under a placed furniture (Resources/Prefab)
            foreach (var name in new[] { "DebugInteriorCollder", "DebugWallCollder" })
                Resources.RegisterPrefab("Prefab/" + name, () => new GameObject(name, typeof(SpriteRenderer), typeof(PolygonCollider2D), typeof(DebugInteriorCollder)));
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
                panel.CloseButton = S.Btn(go, "CloseButton", "閉じる", panel.ClosePanel).gameObject;
                return go;
            });
        }
    }
}
