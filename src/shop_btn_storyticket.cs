/*
 * Click handler that fades to the _ShopStoryTicket scene through SceneManager.ChangeScene with
 * ALLDestory, using the same arguments as the other shop buttons.
 */
using UnityEngine;
using Core.Scene;
using Core.Base;
using Core.Sound;
using Core;

public class shop_btn_storyticket : MonoBehaviour {


	/***********************
	 * メソッドActionイベント *
	 ***********************/
	public 	void Button_Click()
	{

		CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._ShopStoryTicket, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory,true,0);
	}


}
