/*
 * Opens the item screen through AppManager on tap, skipping taps while a scene change is in
 * progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class mypage_btn_item : MonoBehaviour {

	void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            CachedMonoSingleton<AppManager>.instance.menu_btn_item();
        });
	}

	void Update () {
	
	}
}
