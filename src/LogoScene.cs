using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Drasavio;
using UnityEngine.UI;


public class LogoScene : SceneBase
{
    Timer GotoTimer = new Timer(3);

	private bool SystemInit = false;
	private bool isMove = false;
	public override string mSceneName { get { return "00_Logo"; } }
	public override float GameMainSize_W { get { return 1; } }
	public override float GameMainSize_H { get { return 1; } }

	#region Logo登場

	public UnityEngine.Sprite [] LogoSprites;
	public UnityEngine.UI.Image LogoImage;
	public UnityEngine.UI.Image MaskImage;
	private int SpriteIndex = 0;
	private bool changeLogo = true;

	#endregion

	#region お知らせ

	public NewsWindow _news_content;

	List<CIMstPopMessages> m_MessageList;
	const float m_limmit_connect = 25.0f; // 25秒まで通信する
	float m_ConnectTime = 0.0f;	// 通信時間

	#endregion

	public override IEnumerator Wait_Action( ) { 

		CheckDeleteHash();

		yield return 0;
	}

    private string m_key;

    /// <summary>
    /// 起動時の操作させないためのブロック
    /// </summary>
    private void CheckDeleteHash()
    {
        m_ConnectTime = 0.0f;
        
        NetworkTemplate.NonBasePopUp hBlockPop = new NetworkTemplate.NonBasePopUp();

        CCommon hCCommon = new CCommon();

        m_Connect = false;

        hCCommon.DownloadPopMessages(this, (res) =>
            {
                m_Connect = true;
                if (res)
                {
                    m_MessageList = DataControllerBase.GetMasterPopMessages(this);
                    if (m_MessageList.Count <= 0)
                    {
                        // お知らせが無いのでチェックキーを削除する
                        CHash.Del(chash_key.TITLE_POPUP.ToString());
                    }
                }
            }, hBlockPop);
    }

    /// <summary>
    /// 開始時のアニメーション
    /// </summary>
    public override void UpdateStart_Action()
	{
		#if UNITY_EDITOR
		if (!Application.isPlaying) {
			return;
		}
		#endif

		PartytrackManager.Init();
		isMove = false;

        AppManager.instance.SystemInitialize(() =>
        {

			AdjustManager.Init();
			AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial01);
			PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial01);

            SystemInit = true;
			Core.Sound.SoundManager.instance.bgmStop(0.8f);
			// アプリ内通貨初期化

			PurchaseManager.instance.Setup();

			LogoImage.sprite = this.LogoSprites[ this.SpriteIndex ];

			MaskImage.CrossFadeAlpha( 0.0f, 0.0f, false);

			changeLogo = true;
        }
		);
    }

	public void NextSprite()
	{
		this.SpriteIndex++;
		if( this.SpriteIndex >= this.LogoSprites.Length ){
			this.changeLogo = false;
		}else{

			this.MaskImage.CrossFadeAlpha( 0.0f, 0.0f, false);
			this.MaskImage.CrossFadeAlpha( 1.0f, 0.5f, true);
			StartCoroutine( YieldFunction.WaitYieldFunction( 0.5f, ()=>{
				this.LogoImage.sprite = this.LogoSprites[ this.SpriteIndex ];
				this.MaskImage.CrossFadeAlpha( 0.0f, 0.5f, true);

				GotoTimer.TimerResume();
				GotoTimer.Reset();
			}));
		}
	}

    public override void Update_Action()
    {
		// スキップ処理
		if(( Utiles.ScriptCheck || Utiles.StillCheck ) ){
			if( this.SystemInit == true ){
				isMove = true;
				
				NextScene();
				return;
			}
		}

		if( this.changeLogo == true ){

			GotoTimer.Update (Time.deltaTime);

			if(GotoTimer.IsEnd()){
				GotoTimer.Reset ();
				GotoTimer.TimerPause();

				NextSprite();
			}
		}else{
			if (this.SystemInit && !isMove)
			{
				if(PurchaseManager.instance.IsReady || !PurchaseManager.instance.IsSupport)
				{
					isMove = true;
					
					if( Utiles.debug == true )
					{
						NextScene();
					}else{
						NextScene();
					}
					
				}
			}
		}
    }

	public override IEnumerator Removeing_Action()
    {
		AppManager.instance.SetResolution();
        yield return 0;
    }

	private void NextScene(){

		if( Utiles.ScriptCheck == true ){
			SceneManager.instance.ChangeScene(SceneList.eScene._ScriptCheck, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		}else if( Utiles.StillCheck == true ){
			SceneManager.instance.ChangeScene(SceneList.eScene._StillTest, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		}else if( Utiles.DemoMode == true ){
			SceneManager.instance.ChangeScene(SceneList.eScene._Init, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
		}else{

            if (!CHash.isExistKey(chash_key.MOVIE_PLAY_FLAG) || CHash.Get<int>(chash_key.MOVIE_PLAY_FLAG) != 1)
            {
				SceneManager.instance.ChangeScene(SceneList.eScene._OpeningMovie, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
			}else{
                StartCoroutine(this.CheckInformation());
            }
		}
	}

    /// <summary>
    /// おしらせ情報を確認する
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckInformation()
    {
        while (m_Connect == false)
        {
            m_ConnectTime += Time.deltaTime;

            if (m_ConnectTime > m_limmit_connect)
            {
                // 通信時間が制限を越えた
                Debug.LogError("通信時間が" + m_limmit_connect.ToString() + "秒を超えました");
                ChangeSceneTitle();
                yield break;
            }

            yield return null;
        }

        // リストが存在しない
        if (m_MessageList == null || m_MessageList.Count <= 0)
        {
            ChangeSceneTitle();
            yield break;
        }

        int count = 0;
        bool end = false;

        m_key = string.Empty;

        string[] check_array = null;
        m_key = CHash.Get<string>(chash_key.TITLE_POPUP.ToString());
        if (m_key != null)
        {
            check_array = m_key.Split(',');
        }
        while (count < m_MessageList.Count)
        {
            StartCoroutine(OpenInformation(check_array,m_MessageList[count], (r) => { end = r;}));

            while (end == false)
                yield return null;

            end = false;

            count++;
        }
        ChangeSceneTitle();
    }

    private bool m_Connect;
    /// <summary>
    /// シーン移行
    /// </summary>
    private void ChangeSceneTitle()
    {
        if (MovieEvent.CheckPlayMovie(() =>
        {
            SceneManager.instance.ChangeScene(SceneList.eScene._Title, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
        }) == false)
        {
            SceneManager.instance.ChangeScene(SceneList.eScene._Title, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory);
        }
    }

    /// <summary>
    /// お知らせ情報表示
    /// </summary>
    /// <returns></returns>
    private IEnumerator OpenInformation(string[] check_array ,CIMstPopMessages message, System.Action<bool> end)
    {
        // チェックフラグ
        if(check_array != null && check_array.Length > 0)
        {
            for(int i = 0; i < check_array.Length -1; i++)
            {
                if(message.id == int.Parse(check_array[i]))
                {
                    // チェック済みだった
                    // 終了
                    end(true);
                    yield break;
                }
            }
        }

        int platform = message.platform;

        // プラットフォームが一致しない
        if (platform != (int)Utiles.getPlatformType())
        {
            end(true);
            yield break;
        }

        string from = message.date_from;
        string to = message.date_to;

        if (Mathematics.CheckDate(from,to) == false)
        {
            end(true);
            yield break;
        }

        NewsWindow popup = _news_content.GetComponent<NewsWindow>();
        popup.SetInformation(message.message);
        popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "お知らせ", string.Empty, popup, 
            () =>
            {
                if (popup.GetShowFlag())
                {
                    // メッセージがスキップ設定になっていたら
                    m_key += message.id.ToString() + ",";
                    CHash.Add(chash_key.TITLE_POPUP.ToString(), m_key);
                }
                // 終了
                end(true);
                return true;
            }) .GetContent() as NewsWindow;

    }
}
