/*
 * Popup content that reports its Height field, 170 by default, as its height.
 */
using UnityEngine;

public class InputInviteCodeUI : PopupContentBase
{
	public float Height = 170;
	
	public override float ContentHeight
	{
		get{
			return Height;
		}
	}
}
