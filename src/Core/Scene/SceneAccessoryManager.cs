/*
 * Shows overlay accessories that sit above scene content: a short loading bar, a long loading bar,
 * a connecting indicator and a loading background shared by several owners. Each accessory is
 * instantiated as a child of this manager and tracked in loadedAccessoryList, and typed fields
 * cache the component of each one that is showing. The shared background is kept outside that list
 * and lives for as long as at least one owner object exists. Update polls the connecting indicator
 * and prunes owners that have been destroyed, so hidden or orphaned objects are removed without an
 * explicit call.
 */
using Core.Base;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Scene
{
	/// <summary>
	/// 画面自体とは関与しないオブジェクトを表示するマネージャー
	/// </summary>
	public class SceneAccessoryManager : CachedMonoSingleton<SceneAccessoryManager>
	{
		/// <summary>
		/// Prefab slots assigned in the inspector; ShowObject and CreateLoadingBG instantiate from
		/// them.
		/// </summary>
		[Serializable]
		private class PrefabList
		{
			public GameObject LoadingBar;
			public GameObject LongLoadingBar;
			public GameObject LongLoadingBarRandom;
			public GameObject LoadiongConnecting;
			public GameObject LodingAnime;
			public GameObject LoadingBGTower;
			public GameObject LoadingBGRandom;
		}
		[SerializeField]
		private PrefabList prefab;
		/// <summary>
		/// Every object created by ShowObject, destroyed together by CloseAllAccessory; the shared
		/// background is not included.
		/// </summary>
		List<GameObject> loadedAccessoryList = new List<GameObject>();
		// ロードバーのインスタンス
		private LoadingBar mUiLoadingBar = null;
		private Loading_long mUiLongLoadingBar = null;
		private LoadiongConnecting mUiLoadiongConnecting = null;

		private void Start()
		{
		}

		private void Update()
		{
			UpdateConnecting();

			// Owners destroyed elsewhere fail Unity's null check (!obj) and are dropped here; when
			// none remain the shared background is removed without a HideSharedLoadingBG call.
			if (ShardLoadingBG != null)
			{
				mLoadingBGOwner.RemoveAll(obj => !obj);
				if (mLoadingBGOwner.Count == 0)
				{
					ShardLoadingBG.gameObject.SetActive(false);
					Destroy(ShardLoadingBG.gameObject);
					ShardLoadingBG = null;
				}
			}
		}

		// 全てのアクセサリを閉じる
		public void CloseAllAccessory()
		{
			// Destroys from the end of the list; the cached fields are cleared afterwards so the
			// next Show call creates fresh instances instead of seeing a destroyed one.
			for (int i = this.loadedAccessoryList.Count - 1; i >= 0; i--)
			{
				Destroy(this.loadedAccessoryList[i]);
			}

			this.loadedAccessoryList.Clear();

			mUiLoadingBar = null;
			mUiLongLoadingBar = null;
			mUiLoadiongConnecting = null;
		}

		/// <summary>
		/// Matches the shared background as well as listed accessories, so the background counts
		/// even though it is not in loadedAccessoryList.
		/// </summary>
		public bool isAccessory(GameObject gmObj)
		{
			if (ShardLoadingBG != null && gmObj == ShardLoadingBG.gameObject)
			{
				return true;
			}
			return loadedAccessoryList.Exists(a => a == gmObj);
		}

		private GameObject ShowObject(GameObject obj)
		{
			// The prefab must carry a RectTransform; it is zeroed in anchored position and size
			// delta and given unit scale after parenting to this manager.
			GameObject createObj = Instantiate(obj) as GameObject;

			createObj.transform.SetParent(this.transform);

			// 座標調整
			RectTransform rectTransform = createObj.gameObject.GetComponent<RectTransform>();
			rectTransform.anchoredPosition = Vector3.zero;
			rectTransform.sizeDelta = new Vector2(0, 0);
			rectTransform.localScale = Vector3.one;

			// 管理リストに格納
			loadedAccessoryList.Add(createObj);

			// インスタンスを返してあげる
			return createObj;
		}

		private void HideObject(GameObject obj)
		{
			// 管理リストの削除
			this.loadedAccessoryList.Remove(obj);
			// オブジェクトの破棄
			Destroy(obj);
		}

		// 今出しているアクセサリの数を返す
		public int GetAccessoryCount()
		{
			return this.loadedAccessoryList.Count;
		}

		#region LoadingBar
		/// <summary>
		/// Idempotent: a second call while the bar is up does nothing, so only one instance exists
		/// at a time.
		/// </summary>
		public void ShowLoadingBar()
		{
			// すでに表示されている時はスルー.
			if (mUiLoadingBar != null) return;

			// 表示.
			GameObject obj = ShowObject(prefab.LoadingBar);

			mUiLoadingBar = obj.GetComponent<LoadingBar>();
		}

		public void HideLoadingBar()
		{
			// 表示されてない時はスルー.
			if (mUiLoadingBar == null) return;

			// 削除.
			HideObject(mUiLoadingBar.gameObject);
			mUiLoadingBar = null;
		}

		/// <summary>
		/// Ignored while the bar is not shown.
		/// </summary>
		public void SetLoadingBarPar(float per)
		{
			if (mUiLoadingBar == null) return;

			mUiLoadingBar.SetPar(per);
		}

		public void ShowLongLoadingBar()
		{
			// すでに表示されている時はスルー.
			if (mUiLongLoadingBar != null) return;

			// 表示.
			GameObject obj;
			// The variant follows the background type, so a random background gets the matching
			// random bar.
			if( GetLoadingBGType() == LoadingBG.Type.RANDOM )
				obj = ShowObject( prefab.LongLoadingBarRandom );
			else
				obj = ShowObject( prefab.LongLoadingBar );

			mUiLongLoadingBar = obj.GetComponent<Loading_long>();
		}

		public void HideLongLoadingBar()
		{
			// 表示されてない時はスルー.
			if (mUiLongLoadingBar == null) return;

			// The field stays set until the hide animation calls back, so IsShownLongLoadingBar
			// reports true during the effect and ShowLongLoadingBar will not create a second bar
			// meanwhile.
			mUiLongLoadingBar.HideEffect(() => {
								//アニメーションが終わったら消す
								HideObject(mUiLongLoadingBar.gameObject);
								mUiLongLoadingBar = null;
							});
		}
		public void SetLongLoadingBarPar(float per)
		{
			if (mUiLongLoadingBar == null) return;

			mUiLongLoadingBar.SetPar(per);
		}
		public bool IsShownLongLoadingBar()
		{
			return mUiLongLoadingBar != null;
		}

		#endregion

		#region Connecting
		/// <summary>
		/// Reuses the existing indicator if present and always re-runs Init, so repeat calls only
		/// refresh the mask alpha; the -1 default is passed through unchanged.
		/// </summary>
		public void ShowConnecting(float maskAlpha = -1f)
		{
			if (mUiLoadiongConnecting == null)
			{
				GameObject obj = ShowObject(prefab.LoadiongConnecting);
				mUiLoadiongConnecting = obj.GetComponent<LoadiongConnecting>();
			}

			mUiLoadiongConnecting.Init(maskAlpha);
		}

		/// <summary>
		/// Only asks the indicator to hide; the object is destroyed later by UpdateConnecting once
		/// IsHidden reports true.
		/// </summary>
		public void HideConnecting()
		{
			// 表示されてない時は処理の必要なし
			if (mUiLoadiongConnecting != null)
			{
				mUiLoadiongConnecting.Hide();
			}
		}

		public void ResetConnecting()
		{
			// 表示されてない時はスルー.
			if (mUiLoadiongConnecting == null) return;

			// 削除.
			HideObject(mUiLoadiongConnecting.gameObject);
			mUiLoadiongConnecting = null;
		}

		// 通信中画面のアップデート
		private void UpdateConnecting()
		{
			// 通信中画面を隠しているとき
			if (mUiLoadiongConnecting != null && mUiLoadiongConnecting.IsHidden())
			{
				ResetConnecting();
			}
		}
		#endregion
		public LoadingBG ShardLoadingBG { get; private set; }
		List<GameObject> mLoadingBGOwner = new List<GameObject>();
		/// <summary>
		/// Adds the owner once, creates the background on first use, then consumes the
		/// LoadingBGRandom scene parameter on every call. With AUTO the type is resolved inside
		/// CreateLoadingBG before that pop, so the parameter still affects the first creation.
		/// </summary>
		public LoadingBG ShowSharedLoadingBG(GameObject owner, LoadingBG.Type type = LoadingBG.Type.AUTO)
		{
			if (mLoadingBGOwner.Find(obj => obj == owner) == null)
			{
				mLoadingBGOwner.Add(owner);
			}
			if (ShardLoadingBG == null)
			{
				ShardLoadingBG = CreateLoadingBG(type, transform);
				// Sibling index 0 places it first among this manager's children, behind the other
				// accessories.
				ShardLoadingBG.transform.SetSiblingIndex(0);
				
				// This object must have a Canvas; effects render one step below it, for example
				// sortingOrder 100 gives 99.
				int mainOrder = gameObject.GetComponent<Canvas>().sortingOrder;
				ShardLoadingBG.SetEffectSortingOrder(mainOrder - 1);
			}

			SceneManager.instance.PopChangeSceneParam("LoadingBGRandom" );

			return ShardLoadingBG;
		}

		public void HideSharedLoadingBG(GameObject owner)
		{
			if (ShardLoadingBG != null)
			{
				// Removes the given owner and any destroyed ones; the background is destroyed only
				// when the last owner is gone.
				mLoadingBGOwner.RemoveAll(obj => !obj || obj == owner);
				if (mLoadingBGOwner.Count == 0)
				{
					ShardLoadingBG.gameObject.SetActive(false);
					Destroy(ShardLoadingBG.gameObject);
					ShardLoadingBG = null;
				}
			}
		}
		
		/// <summary>
		/// Creates an unshared background under any parent; AUTO is resolved by GetLoadingBGType
		/// and any type other than RANDOM uses the tower prefab.
		/// </summary>
		public LoadingBG CreateLoadingBG(LoadingBG.Type type, Transform parent)
		{
			if ( type == LoadingBG.Type.AUTO )	type = GetLoadingBGType();

			Transform obj;
			switch (type)
			{
				case LoadingBG.Type.RANDOM:
					obj = (Instantiate(prefab.LoadingBGRandom) as GameObject).transform;
					break;
				default:
					obj = (Instantiate(prefab.LoadingBGTower) as GameObject).transform;
					break;
			}

			// worldPositionStays false keeps the prefab's local layout relative to the new parent.
			obj.transform.SetParent(parent, false);

			return obj.GetComponent<LoadingBG>();
		}

		/// <summary>
		/// An existing shared background fixes the type. Otherwise RANDOM requires the scene
		/// parameter flag, the current scene named 04_Story and the tutorial in End state; every
		/// other case gives TOWER.
		/// </summary>
		private LoadingBG.Type GetLoadingBGType()
		{
			// OPに使用したのと同じ背景を使うときは、OPの背景を流用したいので切替はしない
			if ( ShardLoadingBG != null )	return ShardLoadingBG.GetBGType();

			if( SceneManager.instance.CheckChangeSceneParam ( "LoadingBGRandom" ) )
			{
				string sceneName = SceneManager.instance.getNowScene().mSceneName;
				if( sceneName == "04_Story" && TutorialManager.instance.NowState() == TutorialManager.eTutorialSate.End ) {
					return LoadingBG.Type.RANDOM;
				}
			}
			return LoadingBG.Type.TOWER;
		}

		/// <summary>
		/// Instantiates the loading animation under the given parent without tracking it, so its
		/// lifetime belongs to the caller.
		/// </summary>
		public Transform CreateLoadingAnime(Transform parent)
		{
			Transform obj = (Instantiate(prefab.LodingAnime) as GameObject).transform;

			obj.SetParent(parent, false);

			return obj;
		}
	}
}
