/*
 * Receives InfiniteScroll setup callbacks for the mini-game event banner carousel. Each created
 * item gets its index through OnUpdateItem and is stored, until OnPostSetupItems marks setup done
 * and frees the parent DialRect's movement. GetLoadNum reports whether every stored banner icon
 * has finished loading.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
///  ミニゲームイベントBanner
/// </summary>
[RequireComponent(typeof(InfiniteScroll))]
public class MiniGameBanner : MonoBehaviour , IInfiniteScrollSetup {

		#region member valuables
		//setされたか
		bool isSetuped = false;

		// アイコン
		List<MiniGameBannerIcon> m_IconList;

		#endregion

		/// <summary>
		/// 全アイコンの読み込みが終わったか
		/// </summary>
		public bool GetLoadNum()
		{
			// An empty icon list counts as not loaded, so callers keep waiting until at least one
			// banner exists.
			if (m_IconList.Count <= 0)
				return false;

			for (int i = 0; i < m_IconList.Count; i++)
			{
				if (!m_IconList[i].LOAD)
					return false;
			}
			return true;
		}

		#region MonoBehaviour functions

		void Awake()
		{
			m_IconList = new List<MiniGameBannerIcon>();
		}

		/// <summary>
		/// セットアップ後に呼ばれ、DialRectの移動制限を外す
		/// </summary>
		public void OnPostSetupItems()
		{
			var dial = GetComponentInParent<DialRect>();

			// Unrestricted movement lets the dial scroll past the content ends, so the carousel
			// can wrap instead of stopping at an edge.
			dial.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;

			isSetuped = true;
		}

		/// <summary>
		/// バナーが読み込まれた際に呼ばれます
		/// </summary>
		/// <param name="itemCount">Item count.</param>
		/// <param name="obj">Object.</param>
		public void OnUpdateItem(int itemCount , GameObject obj)
		{
			// After setup, later item updates are ignored, so each icon keeps the event index it
			// was given first and the list gets no duplicates.
			if (isSetuped == true)
				return;

			Debug.Log(itemCount.ToString());

			var b = obj.GetComponentInChildren<MiniGameBannerIcon>();
			b.UpdateItem(itemCount);

			m_IconList.Add(b);
		}

#endregion

}
