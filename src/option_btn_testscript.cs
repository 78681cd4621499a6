/*
 * Opens the option popups. Each handler sets the content prefab's Height, then opens a popup
 * template with a title and an empty message. Most use CANCEL_OK. DisplayCord and SupportBase use
 * CLOSE, and SerialCord opens an OK popup without content.
 */
using UnityEngine;
using System;
using LitJson;

public class option_btn_testscript : MonoBehaviour
{
	public OptionPopupUI DataConvertPrefab;
	public OptionPopupUI ConvertCordSetPrefab;
	public OptionPopupUI ConvertCordPutPrefab;
	public OptionPopupUI ConvertCordPrefab;
	public OptionPopupUI SetPlayerNamePrefab;
	public OptionPopupUI SerialCordSetBasePrefab;
	public Support SupportBasePrefab;
	string title1 = "データ引き継ぎ確認";
	string title2 = "データ引き継ぎ";
	string title3 = "引き継ぎコード発行";
	string title4 = "引き継ぎコード";
	string title5 = "登録情報";
	string title6 = "シリアルコード確認";

	public void Convert()
	{
		// The height is written to the prefab object itself, so it stays set there for later
		// opens.
		DataConvertPrefab.Height = 350;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, title1, string.Empty, DataConvertPrefab );
	}

	public void SetCord()
	{
		ConvertCordSetPrefab.Height = 465;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, title2, string.Empty, ConvertCordSetPrefab );
	}

	public void PutCord()
	{
		ConvertCordPutPrefab.Height = 520;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, title3, string.Empty, ConvertCordPutPrefab );
	}

	public void DisplayCord()
	{
		ConvertCordPrefab.Height = 560;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CLOSE, title4, string.Empty, ConvertCordPrefab );
	}

	public void SetPlayerName()
	{
		SetPlayerNamePrefab.Height = 450;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, title5, string.Empty, SetPlayerNamePrefab );
	}
	public void SerialCord()
	{
		// No content object is passed here, so the popup holds only the title and the empty
		// message.
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.OK, title6, string.Empty );
	}
	public void SerialCordSet()
	{
		SerialCordSetBasePrefab.Height = 130;
		UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CANCEL_OK, title6, string.Empty, SerialCordSetBasePrefab );
	}
	public void SupportBase()
	{
		// SupportBase sets no height on its content and reuses the serial code title.
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, title6, string.Empty, SupportBasePrefab);
	}
}
