/*
 * Finds the child named "VievScreen_" plus the screen number, records the background id, and asks
 * LoadAssetBundle to load the sprite named by that id into the child's Image.
 */
using UnityEngine;
using Core;
using Core.Base;
using UnityEngine.UI;
using System;

public class TalkScreenManager : MonoBehaviour {
    public int sBgId;


    /// <summary>
    /// 会話画面に、画面演出を設置.
    /// </summary>
    public void SetScreenBG( int screenNumber, int bgID ) {
		// チャイルドから「VievScreen」という名前のものを取ってくる.
		foreach (Transform child in this.transform) {
			// The match must be exact; if no child matches, nothing loads and sBgId is unchanged.
			if( child.name == "VievScreen_" + screenNumber.ToString() )
			{
                sBgId = bgID;

                // The lambda captures the matched child, so a sprite that arrives later still goes
                // to that screen.
                Action<Sprite> loadProc = (sprite) =>
                {
                    Image img = child.GetComponent<Image>();
                    img.sprite = sprite;
                };

                int imgID = sBgId;
                CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite(imgID.ToString(), loadProc);
			}
		}
	}
}
