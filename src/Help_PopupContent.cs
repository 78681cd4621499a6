/*
 * Popup content whose reported height is whatever the Height field is set to. Closing it returns
 * null.
 */
using UnityEngine;

//****************************************
//	ウィンドウポップアップ時に使用するクラス
//****************************************

public class Help_PopupContent : PopupContentBase
{
	public float Height;

	public int ButtonSize = 66;
	public int Space = 20;

	public override float ContentHeight
	{
		get
		{
			return Height;
		}
	}

	public override object OnClose()
	{
		return null;
	}
}
