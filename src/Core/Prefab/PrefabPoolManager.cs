/*
 * A singleton that owns one PrefabPool per prefab name and hands out pooled instances. A pool is
 * created either from a prefab object, keyed by its name without any "(…" suffix, or from a
 * Resources path, keyed by the last path segment. Each new pool is a child GameObject of the
 * manager and starts with 5 instances. The GetPrefab overloads get or create the pool, take an
 * instance and place it. Init must run before any lookup; OnInitialize calls it and builds the
 * inspector's preload pools.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using Core.Base;

namespace Core.Prefab
{
    public class PrefabPoolManager : CachedMonoSingleton<PrefabPoolManager>
    {
        /// <summary>
        /// An inspector entry giving a prefab and the pool size Init sets for it.
        /// </summary>
        [System.Serializable]
        public class PreloadPrefabClass
        {
            public GameObject prefab = null;
            public int size = 0;
        }

        private Dictionary<string, PrefabPool> m_Pools;
        /// <summary>
        /// Makes Init run only once; m_Pools stays null until Init runs.
        /// </summary>
        private bool mInit = false;

        public PreloadPrefabClass[] PreloadPrefab;

        protected override void OnInitialize()
        {
            Init();
            base.OnInitialize();
        }

        public void Init()
        {
            if (mInit) return;
            mInit = true;
            m_Pools = new Dictionary<string, PrefabPool>();

            if (PreloadPrefab != null)
            {
                foreach (PreloadPrefabClass preload in PreloadPrefab)
                {
                    PrefabPool makePool = CreatPoolObj(preload.prefab);
                    // NewPool has already made 5 instances, so a smaller size shrinks the pool
                    // (size 2 removes 3) and a larger size grows it.
                    makePool.Recache(preload.size);
                }
            }
        }

        // ResourcePathからプールを登録
        // "Prefab/Test01"などの文字列で渡す
        // ファイル名の重複は不可
        public PrefabPool CreatPoolObj(string resourcePath)
        {
            // オブジェクト名がここに取れている
            int StrIndex = resourcePath.LastIndexOf("/");
            // Example: in "Prefab/Test01" the last '/' is at 6, so the key starts at 7 and is
            // "Test01"; a path with no '/' is used whole.
            if (StrIndex == -1)
                StrIndex = 0;
            else
                ++StrIndex;
            string KeyStr = resourcePath.Substring(StrIndex);

            // A matching key returns the existing pool without loading, so two paths ending in the
            // same file name share one pool.
            if (m_Pools.ContainsKey(KeyStr))
            {
                return m_Pools[KeyStr];
            }

            GameObject obj = Resources.Load<GameObject>(resourcePath);

            PrefabPool pool = NewPool(obj);
            m_Pools.Add(KeyStr, pool );
            return pool;
        }

        // Objectからプールを登録
        public PrefabPool CreatPoolObj(GameObject prefab)
        {
            
            // Lookup is by name only, so different prefab objects with the same name share one
            // pool.
            PrefabPool pool = GetPool(prefab);
            if (pool == null)
            {
                pool = NewPool(prefab);
                m_Pools.Add(GetPrefabName(prefab), pool);
            }
            return pool;
        }

        // プレハブからプールを検索する
        public PrefabPool FindPool(GameObject prefab)
        {
            PrefabPool pool = GetPool(prefab);
            return pool;
        }

        /// <summary>
        /// Returns a snapshot array; later adds to or removals from m_Pools do not change it.
        /// </summary>
        public PrefabPool[] GetAllPools()
        {
            int PoolCount = m_Pools.Count;
            PrefabPool[] pools = new PrefabPool[PoolCount];

            m_Pools.Values.CopyTo(pools, 0);

            return pools;
        }

        public PrefabPool GetPool(GameObject prefab)
        {
            string prefabName = GetPrefabName(prefab);
            if (m_Pools.ContainsKey(prefabName))
            {
                return m_Pools[prefabName];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Destroying the pool's root GameObject also destroys its child instances; returns false
        /// when no pool has that name.
        /// </summary>
        public bool RemovePrefabPool(GameObject prefab)
        {
            string prefabName = GetPrefabName(prefab);
            if (m_Pools.ContainsKey(prefabName) == false)
            {
                return false;
            }

            GameObject poolRootObject = m_Pools[prefabName].gameObject;

            m_Pools.Remove(prefabName);
            Destroy(poolRootObject);

            return true;
        }

        // PrefabからPoolを探して存在しない場合は作る
        // プールから取り出し、取り出したObjを返す

        // prefabObjectはResouresなどから読み込んだPrefabObjを想定
        // この場合 prefabNameはPrefabObj名.Index
        public GameObject GetPrefab(GameObject prefabObject)
        {
            return GetPrefab(prefabObject, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetPrefab(GameObject prefabObject, Vector3 pos)
        {
            return GetPrefab(prefabObject, pos, Quaternion.identity);
        }

        public GameObject GetPrefab(GameObject prefabObject, Vector3 pos, Quaternion rotation)
        {
            PrefabPool pool = CreatPoolObj(prefabObject);
            GameObject newObj = (GameObject)pool.GetObject();
            // Position and rotation are set after GetObject has already activated the instance.
            newObj.gameObject.transform.position = pos;
            newObj.gameObject.transform.rotation = rotation;
            return newObj;
        }

        // 戻り値はリソースだからCloneObj
        // resourcePathはResouresから読み込む場合は文字列で渡す
        // この場合 prefabNameはKeyに対応するObj名.IndexName

        //パスは　Prefab/Charactor/NPC/NPC01とかで渡す　、
        public GameObject GetPrefab(string resourcePath)
        {
            return GetPrefab(resourcePath, Vector3.zero, Quaternion.identity);
        }

        public GameObject GetPrefab(string resourcePath, Vector3 pos)
        {
            return GetPrefab(resourcePath, pos, Quaternion.identity);
        }

        public GameObject GetPrefab(string resourcePath, Vector3 pos, Quaternion rotation)
        {
            PrefabPool pool = CreatPoolObj(resourcePath);
            GameObject newObj = (GameObject)pool.GetObject();
            newObj.gameObject.transform.position = pos;
            newObj.gameObject.transform.rotation = rotation;
            return newObj;
        }


        //プールCreat
        private PrefabPool NewPool(GameObject prefab)
        {
            // Each pool is a child of the manager; the ObjectPrefab setter renames it after the
            // prefab and Recache(5) fills it.
            GameObject Newpool = new GameObject();

            Newpool.transform.parent = cachedTransform;

            PrefabPool newRecast = (PrefabPool)Newpool.AddComponent <PrefabPool>();
            newRecast.ObjectPrefab = prefab;

            newRecast.Recache(5);

            return newRecast;
        }

        // プレハブ名の取得
        // EXP_SAMPLE(clone) => EXP_SAMPLE
        // EXP_SAMPLE => EXP_SAMPLE
        private string GetPrefabName(GameObject p_prefab)
        {
            //PrefabObjが入っていないと
            if (p_prefab == null) 
            {
                return null;
            }

            //clone時に付いた名前をけずる
            int findIndex = p_prefab.name.LastIndexOf('(');

            // Example: in "Foo(Clone).3" the '(' is at index 3, giving "Foo", which is how an
            // instance finds the pool keyed by its prefab name.
            if (findIndex < 0)
            {
                return p_prefab.name;
            }

            return p_prefab.name.Substring(0, findIndex);
        }

        // poolManagerを介さず消した時とかに使う
        public void Clear()
        {
            // Iterates over a copy because each ClearPool calls RemovePrefabPool, which removes
            // from m_Pools, and changing a Dictionary while enumerating it throws.
            Dictionary<string, PrefabPool> oldPool = new Dictionary<string, PrefabPool>(m_Pools);
            foreach (var pool in oldPool)
            {
                pool.Value.ClearPool();
            }
            // Clears any entries still left after the pools removed themselves.
            m_Pools.Clear();
        }
    }
}
