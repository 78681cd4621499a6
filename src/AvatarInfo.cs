/*
 * Records which item id is worn on each layer Transform of an avatar, and decides when default
 * clothing must be put back on. Start picks the base type from the object name and fetches the
 * default clothing list from AvatarManager. StartChange opens a change session: it clears the
 * per-session state, loads default layer names through GetDefaultList and then runs the callback.
 * During the session, CheckDefault simulates an equip or unequip on a name-keyed copy and asks
 * AvatarManager to apply any default clothing whose layers would all be empty. EndChange closes
 * the session, and CheckDefault does nothing until the next StartChange.
 */
using Core.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AvatarInfo : MonoBehaviour
{
    //! アバターのタグ
    /*-----------------------*
    * @param eTag_Avatar
    *------------------------*/
    public AvatarManager.eBaseType AvatarType = AvatarManager.eBaseType.male;

	//! アバターのセット情報
	/*-----------------------*
	* @param AvatarSetItem
	*------------------------*/
	private Dictionary<Transform, string> AvatarSetItem = new Dictionary<Transform, string>();

	/*-----------------------------------------*
	* @brief  初期化
	* @param  なし
	* @retval なし
	*------------------------------------------*/
	void Start()
    {
        AvatarSetItem = new Dictionary<Transform, string>();
        DefalutList = new List<UserStandResource.UserStandResourceData.DefaultClothing>();

		// Only an object named exactly "female(Clone)" counts as female; any other name falls
		// through to male.
		if (this.transform.name == "female(Clone)")
		{
			AvatarType = AvatarManager.eBaseType.female;
			// The female defaults drop entries whose type string is "2"; the male list is used
			// unfiltered.
			DefalutList = MonoSingleton<AvatarManager>.instance.GetFemaleDefalut().FindAll(item => item.type != 2.ToString());
		}
		else
		{
			AvatarType = AvatarManager.eBaseType.male;
			DefalutList = MonoSingleton<AvatarManager>.instance.GetMaleDefalut();
		}
    }

	/*-----------------------------------------*
	* @brief  着せ替え情報を取得
	* @param  なし
	* @retval なし
	*------------------------------------------*/
	public Dictionary<Transform, string> GetAll()
	{
		// Returns the live dictionary itself, so changes made by the caller alter this component's
		// state.
		return AvatarSetItem;
	}

	/*-----------------------------------------*
	* @brief  idを取得
	* @param  なし
	* @retval なし
	*------------------------------------------*/
	public List<string> GetId()
	{
		var temp = new List<string>();
		// An id worn on several layers appears once per layer.
		foreach (var obj in AvatarSetItem)
		{
			temp.Add(obj.Value);
		}
		return temp;
	}

	/*-----------------------------------------*
	* @brief  id存在チェック
	* @param  なし
	* @retval なし
	*------------------------------------------*/
	public bool CheckId(string id)
	{
		foreach (var obj in AvatarSetItem)
		{
			if (obj.Value == id)
			{
				return true;
			}
		}
		return false;
	}

	/*-----------------------------------------*
	* @brief  装備する
	* @param  _id	装備情報,	_tranceform	レイヤー
	* @retval なし
	*------------------------------------------*/
	public void CastOnAvatar(string Id, Transform Layer)
    {
		// 既にセットされているアイテムを捜索
		string temp = null;
        // A Transform can be a key only once, so at most one previous id is found.
        foreach (var obj in AvatarSetItem)
        {
            if (obj.Key == Layer)
            {
                temp = obj.Value;
            }
        }

        // もしあった場合それの装備を外す
        if (temp != null)
        {
            // The old id is cleared from every layer that holds it, with their sprites set to
            // null, before the new id is recorded. Only the id is stored here; no sprite is
            // assigned.
            CastOffAvatar(temp);
			// Items replaced while default clothing is being applied are not added to
			// AutoRemoveItemList.
			if (!DefaultFlg)
            {
				AutoRemoveItem(temp);
            }
        }

		// 装備する
		AvatarSetItem[Layer] = Id;
    }

	/*-----------------------------------------*
	* @brief  装備を外す
	* @param  _id	装備情報
	* @retval なし
	*------------------------------------------*/
	public bool CastOffAvatar(string Id)
    {
		// 一致するものを捜索
		var temp = new List<Transform>();
		// Keys are collected first and removed afterwards, because removing entries while
		// enumerating a Dictionary throws InvalidOperationException.
		foreach (var obj in AvatarSetItem)
		{
			if (obj.Value == Id)
			{
				temp.Add(obj.Key);
			}
		}

		// なかった場合終了
		if (temp.Count == 0)
		{
			return false;
		}

		// あった場合削除
		temp.ForEach(trans => {
			AvatarSetItem.Remove(trans);
			// Each layer is expected to carry a SpriteRenderer.
			trans.GetComponent<SpriteRenderer>().sprite = null;
		});

		return true;
    }

	/*-----------------------------------------*
	* @brief  装備情報のコピーを取得
	* @param  なし
	* @retval なし
	*------------------------------------------*/
	public Dictionary<string, string> MakeCopy()
    {
		Dictionary<string, string> retunValue = new Dictionary<string, string>();
        foreach (var obj in AvatarSetItem)
        {
			// The copy is keyed by Transform name, so two layers with the same name collapse into
			// one entry.
			retunValue[obj.Key.name] = obj.Value;
		}

		return retunValue;
    }

	public bool CheckDefault(AvatarItemSpriteContainer avatarData, string Id, int type, Action EndAction = null)
	{
		bool returnFlg = false;

		// EndFlg starts true, so this returns false until StartChange clears it.
		if (!EndFlg)
		{
			returnFlg = CheckDefaultMain(avatarData, Id, type, EndAction);
		}

		return returnFlg;
	}

	private bool CheckDefaultMain(AvatarItemSpriteContainer avatarData, string Id, int type, Action EndAction = null)
    {
		bool returnFlg = false;

		Dictionary<string,string> CopySetItem = new Dictionary<string, string>();

		CopySetItem = MakeCopy();

		// A type of 1 simulates equipping Id on every layer named in avatarData; any other value
		// simulates removing Id.
		if(type == 1)
		{
			foreach (var data in avatarData.Sprites.itemData)
			{
				CopySetItem = CopyCastOnAvatar(Id, data.name, CopySetItem);
			}
		}
		else
		{
			foreach (var data in avatarData.Sprites.itemData)
			{
				CopySetItem = CopyCastOffAvatar(Id, CopySetItem);
			}
		}

		// Example: a default of type "0" whose recorded layers are "top" and "bottom" is applied
		// only if the copy holds neither key. If either key is still present, it is skipped. A
		// type with no recorded layers leaves NullFlg true, so that default is always applied.
		DefalutList.ForEach(obj =>
		{
			bool NullFlg = true;

			var findLayer = DefaultLayerList.FindAll(item => item.Type == obj.type);

			findLayer.ForEach(obj2 => {
				foreach (KeyValuePair<string, string> pair in CopySetItem)
				{
					if (pair.Key == obj2.Layer)
					{
						NullFlg = false;
					}
				}
			});

			if (NullFlg)
			{
				DefaultFlg = true;
				// DefaultFlg is set first, so any CastOnAvatar that runs while it is set skips
				// AutoRemoveItem.
				MonoSingleton<AvatarManager>.instance.ChangeAvatar(obj.id.ToString(), AvatarType, this.gameObject, EndAction);
				returnFlg = true;
			}
		});

		return returnFlg;
    }

	/*-----------------------------------------*
	* @brief  装備情報のコピーに対して着せ替えする
	* @param  _id	装備情報,	_tranceform	レイヤー
	* @retval なし
	*------------------------------------------*/
	public Dictionary<string, string> CopyCastOnAvatar(string Id, string Layer, Dictionary<string, string> CopySetItem)
    {
        // 既にセットされているアイテムを捜索
        string temp = null;
        foreach (var obj in CopySetItem)
        {
            if (obj.Key == Layer)
            {
                temp = obj.Value;
            }
        }

        // もしあった場合それの装備を外す
        if (temp != null)
        {
            // Unlike CastOnAvatar, the copy versions touch no sprites and no AutoRemoveItemList.
            CopySetItem = CopyCastOffAvatar(temp, CopySetItem);
        }

        // 装備する
        CopySetItem[Layer] = Id;

        return CopySetItem;
    }

    /*-----------------------------------------*
	* @brief  装備情報のコピーに対して装備を外す
	* @param  _id	装備情報
	* @retval なし
	*------------------------------------------*/
    public Dictionary<string, string> CopyCastOffAvatar(string Id, Dictionary<string, string> CopySetItem)
    {
        // 一致するものを捜索
        var temp = new List<string>();
        foreach (var obj in CopySetItem)
        {
            if (obj.Value == Id)
            {
                temp.Add(obj.Key);
            }
        }

        // なかった場合終了
        if (temp.Count == 0)
        {
            return CopySetItem;
        }

        // あった場合削除
        temp.ForEach(trans => {
            // Mutates and returns the same dictionary that was passed in.
            CopySetItem.Remove(trans);
        });

		return CopySetItem;
    }

	/*-----------------------------------------*
	* @brief	デフォルトで登録されている着せ替えのレイヤーを取得する
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	public IEnumerator GetDefaultList()
	{ 
		// ここでyield しないと間に合わず、処理が飛ばされてしまう。意図的に間をあける
		yield return null;

		DefalutList.ForEach(obj =>
		{
			// The load completes through a callback; DefaultCount counts finished loads so
			// StartChange can wait on them.
			CachedMonoSingleton<AssetBundleManager>.instance.LoadAvatarData(obj.id.ToString(), DefalutavatarData => {
				foreach (var data in DefalutavatarData.Sprites.itemData)
				{
					DefaultLayerClass temp = new DefaultLayerClass();
					temp.Layer = data.name;
					temp.Type = obj.type;
					DefaultLayerList.Add(temp);
				}
				DefaultCount++;
			});
		});
	}

	/*-----------------------------------------*
	* @brief	着せ替え前のセッティング
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	public IEnumerator StartChange(Action EndAction = null)
	{
		AutoRemoveItemList.Clear();

		EndFlg = false;
		DefaultFlg = false;

		// ここでyield しないと間に合わず、処理が飛ばされてしまう。意図的に間をあける
		yield return null;

		Debug.Log(DefaultCount + " < " + DefalutList.Count);
		// Loading runs only while DefaultCount is below the list size, so after all loads finish,
		// later sessions skip it. An empty default list passes at once.
		if(DefaultCount < DefalutList.Count)
		{
			StartCoroutine(GetDefaultList());
			// Yields a frame at a time until every load callback has run.
			while (DefaultCount < DefalutList.Count)
			{
				yield return null;
			}
		}

		if (EndAction != null)
		{
			EndAction();
		}
	}

	public void EndChange()
	{
		EndFlg = true;
		DefaultFlg = false;
	}

	public bool GetChangeFlg()
	{
		return EndFlg;
	}

	/// <summary>
	/// Pairs a layer name with the type of the default clothing it belongs to.
	/// </summary>
	public class DefaultLayerClass
	{
		public string Layer { get; set; }
		public string Type { get; set; }
	}

	/*-----------------------------------------*
	* @brief	デフォルトのレイヤー情報
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	public List<DefaultLayerClass> DefaultLayerList = new List<DefaultLayerClass>();

	/// <summary>
	/// Ids replaced outside default application, kept without duplicates and cleared by
	/// StartChange.
	/// </summary>
	public List<string> AutoRemoveItemList = new List<string>();

	/*-----------------------------------------*
	* @brief	デフォルトデータ
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	private List<UserStandResource.UserStandResourceData.DefaultClothing> DefalutList;

	/*-----------------------------------------*
	* @brief	通常のロード中かどうか
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	private bool EndFlg = true;

	/*-----------------------------------------*
	* @brief	デフォルトのロード中かどうか
	* @param	なし
	* @retval	なし
	*------------------------------------------*/
	private bool DefaultFlg;

	/// <summary>
	/// Number of default clothing loads completed by GetDefaultList.
	/// </summary>
	private int DefaultCount;

	private void AutoRemoveItem(string Id)
	{
		// An id already listed is not added again.
		int findIndex = AutoRemoveItemList.FindIndex(item => item == Id);

		if (findIndex != -1)
		{
			return;
		}

		AutoRemoveItemList.Add(Id);
	}
}
