/*
 * Gets a small character sprite from an atlas by character id, which must be 1 to 5. The id
 * becomes zero-based and is added to a starting index that depends on TYPE, each TYPE with its own
 * atlas. Example: MiniCharaFace with id 3 reads index 44+2 = 46 of the common atlas. Out-of-range
 * ids log an error and return null.
 */
using UnityEngine;

namespace Drasavio
{
	public static class LoadCharaImage
	{
		public enum TYPE
		{
			MiniChara,
			MiniCharaFace,

			NUM,
		}

		#region 画像読み込み

		/// <summary>
		/// キャラの画像をロードする
		/// </summary>
		public static UnityEngine.Sprite LoadCharaSprite(TYPE type, int character_id)
		{
			if(character_id <= 0 || character_id > 5)
			{
				Debug.LogError("配列外のキャラクターIDがきました");
				return null;
			}
			//Atlasのキャラクタidは１が0です
			character_id--;

			//テクスチャを参照してアトラスから持ってくる
			UnityEngine.Sprite _tex = null;

			//最初のキャラIDのナンバー
			int _start_add_id = 0;
			switch(type)
			{
			case TYPE.MiniChara:
				{
					_start_add_id = 0;
					_tex = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_chara)[_start_add_id + character_id];
				}
				break;
			case TYPE.MiniCharaFace:
				{
					_start_add_id = 44;
					_tex = Core.Atlas.AtlasTable.LoadAtlas(Core.Atlas.AtlasTable.eAtlasTable._Common_common)[(_start_add_id + character_id)];
				}
				break;
			}
			return _tex;

		}

		#endregion
	}


}
