// What the avatar and interior asset bundles' prefabs hold: the avatar bases with their layers, each outfit's layer data, the interior colliders.
using System.Collections.Generic;
using UnityEngine;

namespace Player.Prefabs
{
    public static class Avatar
    {
        // the layers each base holds, and the layer each outfit (clothing id: the default set, the data file's clothes) dresses
        static readonly string[] Female = { "body", "make", "hair", "tops", "bottoms" }, Male = { "m_body", "m_clothes" };
        static readonly Dictionary<string, string> Layers = new Dictionary<string, string>
        {
            { "901", "make" }, { "902", "hair" }, { "903", "tops" }, { "904", "bottoms" }, { "951", "m_body" },
            { "1001", "make" }, { "1002", "make" }, { "1003", "make" }, { "1101", "hair" }, { "1102", "hair" }, { "1103", "hair" }, { "2005", "hair" },
            { "1201", "bottoms" }, { "1202", "bottoms" }, { "1203", "bottoms" }, { "1301", "tops" }, { "1302", "tops" }, { "1303", "tops" },
            { "2001", "tops" }, { "2002", "tops" }, { "2003", "tops" }, { "3001", "tops" }, { "3002", "tops" }, { "5001", "m_clothes" }, { "5002", "m_clothes" },
        };

        /// <summary>Registers the avatar bases, the outfits' data and the interior collider prefabs; the Player calls it at start.</summary>
        public static void Register()
        {
            Resources.RegisterPrefab("female", () => Base("female", Female));
            Resources.RegisterPrefab("male", () => Base("male", Male));
            foreach (var item in Layers)
            {
                var id = item.Key;
                var layer = item.Value;
                Resources.RegisterPrefab(id, () =>
                {
                    var go = new GameObject(id);
                    var data = new AvatarItemSpriteContainer.AvatarItemData.ItemData { name = layer, Active = true, Sprite = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.one * 0.5f) };
                    go.AddComponent<AvatarItemSpriteContainer>().Sprites = new AvatarItemSpriteContainer.AvatarItemData { itemData = { data } };
                    return go;
                });
            }
            foreach (var name in new[] { "InteriorCollder", "WallCollder" })
                Resources.RegisterPrefab("Prefab/" + name, () => Square(name, typeof(InteriorCollder)));
        }

        // a square of an interior's floor (or wall) footprint, the room's or the debug room's (script): its editing marks and trigger collider
        internal static GameObject Square(string name, System.Type script)
        {
            var go = new GameObject(name, typeof(SpriteRenderer), script, typeof(Rigidbody2D));
            var square = go.AddComponent<PolygonCollider2D>();
            square.points = new[] { new Vector2(-0.6f, 0), new Vector2(0, 0.3f), new Vector2(0.6f, 0), new Vector2(0, -0.3f) };
            square.isTrigger = true;
            return go;
        }

        static GameObject Base(string name, string[] layers)
        {
            var go = new GameObject(name);
            foreach (var layer in layers) new GameObject(layer, typeof(SpriteRenderer)).transform.SetParent(go.transform, false);
            return go;
        }
    }
}
