/*
 * Builds the album's character tab strip at start and tracks which tab is selected. Six tabs are
 * instantiated under the TabList child: the first five get character ids 1 to 5 and an icon each,
 * and the sixth gets id 0, the text "other" and no face. The tab whose id equals
 * AlbumMainManager.NowTab starts highlighted. album_btn_tab presses go through TabEvent, which
 * swaps the highlight and then calls the main manager's AlbumEvent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// AlbumTabのコントロールを行う
/// </summary>
public class AlbumTabManager : MonoBehaviour
{
	/// <summary>
	/// タブの数
	/// </summary>
	private const int TabCount = 6;
	private const string stringother = "other";

	public GameObject AlbamTabPrefab;
	public Sprite Icon1;
	public Sprite Icon2;
	public Sprite Icon3;
	public Sprite Icon4;
	public Sprite Icon5;
	public Sprite ImageBlack;
	public Sprite ImageWhite;

	/// <summary>
	/// AlbumMainManager
	/// </summary>
	private AlbumMainManager AlbumManager;
	/// <summary>
	/// 選択するCharaId
	/// </summary>
	public int SelectTab;
	/// <summary>
	/// 現在のキャラID
	/// </summary>
	public int NowTab;
	/// <summary>
	/// 選択オブジェクト
	/// </summary>
	public Transform SelectObject;
	/// <summary>
	/// 現在のオブジェクト
	/// </summary>
	private Transform NowObject;
	/// <summary>
	/// アイコンリスト
	/// </summary>
	private Sprite[] IconList = new Sprite[TabCount-1];
	/// <summary>
	/// GroupingキャラIDリスト
	/// </summary>
	private int[] CharacterIdList = new int[]{1,2,3,4,5,0}; 

	/// <summary>
	/// 開始タブ
	/// </summary>
	private int StartTab;

	private CUser cUser;

	// Use this for initialization
	private void Start ()
	{
		AlbumManager = GameObject.Find("MainBase").transform.GetComponent<AlbumMainManager>();
		StartTab = AlbumManager.NowTab;

		Debug.Log("StartTab : " + StartTab);

		// アイコンセット
		SetIcon();

		// The loop index doubles as the icon index, and IconList holds only TabCount-1 = 5
		// sprites, so index 5 must take the "other" branch.
		for (int i = 0; i < TabCount; i++)
		{
			// TabPrefabの生成配置
			GameObject AlbumTab = Instantiate(AlbamTabPrefab) as GameObject;
			// TabListの子オブジェクトに配置
			AlbumTab.transform.SetParent(transform.FindChild("TabList"));
			// 6つ目のタブはother
			if (i == 5)
			{
				AlbumTab.transform.FindChild("Text").GetComponent<Text>().text = stringother;
				AlbumTab.transform.FindChild("Face").gameObject.SetActive(false);
			}
			else
			{
				AlbumTab.transform.FindChild("Face").GetComponent<Image>().sprite = 
					IconList[i];
			}
			// 配置するオブジェクトにNoをつける
			AlbumTab.transform.name = AlbumTab.transform.name + i;
			AlbumTab.transform.localScale = new Vector3(1,1,1);
			AlbumTab.transform.localPosition = new Vector3(0,0,0);
			// IPointerUpとIPointerDownを持ったスクリプトの追加
			AlbumTab.AddComponent<AlbumPointChecker>().AlbumMainManager = AlbumManager;

			// The prefab must already carry album_btn_tab; it receives the character id and the
			// manager it checks before a switch.
			album_btn_tab alb = AlbumTab.GetComponent<album_btn_tab>();
			// CharaIdを設定
			alb.CharacterId = CharacterIdList[i];
			// AlbumMainManagerを設定
			alb.AlbumManager = AlbumManager;

			// If StartTab matches none of 1 to 5 or 0, no tab is highlighted and NowObject stays
			// null.
			if(CharacterIdList[i] == StartTab)
			{
				SelectTab = alb.CharacterId;
				SelectObject = AlbumTab.transform;
				NowTab = SelectTab;
				NowObject = SelectObject;
				alb.SetImage(ImageWhite);
				alb.ChangeColor(album_btn_tab.TxtColor.white);
			}
			else
			{
				alb.SetImage(ImageBlack);
				alb.ChangeColor(album_btn_tab.TxtColor.black);
			}
		}
	}

	/// <summary>
	/// アイコンセット
	/// </summary>
	private void SetIcon()
	{
		IconList[0] = Icon1;
		IconList[1] = Icon2;
		IconList[2] = Icon3;
		IconList[3] = Icon4;
		IconList[4] = Icon5;
	}

	private void Update ()
	{
		
	}

	/// <summary>
	/// タブ押下時の処理
	/// </summary>
	/// <param name="CharacterId">Character identifier.</param>
	/// <param name="Tab">Tab.</param>
	public void TabEvent (int CharacterId, Transform Tab)
	{
		// album_btn_tab calls this only for a tab different from NowTab, so the old and new
		// objects differ; recolouring the old one black and then the new one white leaves one
		// white tab.
		SelectTab = CharacterId;
		SelectObject = Tab;

		// 現オブジェクトを黒に変更
		NowObject.GetComponent<album_btn_tab> ().SetImage (ImageBlack);
		NowObject.GetComponent<album_btn_tab> ().ChangeColor(album_btn_tab.TxtColor.black);
		
		// 選択オブジェクトを白に変更
		SelectObject.GetComponent<album_btn_tab> ().SetImage (ImageWhite);
		SelectObject.GetComponent<album_btn_tab> ().ChangeColor(album_btn_tab.TxtColor.white);
		
		// 現在のタブとオブジェクトを選択したタブを代入
		NowTab = SelectTab;
		NowObject = SelectObject;
		
		// AlbumEvent runs last, after NowTab and NowObject already hold the newly pressed tab.
		AlbumManager.AlbumEvent();

	}
}
