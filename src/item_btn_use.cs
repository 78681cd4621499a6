/*
 * Drives the use button in an item popup. SetStatus supplies the item, a verb text, the result
 * panel and the list manager. OnClick closes the open common window and asks ItemListManager to
 * use the item, passing itself and ResultMeth as the completion callback. ResultMeth fills the
 * result panel and opens a result popup whose buttons depend on ActionOtherSceneFlg and the item's
 * effect_type.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using Core;
using Core.Atlas;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class item_btn_use : MonoBehaviour {

	/***********************
	 * メンバー変数　宣言  *
	 ***********************/
	
	//参照用ショートカット
	public UseItemUI	UseItemUIPrefab;
	ItemListManager 	ItemListM;
	CIUserItem			ItemStatus;
	string          	Doword;
	int             	UseCount;
	string				Statusword;
	int					ResultStatus;
	int ResultItemCount;
	int BeforeStatus;

	/***********************
	 * メソッドActionイベント *
	 ***********************/
	public void OnClick(int Id ,int UseCount, string Statusword, int Status)
	{

		// Finds the open popup by its instance name "CommonWindow(Clone)" and closes it before
		// using the item, so that window must exist.
		GameObject obj = GameObject.Find("CommonWindow(Clone)");
		var PopFrameUIPopupWindow = obj.GetComponent<UIPopupWindow>();
		PopFrameUIPopupWindow.Close ();


		// UseCount and Statusword are kept for ResultMeth, which runs later from the UseItem
		// callback.
		this.UseCount = UseCount;
		this.Statusword = Statusword;
		
		item_btn_use f = transform.GetComponent<item_btn_use>();
		// ItemStatus and ItemListM come from SetStatus, so SetStatus must be called before any
		// click.
		ItemListM.UseItem(ItemStatus.id,ItemStatus.effect_type,UseCount,Id,f,()=>{ResultMeth();});
	}

	public void SetStatus(CIUserItem ItemStatus, String Doword, UseItemUI UseItemUIPrefab,ItemListManager ItemListM)
	{
		this.ItemStatus = ItemStatus;
		this.Doword = Doword;
		this.UseItemUIPrefab = UseItemUIPrefab;
		this.ItemListM = ItemListM;
	}

	/// <summary>
	/// Stores the new status, the remaining item count and the status before use; ResultMeth reads
	/// them, so they must be set before the UseItem callback runs.
	/// </summary>
	public void SetResultStatus(int Status, int ItemCount, int BeforeStatus)
	{
		ResultStatus = Status;
		ResultItemCount = ItemCount;
		this.BeforeStatus = BeforeStatus;
	}

	void ResultMeth ()
	{
		int Status = (UseCount * ItemStatus.effect_value);
		UseItemUIPrefab.SetUseResult (ItemStatus.value, ResultItemCount, Doword,ItemStatus.id,BeforeStatus,ResultStatus,Statusword,null);
		UseItemUIPrefab.Height = 150;

		// Items actually consumed equal the held count minus the count left. With 10 held and 7
		// left that is 3, so a UseCount of 3 passes false to CheckResult and any other count
		// passes true.
		int ItemUseCount = ItemStatus.value - ResultItemCount;
		Debug.Log(UseCount + " != " + ItemUseCount + " = " + ItemStatus.value + " - " + ResultItemCount);
		if (UseCount != ItemUseCount) 
		{
			UseItemUIPrefab.CheckResult(true);
		}
		else
		{
			UseItemUIPrefab.CheckResult(false);
		}


		UIPopupWindow UiTemplate;

		//シーン遷移がある場合
		if(!ItemListM.ActionOtherSceneFlg)
		{
			//服の場合はストーリーへ
			if(ItemStatus.effect_type == 8)
			{
				// Each branch opens a buttonless template and adds its own buttons; the black one
				// only closes, and the red one goes through AppManager to another menu.
				UIPopupWindow mFrameContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON,"アイテム使用結果",string.Empty,UseItemUIPrefab);
				mFrameContent.addButton("閉じる",
				                        AtlasTable._Common.ecommon.common_btn_m_black,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{mFrameContent.Close ();return true;}));
				
				mFrameContent.addButton("さっそく\n続きを読む",
				                        AtlasTable._Common.ecommon.common_btn_m_red,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{CachedMonoSingleton<AppManager>.instance.menu_btn_story();return true;}));
			}
			//耳寄り情報の場合はGameへ
			else if(ItemStatus.effect_type == 2)
			{
				UIPopupWindow mFrameContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON,"アイテム使用結果",string.Empty,UseItemUIPrefab);
				mFrameContent.addButton("閉じる",
				                        AtlasTable._Common.ecommon.common_btn_m_black,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{mFrameContent.Close ();return true;}));
				
				mFrameContent.addButton("Gameで\n遊ぶ",
				                        AtlasTable._Common.ecommon.common_btn_m_red,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{CachedMonoSingleton<AppManager>.instance.menu_btn_game();return true;}));
			}
			//カレ情報の場合はカレと話すへ
			else if(ItemStatus.effect_type == 1)
			{
				UIPopupWindow mFrameContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON,"アイテム使用結果",string.Empty,UseItemUIPrefab);
				mFrameContent.addButton("閉じる",
				                        AtlasTable._Common.ecommon.common_btn_m_black,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{mFrameContent.Close ();return true;}));
				
				mFrameContent.addButton("カレと\nTalkする",
				                        AtlasTable._Common.ecommon.common_btn_m_red,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{CachedMonoSingleton<AppManager>.instance.menu_btn_talk();return true;}));
			}
			//その他
			else
			{
				// Any other effect_type gets a single OK button that only closes the popup.
				UIPopupWindow mFrameContent = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON,"アイテム使用結果",string.Empty,UseItemUIPrefab);
				mFrameContent.addButton("OK",
				                        AtlasTable._Common.ecommon.common_btn_m_pink,
				                        0,
				                        0,
				                        new UICommonButton.ButtonAction(()=>{mFrameContent.Close ();return true;}));
			}
		}
		else
		{
			// With ActionOtherSceneFlg set, a close-type popup is used; its button runs the list
			// manager's EndAction and then UpdateAction, each only when non-null.
			UiTemplate = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,
			                                        "アイテム使用結果",
			                                        String.Empty,
			                                        UseItemUIPrefab,
			                                        null,
			                                        new UICommonButton.ButtonAction(()=>{

				if(ItemListM.EndAction != null){ItemListM.EndAction();}

				if(ItemListM.UpdateAction != null){ItemListM.UpdateAction();}
				return true;
			}
			                                                                        ));
		}
	}
}
