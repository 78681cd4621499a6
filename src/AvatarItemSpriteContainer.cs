/*
 * Serializable data for an avatar item: each entry gives a layer name with its position, sprite
 * and active flag. AvatarInfo reads these names as layer keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 着替えレイヤーの画像データを含んだオブジェクト
/// </summary>
public class AvatarItemSpriteContainer : MonoBehaviour
{
	[SerializeField]
	public AvatarItemData Sprites;

	[System.Serializable]
	public class AvatarItemData
	{
		public List<ItemData> itemData = new List<ItemData>();

		[System.Serializable]
		public class ItemData
		{
			public string name;

			public Vector2 Pos;

			public Sprite Sprite;

			public bool Active;
		}
	}
}
