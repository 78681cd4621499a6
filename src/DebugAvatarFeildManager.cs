/*
 * Drives an avatar dressing test screen: Start loads a female and a male base avatar plus the
 * clothing master list, and the public handlers pick items by group_id or by a typed id, show
 * their fields in ItemDetail and put them on. Each group pick takes the first matching item out of
 * ClothigList, so repeated presses step through a group until it runs dry and MakePopZero refills
 * it. SetFlg blocks new picks while an asynchronous load runs and is lowered in the load
 * callbacks. ChangeClothing holds the item OnClickPutOn applies, and flg picks the avatar that
 * receives it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Sound;
using Core.Scene;
using Core.Extension;

public class DebugAvatarFeildManager : MonoBehaviour
{
	public GameObject AvatarBase;
	public GameObject AvatarBG;
	public GameObject ButtonFemale;
	public GameObject ButtonMale;
	public Text ItemDetail;
	public Text ListDetail;
	public InputField InputF;
	public Image Icon;
	public Toggle Check;

	/// <summary>
	/// Front positions for each avatar; SidePosition holds the avatar that is not at the front.
	/// </summary>
	private Vector3 FMainPosition = new Vector3(-0.25f, 2, 0);
	private Vector3 MMainPosition = new Vector3(-0.25f, 2.3f, 0);
	private Vector3 SidePosition = new Vector3(-10, -10, 0);

	private bool flg = true;  // trueで女、falseで男にする

	private GameObject FemaleAvatar;  // 女アバター
	private GameObject MaleAvatar;    // 男

	/// <summary>
	/// Id of the item last put on each avatar, with 0 meaning none; a Check pick casts this item
	/// off before the next one goes on.
	/// </summary>
	private int LastFemaleAvatar; // 女アバターが今つけている
	private int LastMaleAvatar;   // 男

	/// <summary>
	/// Items not yet picked: group picks remove entries, MakePopZero re-adds one group and
	/// ResetItemList reloads the whole list.
	/// </summary>
	private List<CIMstClothing> ClothigList;  // 着替えリスト

	private bool SetFlg;  // trueならロード中にいじらせない

	private CIMstClothing ChangeClothing;  // 着るアイテム

	// Use this for initialization
	void Start ()
	{
		// Both base loads report back through callbacks, so FemaleAvatar and MaleAvatar stay null
		// until each callback runs; the female starts at the front, which matches flg starting
		// true.
		SceneAccessoryManager.instance.ShowConnecting(-1);

		AvatarManager.instance.LoadBase(AvatarManager.eBaseType.female, (GameObject obj) => {
			obj.transform.SetParent(AvatarBase.transform, false);
			obj.transform.localPosition = FMainPosition;
			obj.transform.localScale = Vector3.one * 0.6f;
			FemaleAvatar = obj;
			ChangeSceneManager.instance.ResetLoadingTimer ();
		});

		AvatarManager.instance.LoadBase(AvatarManager.eBaseType.male, (GameObject obj) => {
			obj.transform.SetParent(AvatarBase.transform, false);
			obj.transform.localPosition = SidePosition;
			obj.transform.localScale = Vector3.one * 0.6f;
			MaleAvatar = obj;
			ChangeSceneManager.instance.ResetLoadingTimer ();
		});

		// An empty result opens an error popup but the screen stays usable, and the count line
		// below then reads 0.
		ClothigList = DataControllerBase.GetMasterClothing (this);
		if (ClothigList.Count == 0) {
			UIPopupWindow.OpenTemplate (UIPopupWindow.Type.CLOSE, "エラー", "アイテムが取得出来ませんでした");
		}

		ListDetail.text = "総アイテム数は " + ClothigList.Count + " 個です";

		SceneAccessoryManager.instance.HideConnecting();
	}

	/// <summary>
	/// 着替える (GroupIdは着たいアイテムのgroup_idを指定して下さい)
	/// </summary>
	public void ChangeAvatarMale(int GroupId) {

		if (SetFlg) return;  // 処理中は押せない

		// FindIndex returns the first remaining item of the group, so list order decides which
		// item each press shows.
		int index = ClothigList.FindIndex (delegate (CIMstClothing Item) {
			return Item.group_id == GroupId;
		});

		if (index != -1) {  // もし取得できたら

			SetIcon (ClothigList[index].id);

			// With Check on and an item already worn, that item is cast off first and OnClickPutOn
			// in the callback puts on the new one. It dresses the avatar chosen by flg, not
			// necessarily MaleAvatar. Otherwise only ChangeClothing and the details change, and
			// the avatar changes when OnClickPutOn is called.
			if (Check.isOn && LastMaleAvatar != 0) {  // もしチェックが入っていたら元着ていたアイテムを脱がす
				SetFlg = true;
				AvatarManager.instance.CastOffAvatar (LastMaleAvatar.ToString(), 0, MaleAvatar, () => {
					// SetStatus must run before ChangeMale removes the entry at index; swapped,
					// ClothigList[index] would already be the following item.
					SetStatus(ClothigList[index]);
					ChangeMale(index);
					OnClickPutOn(); // この時点で着替えのステータスは一つ前のものに
				});
			} else {
				SetStatus(ClothigList[index]);
				ChangeMale(index);
			}
		} else {  // 存在しないので0から選びなおしてもらう
			MakePopZero (GroupId);
		}
	}

	/// <summary>
	/// Writes every field of the item to ItemDetail, records its id as the male avatar's current
	/// item and removes it from ClothigList, so the next pick in the group reaches the following
	/// item.
	/// </summary>
	private void ChangeMale(int index) {
		ItemDetail.text = "id : " + ClothigList [index].id + "\n" +
		"type : " + ClothigList [index].type + "\n" +
		"group_id : " + ClothigList [index].group_id + "\n" +
		"rarity : " + ClothigList [index].rarity + "\n" +
		"name : " + ClothigList [index].name + "\n" +
		"sense : " + ClothigList [index].sense + "\n" +
		"price : " + ClothigList [index].price + "\n" +
		"bonus_type : " + ClothigList [index].bonus_type + "\n" +
		"bonus_id : " + ClothigList [index].bonus_id + "\n" +
		"arrival_date : " + ClothigList [index].arrival_date;
		LastMaleAvatar = ClothigList [index].id;
		ClothigList.RemoveAt (index);
	}

	/// <summary>
	/// 着替える (GroupIdは着たいアイテムのgroup_idを指定して下さい)
	/// </summary>
	public void ChangeAvatarFemale(int GroupId) {

		if (SetFlg) return;  // 処理中は押せない

		int index = ClothigList.FindIndex (delegate (CIMstClothing Item) {
			return Item.group_id == GroupId;
		});

		if (index != -1) {  // もし取得できたら

			SetIcon (ClothigList[index].id);

			if (Check.isOn && LastFemaleAvatar != 0) {  // もしチェックが入っていたら元着ていたアイテムを脱がす
				SetFlg = true;
				AvatarManager.instance.CastOffAvatar (LastFemaleAvatar.ToString(), 0, FemaleAvatar, () => {
					SetStatus(ClothigList[index]);
					ChangeFemale(index);
					OnClickPutOn(); // この時点で着替えのステータスは一つ前のものに
				});
			} else {
				SetStatus(ClothigList[index]);
				ChangeFemale(index);
			}
		} else {  // 存在しないので0から選びなおしてもらう
			MakePopZero (GroupId);
		}
	}

	private void ChangeFemale(int index) {
		ItemDetail.text = "id : " + ClothigList [index].id + "\n" +
		"type : " + ClothigList [index].type + "\n" +
		"group_id : " + ClothigList [index].group_id + "\n" +
		"rarity : " + ClothigList [index].rarity + "\n" +
		"name : " + ClothigList [index].name + "\n" +
		"sense : " + ClothigList [index].sense + "\n" +
		"price : " + ClothigList [index].price + "\n" +
		"bonus_type : " + ClothigList [index].bonus_type + "\n" +
		"bonus_id : " + ClothigList [index].bonus_id + "\n" +
		"arrival_date : " + ClothigList [index].arrival_date;
		LastFemaleAvatar = ClothigList [index].id;
		ClothigList.RemoveAt (index);
	}

	/// <summary>
	/// 背景を変える (GroupIdは着替える背景のgroup_idを指定して下さい)
	/// </summary>
	public void ChangeBG(int GroupId) {

		if (SetFlg) return;  // 処理中は押せない
		// SetFlg is raised before the lookup; the found branch lowers it after its synchronous
		// steps, and MakePopZero lowers it in the other branch.
		SetFlg = true;

		int index = ClothigList.FindIndex (delegate (CIMstClothing Item) {
			return Item.group_id == GroupId;
		});

		if (index != -1) {  // もし取得できたら

			SetIcon (ClothigList[index].id);

			ItemDetail.text = "id : " + ClothigList [index].id + "\n" +
				"type : " + ClothigList [index].type + "\n" +
				"group_id : " + ClothigList [index].group_id + "\n" +
				"rarity : " + ClothigList [index].rarity + "\n" +
				"name : " + ClothigList [index].name + "\n" +
				"sense : " + ClothigList [index].sense + "\n" +
				"price : " + ClothigList [index].price + "\n" +
				"bonus_type : " + ClothigList [index].bonus_type + "\n" +
				"bonus_id : " + ClothigList [index].bonus_id + "\n" +
				"arrival_date : " + ClothigList [index].arrival_date;
			SetStatus(ClothigList[index]);
			ClothigList.RemoveAt (index);
			SetFlg = false;

			// A background is put on at once only when Check is on; OnClickPutOn routes group_id 2
			// items to AvatarBG.
			if (Check.isOn) {
				OnClickPutOn();
			}
		} else {  // 存在しないので0から選びなおしてもらう
			MakePopZero (GroupId);
		}
	}

	public void ChangeToId() {

		if (SetFlg) return;  // 処理中は押せない
		int id;
		// Non-numeric input returns before SetFlg is raised; this is also what lets the int.Parse
		// calls in the callbacks below succeed on the same text.
		if (!int.TryParse (InputF.text, out id)) return;
		SetFlg = true;

		ItemDetail.text = "読み込み中・・・・・・・・・・・";
		
		SetIcon(id);

		// Matching compares id.ToString() with the raw text, so input such as "0012" parses to 12
		// for the icon but finds no entry, and ChangeAvatar receives "0012". The typed item is not
		// removed from ClothigList.
		int index = ClothigList.FindIndex (delegate (CIMstClothing item) {
			return item.id.ToString() == InputF.text;
		});

		string Message;
		if (index == -1) {
			Message = "DBに見つからないデータでした。\nIDは" + InputF.text + "です";
		} else {
			Message = "id : " + ClothigList [index].id + "\n" +
			"type : " + ClothigList [index].type + "\n" +
			"group_id : " + ClothigList [index].group_id + "\n" +
			"rarity : " + ClothigList [index].rarity + "\n" +
			"name : " + ClothigList [index].name + "\n" +
			"sense : " + ClothigList [index].sense + "\n" +
			"price : " + ClothigList [index].price + "\n" +
			"bonus_type : " + ClothigList [index].bonus_type + "\n" +
			"bonus_id : " + ClothigList [index].bonus_id + "\n" +
			"arrival_date : " + ClothigList [index].arrival_date;
		}

		// The avatar is changed even when the id is not in ClothigList; ItemDetail, the Last id
		// and SetFlg are updated only when the load reports back.
		if (flg) {
			AvatarManager.instance.ChangeAvatar (InputF.text, AvatarManager.eBaseType.female, FemaleAvatar, () => {
				LastFemaleAvatar = int.Parse (InputF.text);
				ItemDetail.text = Message;
				SetFlg = false;
			});
		} else {
			AvatarManager.instance.ChangeAvatar (InputF.text, AvatarManager.eBaseType.male, MaleAvatar, () => {
				LastMaleAvatar = int.Parse (InputF.text);
				ItemDetail.text = Message;
				SetFlg = false;
			});
		}

	}

	/// <summary>
	/// Loads the thumb_&lt;Id&gt; sprite into Icon asynchronously; for the id 390003 Icon is
	/// cleared instead.
	/// </summary>
	private void SetIcon(int Id) {
		if (Id == 390003) {
			Icon.sprite = null;
		} else {
			LoadAssetBundle.instance.LoadSprite("thumb_" + Id, delegate(Sprite sprite) {
				Icon.sprite = sprite;
			});
		}
	}

	/// <summary>
	/// Re-adds every master item of the group, so the next press starts the group over; for
	/// example, a group of three is used up after three presses and the fourth refills it.
	/// ChangeClothing is cleared, so OnClickPutOn does nothing until a new pick.
	/// </summary>
	private void MakePopZero(int GroupId) {
		ClothigList.AddRange (DataControllerBase.GetMasterClothing (this, "group_id = " + GroupId));
		ItemDetail.text = "このジャンルのアイテムはもうないです。\nもう一回押すと最初からになります。";
		Icon.sprite = null;
		SetFlg = false;
		ChangeClothing = null;
	}

	/// <summary>
	/// Replaces the list with the full master data, undoing every removal; the avatars and what
	/// they wear are left alone.
	/// </summary>
	public void ResetItemList() {
		ClothigList = DataControllerBase.GetMasterClothing (this);
		ItemDetail.text = "リセット完了しました。全てのアイテムを最初から着ることが出来ます";
		Icon.sprite = null;
	}

	/// <summary>
	/// 服を何も着ていない状態にして戻す
	/// </summary>
	public void ResetAvatar() {
		// Zeroing both Last ids stops the next Check pick from casting off an item that the fresh
		// bases do not wear.
		LastFemaleAvatar = 0;
		LastMaleAvatar = 0;

		// Positions are kept so the front and side layout set by Change survives the reload, while
		// scale goes back to 0.6, which undoes any Turn.
		Vector3 FPos = FemaleAvatar.transform.localPosition;
		Vector3 MPos = MaleAvatar.transform.localPosition;
		DestroyImmediate (FemaleAvatar);
		DestroyImmediate (MaleAvatar);
		AvatarManager.instance.LoadBase(AvatarManager.eBaseType.female, (GameObject obj) => {
			obj.transform.SetParent(AvatarBase.transform, false);
			obj.transform.localPosition = FPos;
			obj.transform.localScale = Vector3.one * 0.6f;
			FemaleAvatar = obj;
			ChangeSceneManager.instance.ResetLoadingTimer ();
		});
		AvatarManager.instance.LoadBase(AvatarManager.eBaseType.male, (GameObject obj) => {
			obj.transform.SetParent(AvatarBase.transform, false);
			obj.transform.localPosition = MPos;
			obj.transform.localScale = Vector3.one * 0.6f;
			MaleAvatar = obj;
			ChangeSceneManager.instance.ResetLoadingTimer ();
		});
		Icon.sprite = null;
		ItemDetail.text = "アバターの着替え情報が全てリセットされました。";
	}

	/// <summary>
	/// 表側、横を向く
	/// </summary>
	public void Turn() {
		// Negating x mirrors the avatar, and the female's scale is copied to the male: for
		// example, 0.6 becomes -0.6 on both, and a second call restores 0.6.
		Vector3 Scale = FemaleAvatar.transform.localScale;
		Scale.x *= -1;
		FemaleAvatar.transform.localScale = Scale;
		MaleAvatar.transform.localScale = Scale;
	}

	/// <summary>
	/// 男女を切り替える
	/// </summary>
	public void Change() {
		// flg true means the female is at the front; the swap moves the other avatar into
		// SidePosition and shows the matching button.
		if (flg) {
			FemaleAvatar.transform.localPosition = SidePosition;
			MaleAvatar.transform.localPosition = MMainPosition;
			flg = false;
			ButtonFemale.SetActive (false);
			ButtonMale.SetActive (true);
		} else {
			FemaleAvatar.transform.localPosition = FMainPosition;
			MaleAvatar.transform.localPosition = SidePosition;
			flg = true;
			ButtonFemale.SetActive (true);
			ButtonMale.SetActive (false);
		}
		// Clearing ChangeClothing makes OnClickPutOn return early until the next pick, so an item
		// picked before the swap is not put on the other avatar.
		ChangeClothing = null;
		Icon.sprite = null;
		ItemDetail.text = "男女切り替えました";
	}

	/// <summary>
	/// 着るアイテムをセットする
	/// </summary>
	/// <param name="Clothing">Clothing.</param>
	public void SetStatus(CIMstClothing Clothing) {
		ChangeClothing = Clothing;
	}

	/// <summary>
	/// 着替える(使用する前にステータスをセットして下さい)
	/// </summary>
	public void OnClickPutOn() {
		// ChangeClothing is null before any pick and after MakePopZero or Change; nothing loads
		// then, and SetFlg keeps its value.
		if (ChangeClothing == null) {
			return;
		}
		SetFlg = true;

		// Items with group_id 2 load a sprite named by the item id onto AvatarBG, and all others
		// go through ChangeAvatar on the avatar chosen by flg; each load callback lowers SetFlg.
		if (ChangeClothing.group_id == 2) {
			LoadAssetBundle.instance.LoadSprite(ChangeClothing.id.ToString(), (Sprite spr) => {
				AvatarBG.GetComponent<SpriteRenderer>().sprite = spr;
				SetFlg = false;
			});
		} else {
			if (flg) {
				AvatarManager.instance.ChangeAvatar (ChangeClothing.id.ToString(), AvatarManager.eBaseType.female, FemaleAvatar, () => {
					SetFlg = false;
				});
			} else {
				AvatarManager.instance.ChangeAvatar (ChangeClothing.id.ToString(), AvatarManager.eBaseType.male, MaleAvatar, () => {
					SetFlg = false;
				});
			}
		}
	}
}
