/*
 * Opens the album through AppManager on tap, skipping taps during a scene change.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_album : MonoBehaviour {

	void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            CachedMonoSingleton<AppManager>.instance.menu_btn_album();
        });
	}

	void Update () {
	
	}
}
