/*
 * Leaves the event opening when the skip button is pressed or after OpTimer seconds, whichever
 * comes first; StopFlg makes the transition run once.
 */
using UnityEngine;
using Core;
using Core.Base;

public class EventOPManager : MonoBehaviour
{
	public UnityEngine.UI.Button BtnNextScene;


	public float OpTimer = 35;			//OPが自動で流れる時間
	public float DownTimer;				//カウントタイマー
	bool StopFlg = false;				//SKIPボタンを押したかどうか

	void Start ()
	{
		DownTimer = 0;
		BtnNextScene.onClick.AddListener( delegate()
		{
			if ( !StopFlg )
			{
				StopFlg = true;
				// A movie started through MovieEvent goes to its own destination; otherwise the
				// event is entered.
				if ( MovieEvent.ChangeNextScene() )
				{
					return;
				}
				CachedMonoSingleton<EventManager>.instance.AcessToEvent();
			}
		} );
	}

	// Update is called once per frame
	void Update ()
	{
		DownTimer += Time.deltaTime;
		if ( DownTimer >= OpTimer && !StopFlg )
		{
			StopFlg = true;
			if ( MovieEvent.ChangeNextScene() )
			{
				return;
			}
			CachedMonoSingleton<EventManager>.instance.AcessToEvent();
		}
	}
}
