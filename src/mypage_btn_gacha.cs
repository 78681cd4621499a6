/*
 * Opens the gacha top through AppManager on tap, ignoring taps during a scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_gacha : MonoBehaviour {

	void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            CachedMonoSingleton<AppManager>.instance.menu_btn_gacha_top();
        });
	}

	void Update () {
	
	}
}
