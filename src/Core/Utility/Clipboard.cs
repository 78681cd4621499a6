/*
 * The device's clipboard: what is set here can be pasted in other apps.
 */
namespace Core.Utility
{
	using UnityEngine;

	public static class Clipboard
	{
		public static string clipBoard {
			get { return GUIUtility.systemCopyBuffer; }
			set { GUIUtility.systemCopyBuffer = value; }
		}
	}
}
