/*
 * Opens the present box through AppManager on tap, unless a scene change is running; Image and
 * Button are required on the object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;

[RequireComponent(typeof(UnityEngine.UI.Image))]
[RequireComponent(typeof(UnityEngine.UI.Button))]
public class mypage_btn_present : MonoBehaviour
{
	void Start ()
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            CachedMonoSingleton<AppManager>.instance.mypage_btn_present();
		});
	}
}
