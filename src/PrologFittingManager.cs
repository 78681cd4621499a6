/*
 * Runs the prologue dressing step, where the player picks makeup, hair, tops and bottoms for a
 * female avatar. Start fetches the initial item set from the server and sorts each entry into one
 * of four lists by its closet type. It then gives each list's buttons an icon and a click listener
 * and builds a random starting avatar; the screen effect ends only when all TotalItem icons and
 * the avatar have loaded. In Select mode, taps walk through the categories in order, and after
 * bottoms the mode switches to Free. BtnObjList maps each category to the button that holds its
 * selection frame, ChangeFlg blocks overlapping avatar changes, and OK sends the four framed items
 * to the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Core.Base;
using Core.Scene;
using Core.Sound;

public class PrologFittingManager : MonoBehaviour
{
	//表示アイテム数
	private const int TotalItem = 12;

	public GameObject ListMake;
	public GameObject ListHair;
	public GameObject ListTops;
	public GameObject ListBottoms;
	public GameObject AvatarBase;
	public GameObject BtnShuffle;
	public GameObject BtnOk;
	public GameObject BtnTurn;
	public GameObject ItemBase;
	public GameObject SelectBase;
	public Text Message;
	public GameObject SelectFlamePrefab;

	//アバター格納
	private GameObject AvatarObj;
	//全パターン表示用のリスト
	private List<CIUserInitialAvatar> MakeList;
	private List<CIUserInitialAvatar> HairList;
	private List<CIUserInitialAvatar> TopsList;
	private List<CIUserInitialAvatar> BottomsList;
	//表示可能アイテム数
	private int ItemCount = 0;
	//テクスチャ表示判定
	private bool IconEndFlg = false;
	//アバター表示判定
	private bool AvatarEndFlg = false;
	//シャッフル処理中判定用
	private bool ChangeFlg = false;

	//ランダム用.
	System.Random cRandom = new System.Random();

	CUser cUser = null;

	//アイテム管理
	private Dictionary<int, Button> BtnObjList = new Dictionary<int, Button>();

	//セレクトフレーム生成判定(消去・変更判定用)
	private bool FlameMakeFlg = false;

	//アバター格納用structure（ファイル名が特殊なため使い勝手が悪く使用.switch文用）
	private enum AvatarType
	{
		/// <summary>
		/// These values are compared with the type returned by CCloset.FindById and are also the
		/// keys of BtnObjList; an item whose type matches none of the four is dropped.
		/// </summary>
		Make = 13,
		Hair = 16,
		Tops = 25,
		Bottoms = 24,
	}

	public enum FittingModeType
	{
		Select,             //特定アイテム決め
		Free,               //自由着せ替え
	}

	/// <summary>
	/// Starts in Select mode; SelectAvatar(Bottoms) switches it to Free.
	/// </summary>
	private FittingModeType FittingMode = FittingModeType.Select;

	/// <summary>
	/// Becomes true once bottoms are chosen; after that, SetRandam no longer calls SelectAvatar.
	/// </summary>
	private bool m_StateFinal = false;

	#region Functions.
	//スタート時にテクスチャの取得およびリスナー追加
	//初期化
	void Start()
	{
		m_StateFinal = false;

		cUser = new CUser();

		CCloset cCloset = new CCloset();

		MakeList = new List<CIUserInitialAvatar>();
		HairList = new List<CIUserInitialAvatar>();
		TopsList = new List<CIUserInitialAvatar>();
		BottomsList = new List<CIUserInitialAvatar>();

		Message.text = "買い物に行くためにメイクしよう。";
		//サーバーからデータを仮取得

		cUser.GetUserInitialAvatar(this, 3, delegate(List<MstUserInitial> InitialData) {

			// The lists are filled inside the FindById callbacks, and the SetStatus calls below
			// read them right after this loop, so they expect each callback to have run by then.
			InitialData.ForEach(obj => {

				cCloset.FindById(this, obj.id, FindResult => {
					if (FindResult != null)
					{
						CIUserInitialAvatar _Initial = new CIUserInitialAvatar();
						_Initial.SetValues(obj);

						_Initial.ClothingType = FindResult.type;

						if (FindResult.type == (int)AvatarType.Make)
						{
							MakeList.Add(_Initial);
						}
						else if (FindResult.type == (int)AvatarType.Hair)
						{
							HairList.Add(_Initial);
						}
						else if (FindResult.type == (int)AvatarType.Tops)
						{
							TopsList.Add(_Initial);
						}
						else if (FindResult.type == (int)AvatarType.Bottoms)
						{
							BottomsList.Add(_Initial);
						}
					}
				});

				//アバター用のアイコンの読み込み
				LoadAssetBundle.instance.PreloadAssetBundle(obj.id.ToString());
			});

			//アイコンの読み込み
			SetStatus(ListMake, MakeList, AvatarType.Make);
			SetStatus(ListHair, HairList, AvatarType.Hair);
			SetStatus(ListTops, TopsList, AvatarType.Tops);
			SetStatus(ListBottoms, BottomsList, AvatarType.Bottoms);
			LoadAssetBundle.instance.ClearCache();

			StartCoroutine(MakeAvatar());
			//ランダム対象ボタンにリスナー生成
			BtnShuffle.GetComponent<Button>().onClick.AddListener(() => SetRandam());
			//ボタンにリスナー生成
			BtnOk.GetComponent<Button>().onClick.AddListener(() =>
			{
				// Builds one entry per category in BtnObjList. Each framed button's name is the
				// item id set in SetListener, so the lookup returns the item in that category's
				// list whose id matches.
				List<CIUserInitialAvatar> SelectIdList = new List<CIUserInitialAvatar>();

				//トップス以下の比較
				foreach (KeyValuePair<int, Button> data in BtnObjList)
				{
					CIUserInitialAvatar _ID = new CIUserInitialAvatar();

					//element=属性名　key=選択番号
					if (data.Key == (int)AvatarType.Make)
					{
						_ID = MakeList.Find((CIUserInitialAvatar item) =>
							{
								return item.id.ToString() == data.Value.name;
							});
					}
					else if (data.Key == (int)AvatarType.Hair)
					{
						_ID = HairList.Find((CIUserInitialAvatar item) =>
							{
								return item.id.ToString() == data.Value.name;
							});
					}
					else if (data.Key == (int)AvatarType.Tops)
					{
						_ID = TopsList.Find((CIUserInitialAvatar item) =>
							{
								return item.id.ToString() == data.Value.name;
							});
					}
					else if (data.Key == (int)AvatarType.Bottoms)
					{
						_ID = BottomsList.Find((CIUserInitialAvatar item) =>
							{
								return item.id.ToString() == data.Value.name;
							});
					}

					SelectIdList.Add(_ID);
				}

				// If the server rejects the selection, nothing happens and the screen stays as it
				// is.
				cUser.selectUserInitialAvatar(this, SelectIdList, delegate(bool result)
				{
					if (result)
					{
						CachedMonoSingleton<SceneAccessoryManager>.instance.ShowConnecting();
						//サーバーに保存完了したらその結果を基にアイコンを表示する
						MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon(AvatarManager.eBaseType.female, _ =>
						{
							CachedMonoSingleton<LoadAssetBundle>.instance.ClearCache();

							CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

							//チュートリアル終了
							MonoSingleton<TutorialManager>.instance.NextTutorial();
						});
					}
				});
			});
		});

		//ターンアラウンド(左右に180度回転)
		BtnTurn.GetComponent<Button>().onClick.AddListener(() => {
			// Negating the x scale mirrors the avatar, and a second press restores it.
			Vector3 TurnScale = AvatarObj.transform.localScale;
			TurnScale.x *= -1;

			AvatarObj.transform.localScale = TurnScale;
		});
	}

	//アイコン取得
	private void SetStatus(GameObject List, List<CIUserInitialAvatar> IdList, AvatarType Type)
	{
		//含まれている全Buttonコンポーネント取得
		Button[] BtnList = List.GetComponentsInChildren<Button>();
		// Buttons and items are paired by position, so the i-th button shows the i-th item of the
		// list, and the list needs at least as many entries as there are buttons.
		for (int i = 0; BtnList.Length > i; i++)
		{
			SetListener(BtnList[i], IdList[i], Type);
		}
	}

	private void SetListener(Button Btn, CIUserInitialAvatar ClothingData, AvatarType Type)
	{
        LoadAssetBundle lab = CachedMonoSingleton<LoadAssetBundle>.instance;
        string path = CachedMonoSingleton<AssetBundleManager>.instance.MakeThumbUrl(ClothingData.id, 1, 0);
        lab.LoadSprite(path, delegate(Sprite sprite)
        {
            MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
            Btn.GetComponent<Image>().sprite = sprite;
            //アイテム個数加算
            ItemCount++;
            // ItemCount is shared by all four lists, so IconEndFlg is raised only when exactly
            // TotalItem (12) sprites have loaded in total.
            if (ItemCount == TotalItem)
            {
                IconEndFlg = true;
                CheckEnd();
            }
        });
        string Id = ClothingData.id.ToString();
		AvatarType Btntype = Type;
		// The button is renamed to its item id; the OK handler, SelectBtn and SetClothing all rely
		// on this name.
		Btn.transform.name = ClothingData.id.ToString();

		//リスナー適用
		Btn.onClick.AddListener(() => {
			//変更指定ボタンにフレームが無いならアバター変更
			if (FittingMode == FittingModeType.Select)
			{
				if (!ChangeFlg)
				{
					ChangeFlg = true;
					ReSetFlame(Btntype, Btn);
					StartCoroutine(ChangeAvatar(Id, () =>
							{
								ChangeFlg = false;
							}));
					SelectAvatar(Btntype);
				}
			}
			else if (FittingMode == FittingModeType.Free)
			{
				// In Free mode a tap on the button that already holds the frame is ignored.
				// "SelectFlame(Clone)" is the name Unity gives the instantiated frame prefab.
				if (Btn.transform.FindChild ("SelectFlame(Clone)") == null && ChangeFlg == false)
				{
					ChangeFlg = true;
					ReSetFlame(Btntype, Btn);
					StartCoroutine(ChangeAvatar(Id, () =>
						{
							ChangeFlg = false;
						}));
				}
			}
		});
	}

	private void SetRandam()
	{
		//シャッフル処理中判定
		if (ChangeFlg == false)
		{
			//最終着せ替え済みのボタンのフレームを消去.
			if (m_StateFinal == false)
			{
				SelectAvatar(AvatarType.Bottoms);
			}

			ChangeFlg = true;
			AvatarEndFlg = false;

			// The four coroutines run side by side, and only the Bottoms one clears ChangeFlg when
			// its avatar change completes.
			StartCoroutine(SelectBtn(ListMake, MakeList, AvatarType.Make));
			StartCoroutine(SelectBtn(ListHair, HairList, AvatarType.Hair));
			StartCoroutine(SelectBtn(ListTops, TopsList, AvatarType.Tops));
			StartCoroutine(SelectBtn(ListBottoms, BottomsList, AvatarType.Bottoms));
		}
	}

	private IEnumerator SelectBtn(GameObject List, List<CIUserInitialAvatar> AvatarList, AvatarType Type)
	{
		//ランダム処理でint値を取得
		int index = cRandom.Next(0, 3);
		//含まれているBtn取得
		Button[] BtnList = List.GetComponentsInChildren<Button>();

		//前回のボタンと同じだったら再取得
		while (BtnObjList[AvatarList[index].ClothingType].name == AvatarList[index].id.ToString())
		{
			index = cRandom.Next(0, 3);
			yield return null;
		}

		//引数のずれがあるためそれぞれ再指定
		yield return StartCoroutine(ChangeAvatar(AvatarList[index].id.ToString(), () =>
			{
				//1つ処理終えたのでフラグを戻す
				if (Type == AvatarType.Bottoms)
				{
					ChangeFlg = false;
				}
			}));

		// FlameMakeFlg stays false until CheckEnd succeeds; before that a new frame is created,
		// and afterwards the existing frame is moved.
		if (FlameMakeFlg == false)
		{
			GameObject SelectFlame = Instantiate(SelectFlamePrefab) as GameObject;
			SelectFlame.transform.SetParent(BtnList[index].transform, false);
		}
		else
		{
			//親子・親を変更
			Transform Flame = BtnObjList[AvatarList[index].ClothingType].transform.FindChild("SelectFlame(Clone)");
			Flame.SetParent(BtnList[index].transform, false);
		}

		//フレーム状態保持
		BtnObjList[AvatarList[index].ClothingType] = BtnList[index];
	}

	//対象になっているアバターの差し替え
	private IEnumerator ChangeAvatar(string Id, Action Result)
	{
		// Waits one frame before asking AvatarManager to swap the item on AvatarObj; Result runs
		// from its completion callback.
		yield return null;
		MonoSingleton<AvatarManager>.instance.ChangeAvatar(
			Id,
			AvatarManager.eBaseType.female,
			AvatarObj,
			() =>
			{
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				Result();
			});
	}

	//ボタンフレーム詐称
	private void ReSetFlame(AvatarType Type, Button Btn)
	{
		//親子・親を変更
		Transform Flame = BtnObjList[(int)Type].transform.FindChild("SelectFlame(Clone)");
		Flame.SetParent(Btn.transform, false);

		//フレーム状態保持
		BtnObjList[(int)Type] = Btn;
	}

	//各処理の完了判定
	private void CheckEnd()
	{
		// Icons and avatar finish loading independently and in either order; each one calls
		// CheckEnd, and this block runs once both flags are true.
		if (IconEndFlg == true && AvatarEndFlg == true)
		{
			//シャッフル処理中判定(暫定対処で使用)
			ChangeFlg = false;

			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			CachedMonoSingleton<SceneAccessoryManager>.instance.HideConnecting();

			// From here on, SelectBtn moves the existing frames instead of creating new ones.
			FlameMakeFlg = true;

			//BGMのフェード
			Core.Base.MonoSingleton<SoundManager>.instance.bgmPlay(BGMID.MENU,1.0f,false,0.8f);
		}
	}

	//アバター切り替え用リストをRandomで割り出し
	private IEnumerator MakeAvatar()
	{
		// Item ids are gathered in the order Make, Hair, Tops, Bottoms, with one randomly framed
		// button per category.
		List<string> AvatarList = new List<string>();

		//アバター生成(シャッフルリストの作成と同様)
		AvatarList.Add(SetClothing(ListMake, AvatarType.Make));
		AvatarList.Add(SetClothing(ListHair, AvatarType.Hair));
		AvatarList.Add(SetClothing(ListTops, AvatarType.Tops));
		AvatarList.Add(SetClothing(ListBottoms, AvatarType.Bottoms));

		yield return null;

		MonoSingleton<AvatarManager>.instance.LoadAvatarCoordinate(
			AvatarManager.eBaseType.female,
			AvatarList,
			obj =>
			{
				AvatarObj = obj;
				obj.gameObject.transform.SetParent(AvatarBase.transform, false);
				obj.gameObject.transform.localPosition = Vector2.zero;
				// The avatar is centred on AvatarBase and scaled to 0.6 of its size.
				obj.gameObject.transform.localScale = Vector3.one * 0.6f;

				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				AvatarEndFlg = true;
				CheckEnd();
			});
	}

	//リスト内からランダムで取得
	private string SetClothing(GameObject List, AvatarType Type)
	{
		//Selectボタンの生成(パラメータ用)
		//ランダム処理
		int index = cRandom.Next(0, 3);
		//含まれているBtn取得
		Button[] BtnList = List.GetComponentsInChildren<Button>();

		//選択された子オブジェクトを対象ボタンスクリプト下に生成
		GameObject SelectFlame = Instantiate(SelectFlamePrefab) as GameObject;
		// Frames a random button (index 0, 1 or 2), records it in BtnObjList and returns that
		// button's name, which SetListener has already set to the item id.
		SelectFlame.transform.SetParent(BtnList[index].transform, false);

		//フレーム状態保持
		BtnObjList[(int)Type] = BtnList[index];

		//対象のクローズIDを返す
		return BtnList[index].name;
	}

	//アイテム着せ替え処理
	private void SelectAvatar(AvatarType Btntype)
	{
		// Each step updates the prompt, moves the finished list under ItemBase and moves the next
		// list under SelectBase.
		switch (Btntype)
		{
			case AvatarType.Make:

				Message.text = "髪型をセットしよう。";
				SelectComplete(ListMake);
				SelectAvatarList(ListHair);
				break;
			case AvatarType.Hair:

				Message.text = "トップスを着よう。";
				SelectComplete(ListHair);
				SelectAvatarList(ListTops);
				break;
			case AvatarType.Tops:

				Message.text = "ボトムスを着よう。";
				SelectComplete(ListTops);
				SelectAvatarList(ListBottoms);
				break;
			case AvatarType.Bottoms:
				//自由着せ替えモード可能
				m_StateFinal = true;
				Message.text = "買い物に行く準備ができたらOKボタンを押してね。\n着替える場合は変更したいアイコンをタップしてね。";
				SelectComplete(ListBottoms);
				//着せ替えを選択できるようにする。
				SelectBase.transform.FindChild("Mask").gameObject.SetActive(false);
				FittingMode = FittingModeType.Free;
				BtnOk.transform.FindChild("Mask").gameObject.SetActive(false);
				break;
			default:
				break;
		}
	}

	//対象の親オブジェクトを変更
	private void SelectComplete(GameObject ItemList)
	{
		// Re-parented without passing worldPositionStays as false, so the list keeps its world
		// position.
		ItemList.transform.SetParent(ItemBase.transform);
	}

	//対象の親オブジェクトを変更
	private void SelectAvatarList(GameObject ItemList)
	{
		ItemList.transform.SetParent(SelectBase.transform);
	}

	public void DebugButton()
	{
		// Reloads this same scene with a fade, using CurrentNoStack.
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._PrologFitting,
			ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.CurrentNoStack,
			true);
	}

	#endregion
}
