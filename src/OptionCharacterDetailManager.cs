/*
 * Loads the character asset with a fixed id and makes it a child of this object.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;

public class OptionCharacterDetailManager : MonoBehaviour 
{
	// Use this for initialization
	void Start ()
	{
		//キャラクター情報取得
		CachedMonoSingleton<AssetBundleManager>.instance.LoadCharacter( "510001", ( Character obj ) =>
		{
			//キャラクターリストの更新
			obj.transform.SetParent( transform);
		}, true );
    }

	void Update ()
	{
	}
}
