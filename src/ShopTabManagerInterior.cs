/*
 * Builds the genre tab strip and keeps its highlight in step with the selected genre. Start
 * creates one tab per GenreList entry, gives it its index as GroupId and highlights tab 1, not
 * "ALL" at index 0. Update compares NewGenre with OldGenre and swaps the white and black images
 * and text colours between the two tabs. Tabs are found by name, so NewButtonName has to be set to
 * the new tab's name whenever NewGenre changes.
 */
using UnityEngine;

public class ShopTabManagerInterior : MonoBehaviour
{
    public string[] GenreList = { "ALL", "家具", "窓枠", "絨毯", "床材", "壁紙", "小物" };    //タブに表示する文字
    public int NewGenre = 0;                          //現在のジャンル
    private int OldGenre = 0;                         //ひとつ前のジャンル

    public GameObject TabPrefab;                      //タブのプレハブ取得
    public Sprite ImageBlack;                         //黒の画像を取得
    public Sprite ImageWhite;                         //白の画像を取得

    public string NewButtonName;                      //現在のボタン
    private string OldButtonName;                     //ひとつ前のボタン
    //各オブジェクトのキャッシュ
    private GameObject ScrollItem;                    //タブを表示している部分

    public enum TxtColor
    {
        white,      //白色
        black       //黒色
    }

	// Use this for initialization
	void Start () {
        ScrollItem = GameObject.Find("ScrollItem");                         //タブのベースキャッシュ
        //ジャンルリストの数だけループ
        for (int i = 0; i < GenreList.Length; i++)
        {
            var NewTab = Instantiate(TabPrefab) as GameObject;              //タブのボタンを取得
            NewTab.transform.SetParent(ScrollItem.transform);               //タブのベース内に移動
            // Names become the prefab's name plus the index, which Update later uses with
            // GameObject.Find.
            NewTab.name += i;                                               //ボタンに番号をつける
            NewTab.transform.FindChild("Txt_ItemTab").GetComponent<UnityEngine.UI.Text>().text = GenreList[i];  //文字の取得
            NewTab.transform.localPosition = Vector3.zero;                  //場所の初期化
            NewTab.transform.localScale = Vector3.one;                      //大きさの初期化
            ScrollItem.transform.GetComponent<UnityEngine.RectTransform>().anchoredPosition = Vector2.zero;   //タブのベースを中央に
            shop_btn_itemtab sbi=NewTab.GetComponent<shop_btn_itemtab>();   //タブボタンのスクリプト取得
            sbi.GroupId=i;                                                  //ボタンのジャンル決定
            //デフォルトで設定している値に色を合わせる
            if (i == 1)
            {
                sbi.SetImage(ImageWhite);                                   //ボタンに画像をセット
                sbi.ChangeColor(shop_btn_itemtab.TxtColor.black);           //文字色を黒色に変える
                OldGenre = i;                                               //古い値にも代入する
                NewGenre = i;                                               //新しい値にも代入する
                //ボタンの取得
                OldButtonName = NewTab.name;
                NewButtonName = NewTab.name;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        //タブを選択する度に、チェンジ。
        if(OldGenre != NewGenre)
        {
            //新しいボタンを取得して、白色
            shop_btn_itemtab shopItem=GameObject.Find (NewButtonName).GetComponent <shop_btn_itemtab>();
            shopItem.SetImage(ImageWhite);
            shopItem.ChangeColor(shop_btn_itemtab.TxtColor.black);

            //古いボタンを取得して、黒色
            shopItem=GameObject.Find (OldButtonName).GetComponent <shop_btn_itemtab>();
            shopItem.SetImage(ImageBlack);
            shopItem.ChangeColor(shop_btn_itemtab.TxtColor.white);

            OldGenre = NewGenre;                                            //ジャンルの更新を記録する
            OldButtonName = NewButtonName;                                  //新しいボタン名を記録
        }
	}
}
