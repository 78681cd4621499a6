// What the gacha's prefab files hold: the children and arrays their code looks up.
using UnityEngine;
using UnityEngine.UI;
using Scene = Player.Scenes.Gacha;

namespace Player.Prefabs
{
    public static class Gacha
    {
        /// <summary>Registers the gacha prefabs under "<type's FullName>.<field>" of the field that points at them.</summary>
        public static void Register()
        {
            // a gacha's banner on the list: a tap opens the gacha
            Resources.RegisterPrefab("GachaTopManager._topElem", () =>
            {
                var go = new GameObject("GachaTopElement", typeof(RectTransform), typeof(Image));
                go.AddComponent<Button>().onClick.AddListener(go.AddComponent<GachaTopElement>().GachaLoad);
                return go;
            });
            // one drawn reward in the result popup: name, picture, sense (shown in its own box), up to five rarity stars
            Resources.RegisterPrefab("GachaManager.testPopUp", () =>
            {
                var go = new GameObject("GachaElement", typeof(RectTransform));
                var e = go.AddComponent<GachaElement>();
                e._sence_point = Scene.Add<Text>(go, "Sence/Point");
                e._rearity_image = Scene.Many<Image>(go, "Rarity", 5);
                return go;
            });
            // one reward of the collection sheet: icon, bonus ribbon, plus mark
            Resources.RegisterPrefab("GachaManager.collectionItem", () =>
            {
                var go = new GameObject("GachaCollectionItem", typeof(RectTransform));
                go.AddComponent<GachaCollectionItem>()._image = Scene.Many<Image>(go, "Image", 3);
                return go;
            });
            // a prize sprite flying into the diamond
            Resources.RegisterPrefab("PriseEffectManager._prise_prefab", () => new GameObject("PriseEffect", typeof(SpriteRenderer), typeof(PriseEffect)));
        }
    }
}
