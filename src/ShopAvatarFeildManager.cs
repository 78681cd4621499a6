/*
 * Builds the two shop avatars, one from MyAvatarCoordinate and one from MainAvatarCoordinate, puts
 * them under the "AvatarBase" object and swaps which one stands in the main slot. Start caches the
 * change button and the parent object, then starts two coroutines. Each coroutine waits one frame
 * and asks AvatarManager for an avatar. The callbacks store the results in FemaleAvatar and
 * MaleAvatar and tell the button to build its icons. SwitchAvatar, ReSetAvatar and GetNowAvatar
 * all work on those two stored objects, so both callbacks must have run first.
 */
using UnityEngine;
using System.Collections;
using System;
using Core.Sound;
using Core.Atlas;
using Core.Base;
using Core;
using Core.Scene;
using UnityEngine.UI;

public class ShopAvatarFeildManager : MonoBehaviour {

	/// <summary>
	/// Scale given to both avatars when they are created; SwitchAvatar only negates the x
	/// component, so the size stays 0.54.
	/// </summary>
	private const float AvatarSize = 0.54f;

	/***********************
	 * メンバー変数　宣言  *
	 ***********************/
	//参照用ショートカット
	public 	GameObject AvatarBase;
	public bool		   EndFlg;

	public GameObject FemaleAvatar;
	public GameObject MaleAvatar;

	GameObject BG;
	shop_btn_changeavatar ChangeAvatar;

	Vector3 FMainPosition = new Vector3(-0.57f,1.0f,0.0f);
	Vector3 MMainPosition = new Vector3(-0.57f,1.0f,0.0f);

	Vector3 FSidePosition = new Vector3(0.84f,1.0f,0.0f);
	Vector3 MSidePosition = new Vector3(0.84f,1.0f,0.0f);

	public int AvatarBGId;

	/***********************
	 * メソッドActionイベント *
	 ***********************/
	void Start () 
	{
		ChangeAvatar = GameObject.Find("Btn_ChangeAvatar").GetComponent<shop_btn_changeavatar>();
		BG = GameObject.Find ("AvatarBase");

		StartCoroutine( MakeFemaleAvatar());
		StartCoroutine( MakeMaleAvatar());

	}

	IEnumerator MakeFemaleAvatar()
	{
		// AvatarBG is looked up before the one-frame wait and captured by the background callback,
		// which assigns the sprite and records AvatarBGId only when a sprite arrives; a null
		// sprite leaves the old one in place.
		GameObject AvatarBG = GameObject.Find("AvatarBG");
		yield return null;
		//まずお気に入りのキャラクターの設定を行う。
		MonoSingleton<AvatarManager>.instance.MyAvatarCoordinate(
		//終了アクションはここ
		(obj)=>
		{
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			obj.transform.SetParent(BG.transform);
			obj.transform.localPosition = FMainPosition;
			obj.transform.localScale    = Vector3.one * AvatarSize;
			
			FemaleAvatar = obj;
			ChangeAvatar.EndFlg = true;
			MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
			ChangeAvatar.MakeIconFemale();
		},
		//背景代入同時完了
		(id,spr)=>
		{
			if(spr != null)
			{
				AvatarBG.GetComponent<SpriteRenderer>().sprite = spr;
				AvatarBGId = id;
			}
		}
		);

		MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
	}
	
	IEnumerator MakeMaleAvatar()
	{
		yield return null;
		//まずお気に入りのキャラクターの設定を行う。
		MonoSingleton<AvatarManager>.instance.MainAvatarCoordinate(
			//終了アクションはここ
			(obj2)=>
		{
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				obj2.transform.SetParent(BG.transform);
				obj2.transform.localPosition = MSidePosition;
				obj2.transform.localScale    = Vector3.one * AvatarSize;
				MaleAvatar = obj2;
				MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
				ChangeAvatar.MakeIconMale();
		}
		);
		MonoSingleton<ChangeSceneManager>.instance.ResetLoadingTimer();
	}
	
	/// <summary>
	/// Moves the chosen avatar to the main slot and the other to the side slot. The mirror step
	/// then negates the x scale of both avatars on every call, whatever the type, so each call
	/// toggles which way they face.
	/// </summary>
	public void SwitchAvatar(shop_btn_changeavatar.ShowAvatarType Type)
	{
		if(Type == shop_btn_changeavatar.ShowAvatarType.Female)
		{
			MaleAvatar.transform.localPosition = MSidePosition;
			FemaleAvatar.transform.localPosition   = FMainPosition;

		}
		else
		{
			FemaleAvatar.transform.localPosition   = FSidePosition;
			MaleAvatar.transform.localPosition = MMainPosition;
		}

		//左右反転
		Vector3 Scale = MaleAvatar.transform.localScale;
		Scale.x *= -1;
		MaleAvatar.transform.localScale = Scale;
		Scale = FemaleAvatar.transform.localScale;
		Scale.x *= -1;
		FemaleAvatar.transform.localScale = Scale;
	}

	/// <summary>
	/// Only replaces the stored reference; the new object is not reparented, moved or scaled here.
	/// </summary>
	public void ReSetAvatar(shop_btn_changeavatar.ShowAvatarType Type,GameObject AvatarObj)
	{
		if(Type == shop_btn_changeavatar.ShowAvatarType.Female)
		{
			FemaleAvatar = AvatarObj;
		}
		else
		{
			MaleAvatar = AvatarObj;
		}
	}

	public GameObject GetNowAvatar()
	{
		if(ChangeAvatar.NowAvatar == shop_btn_changeavatar.ShowAvatarType.Female)
		{
			return FemaleAvatar;
		}
		else
		{
			return MaleAvatar;
		}

	}
}
