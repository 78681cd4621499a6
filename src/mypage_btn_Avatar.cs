/*
 * Opens the closet through AppManager on tap, unless a scene change is in progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_Avatar : MonoBehaviour {

	void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
		    if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
		    CachedMonoSingleton<AppManager>.instance.menu_btn_closet();
		});
	}

	void Update () {
	
	}
}
