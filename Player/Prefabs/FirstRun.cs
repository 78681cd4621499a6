// What the first run's prefab files hold (boot objects' prefab lists, title to My Page): the children their code finds by name.
using System;
using Core.Scene;
using UnityEngine;
using UnityEngine.UI;

namespace Player.Prefabs
{
    public static class FirstRun
    {
        /// <summary>Registers the first run's prefabs; the prefab a serialized field points at goes under "<type's FullName>.<field>".</summary>
        public static void Register()
        {
            // the connecting overlay: its mask and the place of the loading animation
            Field(typeof(SceneAccessoryManager), "PrefabList.LoadiongConnecting", "LoadiongConnecting", go =>
            {
                go.AddComponent<LoadiongConnecting>();
                Ui(go, "Mask", typeof(Image));
                Ui(go, "loading", typeof(Image));
            });
            // the frame around the chosen item in the first outfit's lists
            Field(typeof(PrologFittingManager), "SelectFlamePrefab", "SelectFlame", go => { });
        }

        // the prefab (its file's name) that a serialized field (of a nested class: "Nested.field") points at; build adds scripts and children
        static void Field(Type owner, string field, string prefab, Action<GameObject> build)
        {
            Resources.RegisterPrefab(owner.FullName + (field.Contains(".") ? "+" : ".") + field, () =>
            {
                var go = new GameObject(prefab, typeof(RectTransform));
                build(go);
                return go;
            });
        }

        internal static GameObject Ui(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            foreach (var c in components) go.AddComponent(c);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
