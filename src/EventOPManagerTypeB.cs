/*
 * Counts time on the event opening screen and moves to the event story main scene when OpTimer
 * seconds have passed or the next button is pressed, whichever comes first. StopFlg is shared by
 * the button listener and Update, so the transition is requested only once.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// イベントOPの時間経過またはボタンでシーンを進める
/// </summary>
public class EventOPManagerTypeB: MonoBehaviour
{
    public Button BtnNextScene;
    public float DownTimer;

    private bool StopFlg;

    /// <summary>
    /// Seconds before the automatic transition; the inspector value replaces this default.
    /// </summary>
    public float OpTimer = 35.0f;

	// Use this for initialization
	void Start ()
    {
        DownTimer = 0;

        BtnNextScene.onClick.AddListener( () =>
        {
            // すでにシーンを飛ばす準備がされているならなにもしない
            if( StopFlg )
                return;
            // シーン遷移開始フラグを立てておく
            StopFlg = true;

            // イベントストーリーメインへ遷移
            Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryMain();        
        } );
	}
	
	// Update is called once per frame
	void Update ()
    {
        DownTimer += Time.deltaTime;
        if (DownTimer >= OpTimer)
        {
            // すでにシーンを飛ばす準備がされているならなにもしない
            if (StopFlg)
                return;
            // シーン遷移開始フラグを立てておく
            StopFlg = true;

            // イベントストーリーメインへ遷移
            Core.Base.CachedMonoSingleton<EventManagerTypeB>.instance.ChangeSceneToEventStoryMain();
        }
    }
}
