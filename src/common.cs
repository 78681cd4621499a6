using UnityEngine;

// 共通の値.
public static class common
{
	public static class Value
	{
		// 透明色 (色は白、アルファ0)
		public static readonly Color clear_color = new Color(1f, 1f, 1f, 0f);
	}
}
