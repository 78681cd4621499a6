/*
 * Recycles instances of one prefab instead of instantiating and destroying them. Each PrefabPool
 * keeps a list of every instance it made and a queue of the inactive ones. GetObject dequeues an
 * instance and grows the pool by one when the queue is empty, and ReturnObject deactivates it and
 * queues it again. Recache grows or shrinks the pool to a target size, then renumbers names with a
 * ".index" suffix. The ReturnToPool extension finds the owning pool through PrefabPoolManager by
 * the instance's name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Prefab;

public static class PrefabPoolExtensions
{
	public static void ReturnToPool(this GameObject pxGameObject)
	{
		// The lookup strips the name from its first '(' on, so a renamed instance such as
		// "Foo(Clone).3" resolves to the pool keyed "Foo".
		PrefabPool pool = PrefabPoolManager.instance.FindPool(pxGameObject);
		DebugCommon.ASSERT(pool != null);
		pool.ReturnObject(pxGameObject);
	}
}

namespace Core.Prefab
{
	public class PrefabPool : CachedMonoBehaviour
	{
		private GameObject m_GameObject;

		public GameObject ObjectPrefab
		{
			get{ return m_GameObject; }
			set{m_GameObject = value; gameObject.name = m_GameObject.name + " - Pool";}
		}

		/// <summary>
		/// Holds every instance this pool created, active or not; an instance's index in this list
		/// is the number in its name.
		/// </summary>
		private List<GameObject> m_CacheObjectList;
		public int CachedCount
		{
			get{ return m_CacheObjectList.Count; }
		}
		/// <summary>
		/// The inactive subset of the list, handed out in first-in, first-out order.
		/// </summary>
		private Queue<GameObject> m_InactiveCacheObjectList;
		public int InactiveCount
		{
			get{ return m_InactiveCacheObjectList.Count; }
		}
		
		void Awake()
		{
			m_CacheObjectList = new List<GameObject>();
			m_InactiveCacheObjectList = new Queue<GameObject>();
		}

		public GameObject GetObject(bool SetActive = true)
		{
			// An empty queue grows the pool by one instance, so GetObject always has one to
			// return.
			if (InactiveCount == 0)
				Recache(CachedCount + 1);

			GameObject returnObj = m_InactiveCacheObjectList.Dequeue();
			// Particle objects are stopped, activated, then restarted 0.1 seconds later through a
			// coroutine running on this pool.
			if(returnObj.particleSystem != null)
			{
				returnObj.particleSystem.Stop();
				returnObj.SetActive(SetActive);
				StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () => {
					returnObj.particleSystem.Play();
				}));
			}
			else
			{
				returnObj.SetActive(SetActive);
			}

			return returnObj;
		}

		public void ReturnObject(GameObject poolObject)
		{
			if (m_CacheObjectList.Contains(poolObject))
			{
				// Skips an instance already in the queue, which would otherwise be handed out
				// twice by GetObject.
				if (!m_InactiveCacheObjectList.Contains(poolObject))
				{
					m_InactiveCacheObjectList.Enqueue(poolObject);
					poolObject.SetActive(false);
				}
			}
			else
			{
				Debug.LogWarning("Not Registed GameObject:" + poolObject.name);
			}
		}

		public void Recache(int poolSize)
		{
			// Create the new PoolSize
			int chacheCount = CachedCount;
			// Example: with 5 cached, poolSize 8 gives 3 to create; poolSize 2 gives 3 to remove,
			// but only inactive instances can be removed.
			int creatCount = poolSize - chacheCount;
			bool isCreatAdd = creatCount > 0;
			creatCount = Mathf.Abs(creatCount);

			if (isCreatAdd)
			{
				// Add the PoolSize if it less then the CachedCount
				PoolCreatObjects(creatCount);
			}
			else
			{
				// Remove the PoolSize if it greater then the CachedCount
				PoolRemoveObjects(creatCount);
			}
			// Renumbers all instances after removals so names run .0 to .n-1 in list order.
			AllRenameObjects();
		}

		// 全オブジェクトのリネーム
		private void AllRenameObjects()
		{
			for (int index = 0; index < m_CacheObjectList.Count; index++)
			{
				Transform objctTrm = m_CacheObjectList[index].transform;
				RenameObject(objctTrm.gameObject, index);
			}
		}

		// プールの生成
		private void PoolCreatObjects(int addCount)
		{
			for (int i = 0; i < addCount; i++)
			{
				GameObject addObj = (GameObject)Instantiate(m_GameObject);
				addObj.SetActive(false);
				addObj.transform.parent = cachedTransform;
				RenameObject(addObj,  m_CacheObjectList.Count);
				// Must be added to the list before ReturnObject, which rejects objects the pool
				// does not know.
				m_CacheObjectList.Add(addObj);
				ReturnObject(addObj);
			}
		}
		// プールの削除
		private void PoolRemoveObjects(int RemCount)
		{
			int inactiveCount = InactiveCount;
			int removeLimitNum = Mathf.Min(RemCount, inactiveCount);
			for (int i = 0; i < removeLimitNum; i++)
			{
				GameObject DequeueObj = m_InactiveCacheObjectList.Dequeue();
				m_CacheObjectList.Remove(DequeueObj);
				Destroy(DequeueObj);
			}
		}

		// リネーム
		private void RenameObject(GameObject renObj, int Index)
		{
			// Replaces everything from the first '.' on, when that '.' is not the first character:
			// "Foo(Clone)" becomes "Foo(Clone).2", and "Foo(Clone).7" becomes "Foo(Clone).2" when
			// renumbered.
			int findIndex = renObj.name.IndexOf('.');
			if (findIndex > 0)
			{
				string eraseStr = renObj.name.Substring(0, findIndex);
				renObj.name = eraseStr + "." + Index;
			}
			else
			{
				renObj.name = renObj.name + "." + Index;
			}
		}

		/// <summary>
		/// Destroys every instance, active ones too, then has the manager drop this pool and
		/// destroy the pool's own GameObject.
		/// </summary>
		public void ClearPool()
		{
			for (int index = m_CacheObjectList.Count - 1; index >= 0; index--)
			{
				GameObject deleteObj = m_CacheObjectList[index];

				m_CacheObjectList.Remove(deleteObj);
				Destroy(deleteObj);
			}
			
			CachedMonoSingleton<PrefabPoolManager>.instance.RemovePrefabPool(m_GameObject);
		}
	}
}
