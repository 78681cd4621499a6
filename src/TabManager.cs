/*
 * Builds one tab per genre from UserItemManager.GenreList and tracks which one is highlighted.
 * Other code selects a tab by setting NewGenre and NewButtonName; Update notices the change,
 * whitens the new tab, darkens the previous one and records it. Raising ResetFlg returns to the
 * tab at index 1 and scrolls the strip back to its start.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tabの表示及びに、押した場合の色の変更を扱うスクリプト
/// </summary>
public class TabManager : MonoBehaviour
{
	
	public string NewGenre;
	private string OldGenre;
	
	//色を白にするか黒にするかに使うSpriteを呼び出す
	public GameObject TabPrefab;
	public Sprite ImageBlack;
	public Sprite ImageWhite;

	//今開いているページのボタンを指定
	public Transform NewButtonName;
	private Transform OldButtonName;

	public bool ResetFlg;

	//親オブジェクトを登録
	private GameObject ScrollItem;
	public GameObject ParentObject;

	//各ジャンルのリストの生成
	public string[] GenreList;

	void Start ()
	{
		//アイテムのリストを取得する。
		UserItemManager UserItemManager = GameObject.Find ("ItemManager").GetComponent<UserItemManager> ();
		int LIstCount = UserItemManager.GenreList.Length;
		GenreList = UserItemManager.GenreList;
		//オブジェクトの名前を指定
		ScrollItem = transform.FindChild ("Scroll/ScrollItem").gameObject;

		for (int i = 0; i < LIstCount; i++) {
			GameObject Items = Instantiate (TabPrefab)as GameObject;
			Items.transform.SetParent (ScrollItem.transform);
			// Appending the index makes names such as Btn_ItemTab(Clone)1 when the prefab is named
			// Btn_ItemTab, which is the name the reset in Update looks up.
			Items.name = Items.name + i;
			Items.transform.FindChild ("Txt_ItemTab").GetComponent<Text> ().text = UserItemManager.GenreList [i];	
	
			Items.transform.localPosition = new Vector3 (0, 0, 0);
			Items.transform.localScale = new Vector3 (1, 1, 1);
			
			Items.transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
			
			// The tab at index 1, not 0, starts selected, so GenreList needs at least two entries.
			if (i == 1) {
				btn_itemtab BtnItems = Items.GetComponent<btn_itemtab> ();
				BtnItems.SetImage (ImageWhite);
				BtnItems.ChangeColor (btn_itemtab.TxtColor.black);
				
				OldGenre = UserItemManager.GenreList [i];
				NewGenre = UserItemManager.GenreList [i];
				
				OldButtonName = Items.transform;
				NewButtonName = Items.transform;
			}
		}
		
	}
	
	void Update ()
	{
		// The highlight swap runs once per change; the new tab is whitened before the old one is
		// darkened.
		if (OldGenre != NewGenre) {
			
			btn_itemtab NewBtn_Image = NewButtonName.GetComponent<btn_itemtab> ();
			NewBtn_Image.SetImage (ImageWhite);
			NewBtn_Image.ChangeColor (btn_itemtab.TxtColor.black);
			
			btn_itemtab OldBtn_Image = OldButtonName.GetComponent<btn_itemtab> ();
			OldBtn_Image.SetImage (ImageBlack);
			OldBtn_Image.ChangeColor (btn_itemtab.TxtColor.white);
			
			OldGenre = NewGenre;
			OldButtonName = NewButtonName;
		}
		// The reset only sets NewGenre and NewButtonName; the highlight follows in the next
		// frame's comparison.
		if (ResetFlg) {
			ResetFlg = false;
			NewGenre = GenreList [1];
			NewButtonName = GameObject.Find ("Btn_ItemTab(Clone)1").transform;
			
			ResetPosition ();
		}
		
	}
	
	public void ResetPosition ()
	{
		ScrollItem.transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
	}
}
