/*
 * Opens the fortune screen through AppManager on tap, with no scene-change check.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class mypage_btn_fortune : MonoBehaviour {

	void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() =>
		{
            CachedMonoSingleton<AppManager>.instance.menu_btn_fortune();
        });
	}

	void Update () {
	
	}
}
