/*
 * Keeps one instance per interface part, keyed by the part enum's name, loading plain parts from
 * Resources and event-themed global menus and headers from downloaded bundles. LoadUIParts returns
 * a cached entry when one exists; otherwise it builds the part, either synchronously or through a
 * coroutine whose callback copies a bundle template and adds the list entry. Bundle templates stay
 * under this manager in EventMenu and EventHedaer and are copied on each open, while EventPopup is
 * used as loaded; DestroyUIPartsAssetBundle drops them and unloads unused assets. Parts are
 * removed at once or flagged and later destroyed by RemoveUIParts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core.Scene;

public class UIPartsManager : Core.Base.CachedMonoSingleton<UIPartsManager> {
	[Serializable]
	class Prefabs
	{

	}
	
	[SerializeField] Prefabs prefabs = null;
	
	/// <summary>
	/// Pairs a live part with the enum name it is looked up by; RemoveFlag marks it for the next
	/// RemoveUIParts pass and is cleared if the part is requested again before that pass.
	/// </summary>
	class UIPartsListClass
	{
		public bool RemoveFlag { get; private set; }
		public UIPartsBase PartsData;
		public string Name;

		public UIPartsListClass( string Name ,UIPartsBase PartsData )
		{
			this.Name = Name;
			this.PartsData = PartsData;
		}
		public void			SetDeleteFlag() { RemoveFlag = true; }
		public void			RemoveDeleteFlag() { RemoveFlag = false; }
	}
	//! 管理中のUIパーツ所
	List<UIPartsListClass>	loadUIList = new List<UIPartsListClass>();

	//イベント領域を切り替えを考慮しclassにして保存しています
	public class PopImageClass{
		public int EventId;
		public Sprite PopUpSprite;
	}

	/// <summary>
	/// Objects loaded from bundles, parented under this manager; shown menus and headers are copies
	/// of the first two, while the popup object is read directly for its sprite.
	/// </summary>
	public UIEventGrobalMenu EventMenu;
	public UIEventHeader EventHedaer;
	public GameObject EventPopup;
	int EventPopupId;

	/// <summary>
	/// Normal takes the plain Resources prefab; EventTypeA uses EventManager's current event and
	/// EventTypeB uses EventManagerTypeB's, each prefixing its resource_name to the bundle name.
	/// </summary>
	public enum GrobalType {
		Normal = 0,
		EventTypeA,
		EventTypeB,
	}

	//--------------------------
	/// <summary>
	/// 初期化..
	/// </summary>
	protected override void OnInitialize()
	{
	}

	//------------------------------
	//! 最初当たりに..
	private void		Update()
	{
		
	}
	//-------------------------
	/// <summary>
	/// UIパーツのロード..
	/// </summary>
	/// <returns>The UI parts.</returns>
    public UIPartsBase		LoadUIParts( UIPartsList.eUIParts parts ,GrobalType GType = GrobalType.Normal, Action<UIPartsBase> EndAction = null)
	{
		UIPartsBase				createBase = null;

		// A cached part is revived by clearing its delete flag, so a part flagged by
		// DestroyUIParts but not yet swept survives. When EndAction is given, the part goes to the
		// callback and null is returned.
		UIPartsListClass a = GetCheckLoadParts( parts );
		if( a != null )
		{
			a.RemoveDeleteFlag();
			if(EndAction != null){
				EndAction(a.PartsData);
				return null;
			}
			return a.PartsData;
		}

		// IsList is cleared on the coroutine paths because their callbacks add the entry once the
		// part exists; adding it here would store createBase while it is still unset.
		bool IsList = true;

		// 以下、個別のメソッドに対して、共通部分の処理を済ませています。
		// なので、各メソッドでは必ずUIPartsBase型のものを返却して下さい。
		if(parts == UIPartsList.eUIParts.UIGrobalMenu)
		{
			EventManager.instance.Init();
			switch (GType) {
			case (GrobalType.Normal):
				createBase = LoadUIPartsDefault(parts);
				break;
			case (GrobalType.EventTypeA):
				IsList = false;
				string AResouceId = EventManager.instance.GetEventData ().resource_name;
				// StartCoroutine runs LoadEventGrobalMenu up to its first yield, so when the
				// bundle and template are already present the callback runs at once and createBase
				// is set before returning; otherwise this returns null and the part reaches the
				// caller only through EndAction.
				StartCoroutine(LoadEventGrobalMenu(AResouceId, () => {
					createBase = OpenEventGrobalMenu();
					loadUIList.Add( new UIPartsListClass( parts.ToString() ,createBase ) );
					if(EndAction != null){
						EndAction(createBase);
					}
				}));
				break;
			case (GrobalType.EventTypeB):
				IsList = false;
				// If the event chosen here fails CheckEvent, the plain menu is loaded by a
				// recursive Normal call and returned directly.
				int OptionId = EventManagerTypeB.instance.CheckEventOptionMoveGrobalMenu();                   //プライオリティが高いイベント
				bool Jadge = EventManagerTypeB.instance.CheckEvent(OptionId);//現在プライオリティが最も高いイベントが受領済みかどうか
				if(!Jadge){
					UIPartsBase normalBase = LoadUIParts(parts, GrobalType.Normal);
					if(EndAction != null){
						EndAction(normalBase);
					}
					return normalBase;
				}
				string BResouceId = EventManagerTypeB.instance.GetEventData ().resource_name;
				StartCoroutine(LoadEventGrobalMenu(BResouceId, () => {
					createBase = OpenEventGrobalMenu();
					loadUIList.Add( new UIPartsListClass( parts.ToString() ,createBase ) );
					if(EndAction != null){
						EndAction(createBase);
					}
				}));
				break;
			default:
				createBase = LoadUIPartsDefault(parts);
				break;
			}
		}
		else if(parts == UIPartsList.eUIParts.UIEventHeader)
		{
			EventManager.instance.Init();
			switch (GType) {
			case (GrobalType.Normal):
				// Debug.Assert only logs, so the plain header prefab is still loaded.
				Debug.Assert(false, "存在しない状態");
				createBase = LoadUIPartsDefault (parts);
				break;
			case (GrobalType.EventTypeA):
				IsList = false;
				string AResouceId = EventManager.instance.GetEventData ().resource_name;
				// Same timing as the menu path: the header copy is created once the EventCommon
				// bundle template is ready.
				StartCoroutine(LoadEventHeader(AResouceId, () => {
					createBase = CreateEventHeader();
					loadUIList.Add( new UIPartsListClass( parts.ToString() ,createBase ) );
					if(EndAction != null){
						EndAction(createBase);
					}
				}));
				break;
			// EventTypeB headers use the plain Resources prefab and are listed synchronously.
			case (GrobalType.EventTypeB):
				createBase = LoadUIPartsDefault(parts);
				break;
			default:
				createBase = LoadUIPartsDefault(parts);
				break;
			}
		}
		else
		{
			createBase = LoadUIPartsDefault( parts );
		}
		if (IsList) {
			loadUIList.Add( new UIPartsListClass( parts.ToString() ,createBase ) );
		}
		return createBase;
    }
	//! デフォルトのUIパーツのロード作成
	UIPartsBase				LoadUIPartsDefault( UIPartsList.eUIParts parts )
	{
		string					path;
		GameObject		loadObject;
		GameObject		createObject;
		UIPartsBase createBase;

		// Each call creates a new instance without consulting loadUIList; callers add the entry.
		path = UIPartsList.GetUIPartsPath( parts );
		loadObject = Resources.Load( path ) as GameObject;
		DebugCommon.ASSERT (loadObject != null, "Not load prefab as " + path);
		createObject = Instantiate( loadObject ) as GameObject;
		createBase = createObject.GetComponent<UIPartsBase>();
		DebugCommon.ASSERT (createBase != null, "UIPartsBase not attach script.");

		// The part is parented to the app's UI scene root and reset to zero offset and size delta
		// relative to its anchors, at unit scale.
		createBase.cachedRectTransform.SetParent(Core.Base.CachedMonoSingleton<AppManager>.instance.UI.Scene);
		createBase.cachedRectTransform.localPosition = Vector3.zero;
		createBase.cachedRectTransform.localScale = Vector3.one;
		createBase.cachedRectTransform.sizeDelta = Vector2.zero;
		createBase.cachedRectTransform.anchoredPosition = Vector2.zero;

		return createBase;
	}
	//-------------------------
	/// <summary>
	/// UIパーツの削除..
	/// </summary>
	/// <param name="parts">Parts.</param>
	/// <param name="Immediate">If set to <c>true</c> immediate.</param>
	public void				DestroyUIParts( UIPartsList.eUIParts parts, bool Immediate=false )
	{
		UIPartsListClass a = GetCheckLoadParts(parts);
		if( a == null )
			return;
		// Immediate removes the entry and destroys the object. Otherwise the part only gets the
		// delete flag and stays listed, visible and returned by GetUIParts until RemoveUIParts
		// runs.
		if(Immediate) {
         	bool Check = loadUIList.Remove(a);
            Destroy (a.PartsData.gameObject);
		} else {
            a.SetDeleteFlag();
        }
	}
	//-------------------------
	/// <summary>
	/// アセットバンドルの解放処理
	/// </summary>
	public void DestroyUIPartsAssetBundle( UIPartsList.eUIParts parts ){
		// Destroys the bundle templates, not the copies held in loadUIList. The header branch also
		// drops EventPopup because it comes from the same EventCommon bundle. GC.Collect followed
		// by UnloadUnusedAssets lets assets no longer referenced by the destroyed templates be
		// freed.
		if (parts == UIPartsList.eUIParts.UIGrobalMenu 
			&& EventMenu != null) {
			DestroyImmediate (EventMenu.gameObject);
			System.GC.Collect ();
			Resources.UnloadUnusedAssets (); 
			EventMenu = null;
		}else if(parts == UIPartsList.eUIParts.UIEventHeader
			&& EventHedaer != null)
		{
			EventHedaer.DestroyEventMenuPopupPrefab ();
			DestroyImmediate (EventHedaer.gameObject);
			if(EventPopup != null){
				DestroyImmediate (EventPopup.gameObject);
			}
			System.GC.Collect ();
			Resources.UnloadUnusedAssets (); 
			EventHedaer = null;
			EventPopup = null;
		}
	}

	//-------------------------
	/// <summary>
	/// 削除リストにあるUIパーツを削除.
	/// </summary>
	public void				RemoveUIParts()
	{
		// Walks backward so removing an entry does not shift entries not yet visited.
		for(int i=loadUIList.Count-1; i>=0; --i )
		{
			UIPartsListClass	a = loadUIList[i];
			if(a.RemoveFlag)
			{
				Destroy( a.PartsData.gameObject);
				loadUIList.Remove(a);
			}
		}
	}
	//-------------------------
	/// <summary>
	/// 指定したUIパーツがロード済みか.
	/// </summary>
	/// <returns><c>true</c>, if load UI parts was ised, <c>false</c> otherwise.</returns>
	/// <param name="parts">Parts.</param>
	public bool				IsLoadUIParts( UIPartsList.eUIParts parts )
	{
		// Flagged parts still count as loaded until RemoveUIParts sweeps them.
		UIPartsListClass	a = GetCheckLoadParts( parts );
		if( a != null )	return true;
		return false;
	}
	//---------------------------
	/// <summary>
	/// 当てはまるUIパーツデータを返却..
	/// </summary>
	/// <returns>The check load parts.</returns>
	/// <param name="parts">Parts.</param>
	UIPartsListClass		GetCheckLoadParts( UIPartsList.eUIParts parts )
	{
        // Lookup is by enum name and returns the first match, or null.
        return loadUIList.Find( a => a.Name == parts.ToString());
	}
	//---------------------------
	/// <summary>
	/// ロード済みのUIPartsを取得..
	/// </summary>
	/// <returns>The UI parts.</returns>
	/// <param name="parts">Parts.</param>
	public UIPartsBase		GetUIParts( UIPartsList.eUIParts parts )
	{
        UIPartsListClass a = loadUIList.Find( x => x.Name == parts.ToString());
        if( a == null ) return null;
		return a.PartsData;
	}

	//--------------イベント用拡張

	public IEnumerator LoadEventGrobalMenu(string ResouceId, Action EndAction = null){
		Debug.Log("LoadAssetBundle.instance.LoadedCount : " + LoadAssetBundle.instance.LoadedCount);
		// The template is reused only when CheckAssetBundleLoad reports the EventGrobalMenu bundle
		// as loaded; otherwise any old template is discarded and the prefab is loaded again.
		if (!LoadAssetBundle.instance.CheckAssetBundleLoad (ResouceId + "EventGrobalMenu")) {
			Debug.Log("EventMenu : " + EventMenu);
			DestroyUIPartsAssetBundle (UIPartsList.eUIParts.UIGrobalMenu);
		} else if(EventMenu != null && EventMenu.gameObject != null){
			EndAction ();
			yield break;
		}
		// The connecting indicator stays up until the load callback hides it. The frame yield
		// means the load starts on the next frame, after StartCoroutine has returned.
		SceneAccessoryManager.instance.ShowConnecting (-1);
		yield return null;
		AssetBundleManager.instance.LoadPrefab (ResouceId + "EventGrobalMenu", "UIEventGrobalMenu", (menu) =>
		{
			// The loaded object becomes the template, kept under this manager; its EventBtn is
			// reset so that copies start at their anchors.
			EventMenu = menu.GetComponent<UIEventGrobalMenu>();
			EventMenu.transform.SetParent(this.transform);
			EventMenu.EventBtn.transform.localPosition = Vector3.zero;
			EventMenu.EventBtn.transform.localScale = Vector3.one;
			EventMenu.EventBtn.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			EventMenu.EventBtn.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
			SceneAccessoryManager.instance.HideConnecting ();
			EndAction();
		});
	}

	public UIPartsBase OpenEventGrobalMenu(){
		if (EventMenu == null) {
			return null;
		}
		// A copy of the template is nested into the event_btn_mypageBase child of a freshly loaded
		// plain global menu; SetParent with false keeps the zeroed local values relative to that
		// child.
		GameObject EventMenuBase = Instantiate(EventMenu.gameObject) as GameObject;
		UIPartsBase GrobalMenuBase = LoadUIPartsDefault(UIPartsList.eUIParts.UIGrobalMenu);
		DebugCommon.ASSERT (GrobalMenuBase != null, "UIPartsBase not attach script.");
		EventMenuBase.transform.localPosition = Vector3.zero;
		EventMenuBase.transform.localScale = Vector3.one;
		EventMenuBase.transform.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
		EventMenuBase.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		EventMenuBase.transform.SetParent(GrobalMenuBase.transform.FindChild ("event_btn_mypageBase"),false);
		// The plain menu's UIGrobalMenu gets a reference to the nested copy, not to the template.
		GrobalMenuBase.GetComponent<UIGrobalMenu>().EventMenu = EventMenuBase.GetComponent<UIEventGrobalMenu>();
		EventMenuBase.gameObject.SetActive (true);
		GrobalMenuBase.gameObject.SetActive (true);
		return GrobalMenuBase;
	}

	//---------------------

	public IEnumerator LoadEventHeader(string ResouceId, Action EndAction = null){
		// Same reuse rule as the menu, checked against the EventCommon bundle; a missing bundle
		// first drops the header template and EventPopup.
		if (!LoadAssetBundle.instance.CheckAssetBundleLoad (ResouceId + "EventCommon")) {
			Debug.Log("EventMenu : " + EventMenu);
			DestroyUIPartsAssetBundle (UIPartsList.eUIParts.UIEventHeader);
		} else if(EventHedaer != null && EventHedaer.gameObject != null){
			EndAction ();
			yield break;
		}
		SceneAccessoryManager.instance.ShowConnecting (-1);
		yield return null;
		AssetBundleManager.instance.LoadPrefab (ResouceId + "EventCommon", "UIEventHeader", (menu) =>
			{
				// Kept as the template; headers that are shown are copies made by
				// CreateEventHeader.
				EventHedaer = menu.GetComponent<UIEventHeader>();
				EventHedaer.transform.SetParent(this.transform);
				SceneAccessoryManager.instance.HideConnecting ();
				EndAction();
			});
	}

	public UIPartsBase CreateEventHeader(){
		if (EventHedaer == null) {
			return null;
		}
		// Copies the template into the UI scene root with the same reset as LoadUIPartsDefault;
		// the template itself stays under this manager.
		GameObject EventMenuBase = Instantiate(EventHedaer.gameObject) as GameObject;
		UIPartsBase GrobalMenuBase = EventMenuBase.GetComponent<UIPartsBase>();
		DebugCommon.ASSERT (GrobalMenuBase != null, "UIPartsBase not attach script.");
		GrobalMenuBase.cachedRectTransform.SetParent(Core.Base.CachedMonoSingleton<AppManager>.instance.UI.Scene);
		GrobalMenuBase.cachedRectTransform.localPosition = Vector3.zero;
		GrobalMenuBase.cachedRectTransform.localScale = Vector3.one;
		GrobalMenuBase.cachedRectTransform.sizeDelta = Vector2.zero;
		GrobalMenuBase.cachedRectTransform.anchoredPosition = Vector2.zero;
		GrobalMenuBase.gameObject.SetActive (true);
		return GrobalMenuBase;
	}

	//-----------------

    /// <summary>
    /// エリア変更すると呼び出されるポップアップ
    /// </summary>
    /// <param name="Eventid"></param>
    public void GetPopupImage(int Eventid, Action<Sprite, OptionPopUpImage> EndAct)
    {
        // Event id 0 means no popup, so the callback gets two nulls.
        if (Eventid == 0)
        {
            EndAct(null, null);
            return;
        }
        // A popup that is already loaded is reused when its Image has a sprite; a bundle is
        // consulted only otherwise.
        if (EventPopup != null && EventPopup.gameObject != null && EventPopupId == Eventid)
        {
            Sprite spr = EventPopup.GetComponent<UnityEngine.UI.Image>().sprite;
            OptionPopUpImage optionobj = EventPopup.GetComponent<OptionPopUpImage>();
            if(spr != null){
                EndAct(spr,optionobj);
                return;
            }
        }
        string ResouceId = null;
        // The resource name comes from whichever manager's current event has this id, with
        // EventManager checked first; no match gives two nulls.
        CIMstEvent data = EventManager.instance.GetEventData();
        if (data.id == Eventid)
        {
            ResouceId = data.resource_name;
        }
        else
        {
            CIMstEvent dataB = EventManagerTypeB.instance.GetEventData();
            if (dataB.id == Eventid)
            {
                ResouceId = dataB.resource_name;
            }
        }

        if (ResouceId == null)
        {
            EndAct(null, null);
            return;
        }

        // The old popup is destroyed before the new one loads from the EventCommon bundle. The
        // loaded object itself becomes EventPopup under this manager, and its Image sprite and
        // OptionPopUpImage are passed on.
        if (EventPopup != null)
        {
            DestroyImmediate(EventPopup);
        }
        AssetBundleManager.instance.LoadPrefab(ResouceId + "EventCommon", "PopUpImage", (menu) =>
        {
            SceneAccessoryManager.instance.HideConnecting();
            EventPopup = menu;
            EventPopupId = Eventid;
            EventPopup.transform.SetParent(this.transform);
            Sprite spr = EventPopup.GetComponent<UnityEngine.UI.Image>().sprite;
            OptionPopUpImage optionobj = EventPopup.GetComponent<OptionPopUpImage>();
            EndAct(spr,optionobj);
        });
    }
}
