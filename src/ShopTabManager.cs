/*
 * Builds the shop's horizontally scrolling row of genre tabs, one per entry in
 * ShopItemManager.GenreList, highlights the selected tab and keeps it in view. Start finds the
 * scene objects and builds the tabs with Init, then a coroutine waits for the scene to report its
 * canvas width, which ChangeTab needs for scrolling. Selection is tracked as the genre id and
 * GameObject name of the new and old tab. A caller sets NewGenre and NewButtonName, then calls
 * ChangeTab, which swaps the highlight and writes the group id to ShopItemManager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Core.Base;


public class ShopTabManager : MonoBehaviour {
	private const float TabSizeAvatar = 145f;

	public enum TxtColor
	{
		white,
		black
	}

	public float CanvasSize;

	private GameObject ScrollItem;
	private ShopItemManager ShopItemManager;
	private ScrollRect Scroll;

	/// <summary>
	/// Width of one tab, used to turn a tab index into a scroll offset; it is raised to
	/// TabSizeAvatar when the shop type is avatar.
	/// </summary>
	private float TabSize = 115f;

	public int NewGenre;
	public int OldGenre;
	private string OldButtonName;
	public string NewButtonName;

	public GameObject TabPrefab;
	public Sprite ImageBlack;
	public Sprite ImageWhite;

	public bool ResetFlg;

	public string[] GenreList;

	// Use this for initialization
	void Start () {
		ScrollItem = GameObject.Find ("ScrollItem");
		ShopItemManager = GameObject.Find ("ItemManager").GetComponent<ShopItemManager> ();
		Scroll = transform.Find ("Scroll").GetComponent<ScrollRect> ();
		Init ();
		StartCoroutine (SetScrollSize ());
	}

	/// <summary>
	/// Polls once per frame until the scene reports a nonzero size. In any other scene, CanvasSize
	/// keeps its inspector value.
	/// </summary>
	private IEnumerator SetScrollSize(){
		if (SceneManager.instance.getNowScene ().name == "08_ShopInterior") {
			ShopInteriorScene scene = GameObject.Find ("08_ShopInterior").GetComponent<ShopInteriorScene>();
			while(scene.size == 0){
				yield return null;
			}
			CanvasSize = scene.size;
		} else if (SceneManager.instance.getNowScene().name == "08_ShopAvatar") {
			ShopAvatarScene scene = GameObject.Find ("08_ShopAvatar").GetComponent<ShopAvatarScene>();
			while(scene.size == 0){
				yield return null;
			}
			CanvasSize = scene.size;
		}
	}

	public void Init(){
		int length = ShopItemManager.GenreList.Length;

		for (int i = 0; i < length; i++) {
			GameObject TabObj = Instantiate (TabPrefab) as GameObject;
			TabObj.transform.SetParent (ScrollItem.transform);
			// Appending the index gives each tab a distinct name, and ChangeTab looks tabs up by
			// that name.
			TabObj.name = TabObj.name + i;
			TabObj.transform.FindChild ("Txt_ItemTab").GetComponent<Text> ().text = ShopItemManager.GenreList [i];
			TabObj.transform.localPosition = new Vector3 (0, 0, 0);
			TabObj.transform.localScale = new Vector3 (1, 1, 1);
			ScrollItem.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;


			shop_btn_itemtab itemtab = TabObj.GetComponent<shop_btn_itemtab> ();

			// GenreIndexList is read in parallel with GenreList, so it needs an entry for every
			// index of GenreList.
			itemtab.GroupId = ShopItemManager.GenreIndexList [i];
			itemtab.ShopItemManager = ShopItemManager;

			if(ShopItemManager.GetNowType() == global::shop_type.avator){
				TabSize = TabSizeAvatar;
				TabObj.GetComponent<LayoutElement>().minWidth = TabSize;
			}

			// The tab whose group id is 0 starts out selected and becomes both the old and the new
			// tab.
			if (itemtab.GroupId == 0) {
				itemtab.SetImage (ImageWhite);
				itemtab.ChangeColor (shop_btn_itemtab.TxtColor.black);

				OldGenre = itemtab.GroupId;
				NewGenre = itemtab.GroupId;
				OldButtonName = TabObj.gameObject.name;
				NewButtonName = TabObj.gameObject.name;
				ShopItemManager.GroupId = NewGenre;
			}
		}
		
	}

	/// <summary>
	/// Expects NewGenre and NewButtonName to already name the tapped tab. After the swap, the old
	/// and new fields refer to the same tab, ready for the next change.
	/// </summary>
	public void ChangeTab(){


		shop_btn_itemtab NewType = GameObject.Find (NewButtonName).GetComponent<shop_btn_itemtab>();
		NewType.SetImage (ImageWhite);
		NewType.ChangeColor (shop_btn_itemtab.TxtColor.black);
		shop_btn_itemtab OldType = GameObject.Find (OldButtonName).GetComponent<shop_btn_itemtab>();
		OldType.SetImage (ImageBlack);
		OldType.ChangeColor (shop_btn_itemtab.TxtColor.white);
		OldGenre = NewGenre;
		OldButtonName = NewButtonName;

		ShopItemManager.GroupId = OldGenre;

		for (int i = 0; i < ShopItemManager.GenreIndexList.Length; i++) {
			if (NewGenre == ShopItemManager.GenreIndexList [i]) {
				Vector3 pos = ScrollItem.transform.GetComponent<RectTransform> ().anchoredPosition;



				// Example with TabSize 115: tab 3 starts at offset -345, so a pos.x of -400 snaps
				// to -345 to show its left edge. With CanvasSize 500 and pos.x 0, tab 4 ends at
				// 575, which is past 500, so pos.x becomes 500 - 460 - 115 = -75 and its right
				// edge lines up with the canvas edge.
				if (pos.x < i * -TabSize) {
					pos.x = i * -TabSize;
					ScrollItem.transform.GetComponent<RectTransform> ().anchoredPosition = pos;
				} else if (CanvasSize + -pos.x < (i + 1) * TabSize) {
					pos.x = CanvasSize - i * TabSize - TabSize;
					ScrollItem.transform.GetComponent<RectTransform> ().anchoredPosition = pos;
				}
			}
		}
		
	}

	/// <summary>
	/// ResetFlg lets other code ask for a scroll reset, which runs on the next Update.
	/// </summary>
	void Update(){
		if (ResetFlg) {
			ResetFlg = false;
			ResetPosition ();
		}
	}

	public void ResetPosition(){
		ScrollItem.transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Stops the scroll's momentum, then destroys every tab under ScrollItem at once rather than at
	/// the end of the frame, so they are gone before any later code in the same frame runs.
	/// </summary>
	public void DestroyTab(){
		Scroll.velocity = Vector2.zero;
		shop_btn_itemtab[] tabs = ScrollItem.GetComponentsInChildren<shop_btn_itemtab>();
		int length = tabs.Length;
		for (int i = 0; i < length; i++) {
			DestroyImmediate (tabs [i].gameObject);
		}
	}
}
