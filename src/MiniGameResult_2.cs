/*
 * Shows the mini-game result screen. SetPopUp_2 stores the score figures and labels.
 * StartAnimation rates the score against the past high score, shows a matching character line and
 * loads a voice. The ResultAnimation coroutine then counts up the total, reveals six result rows,
 * optionally pops the story button in, and runs the daily mission check. m_TouchFlag is shared by
 * every button handler: it is set while the screen animates or a request is pending and cleared
 * only by callbacks, and any touch during the animation sets m_SkipFlag, which the coroutines read
 * to jump to their end states.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Sound;
using Core.Base;
using Drasavio;

public class MiniGameResult_2 : MonoBehaviour
{
	/// <summary>
	/// Seconds for the total score count-up; ResultAnimation lerps the counter from 0 to the score
	/// over this span.
	/// </summary>
	const float _total_score_frame = 0.7f;
	/// <summary>
	/// Pause in seconds after each result row is revealed; dropped when the animation is skipped.
	/// </summary>
	const float _text_frame = 0.35f;
	/// <summary>
	/// The story button grows to this scale over _scale_frame seconds, then shrinks back to 1 in
	/// half that time (0.25 s, then 0.125 s).
	/// </summary>
	const float _max_button_scale = 1.3f;
	const float _scale_frame = 0.25f;

	//吹き出しの1行に表示できる文字数
	private const int m_max_font_num = 9;
	
	//5000未満ならBAD
	private const int m_bad_score = 5000;

	//総合スコアなので、3万を目標にする
	private const int m_high_score = 30000;
	
	//今までのハイスコアに対してこの割合を下回るとBAD
	private const float m_noraml_score = 0.7f;
	
	public CommonPopUp _pop_up;
	public Button _story_button;
	public Button _retry_button;
	
	/// <summary>
	/// Element 0 holds the first 9 characters of the comment and element 1 the rest;
	/// SetCharaComment hides element 1 when the comment fits one line.
	/// </summary>
	public Text[] _chara_text;	//結果演出のキャラクターのセリフ
	/// <summary>
	/// Needs at least PARAM.NUM (6) entries, indexed like m_Value and m_CommonText.
	/// </summary>
	public Text[] _result_text;	//リザルト表示
	/// <summary>
	/// Needs at least 10 entries; SetPopUp_2 writes indices 0 to 9 in PARAM_TITLE order.
	/// </summary>
	public Text[] _result_title_text;
	public MiniGameGlassManager glass_manager;
	public GameObject ItemBuyBasePrefab;
	
	public GameObject _total_score_counter;
	public Image _mini_chara;
	public GameObject _result_animation;
	
	/// <summary>
	/// Numbers for the six result rows in PARAM order; each is formatted with the m_CommonText
	/// entry at the same index.
	/// </summary>
	private int[] m_Value;
	private string[] m_CommonText;
	/// <summary>
	/// Total score of the finished game, used for both the count-up and the rating.
	/// </summary>
	private int m_MaxScore;
	
	/// <summary>
	/// While true, every button handler returns at once. SetPopUp_2 sets it; the mission check
	/// callback, failed game starts and cancelled popups clear it.
	/// </summary>
	private bool m_TouchFlag;
	/// <summary>
	/// Set by StartAnimation so that Update only treats touches as skips once the result animation
	/// has begun.
	/// </summary>
	private bool m_AnimationFlag;
	private bool m_SkipFlag;		//アニメーションをスキップする
	/// <summary>
	/// When true, the story button starts at scale zero and ResultAnimation runs ButtonAnimation
	/// before the mission check.
	/// </summary>
	private bool _button_animation;
	/// <summary>
	/// Voice loaded in StartAnimation; it stays null when loading returns nothing, and PlayVoice
	/// then plays nothing.
	/// </summary>
	private SeInfo m_VoiceInfo;
	
	//取得すべき情報の数
	private enum PARAM
	{
		INTERIA,
		AVATAR,
		THIS_WEEK_HIGH_SCORE,
		TOTAL_HIGH_SCORE,
		RANKING,
		MONEY,
		/// <summary>
		/// Count of result rows (6); sizes m_Value and m_CommonText and bounds the reveal loop.
		/// </summary>
		NUM
	}
	
	private int m_CharacterID;

	private int m_TotalHighScore;

	/// <summary>
	/// Index 0 is read as the current game vitality; 0 or less blocks a retry.
	/// </summary>
	private int[] dataGame = new int[2];
	private CMiniGame cGame = new CMiniGame();
	
	/// <summary>
	/// Voice id formats: the row is indexed by SCORE (BAD, NORMAL, GOOD), the column by
	/// StartAnimation's random 0 or 1, and the character id goes into {0}.
	/// </summary>
	private readonly string[,] m_character_voice_start_id = new string[,]{
		{"7{0}5116","7{0}5118"},
		{"7{0}5114","7{0}5117"},
		{"7{0}5115","7{0}5119"},
	};
	
	enum PARAM_TITLE
	{
		RESTORE_MESSAGE,	//リストアメッセージ
		TOTAL_SCORE,		//スコア詳細
		INTERIA_TITLE,	//インテリアボーナス
		AVATER_TITLE,	//アバターボーナス
		WEEK_SCORE,		//今週のハイスコア
		NOW_SCORE,		//今までのハイスコア
		RANK,			//現在のランキング
		STAR,			//獲得スター
		CLOSE_BTN,		//閉じるボタン(文字の表示変更)
		RETRY_BTN,		//もう一度プレイボタン(文字の表示変更)
		NUM
	}
	
	/// <summary>
	/// Rating returned by CheckTotalScore; its value indexes the voice id table rows.
	/// </summary>
	enum SCORE
	{
		BAD,	//誠意なさすぎ
		NORMAL,	//いつも通り
		GOOD,	//高得点おめでとう
		NUM,
	}
	
	/// <summary>
	/// With true, the button is hidden at scale zero until ButtonAnimation grows it. With false, it
	/// shows at full size and the result animation goes straight to the mission check.
	/// </summary>
	public void SetButtonAnimation(bool animate){
		_button_animation = animate;
		if(animate)
			_story_button.transform.localScale = Vector3.zero;
		else
			_story_button.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Hiding the story button moves the retry button to x = 0, keeping its y and z, so it sits
	/// alone in the centre.
	/// </summary>
	public void SetButtonActive(bool active){
		_story_button.gameObject.SetActive(active);
		if(!active){
			_retry_button.transform.localPosition = new Vector3(0,_retry_button.transform.localPosition.y,_retry_button.transform.localPosition.z);
		}
	}
	
	public void OnTapButtonClose()
	{
		if (m_TouchFlag)
		{
			return;
		}
		// Taps with more than one finger are ignored. The flag is set after this check so that a
		// second tap cannot start another scene change.
		if( Input.touchCount > 1 ){return;}
		m_TouchFlag=true;
		
		//決定音
		SoundManager.instance.sePlay(SEID.BUTTON_OK);
		
		CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._MiniGame_Top,
			Core.Scene.ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.ALLDestory,
			true
		);
	}

	/// <summary>
	/// リトライボタンを押下する
	/// </summary>
	public void OnTapButtonRetry()
	{
		if (m_TouchFlag)
		{
			return;
		}
		if( Input.touchCount > 1 ){return;}
		m_TouchFlag=true;
		//決定音
		SoundManager.instance.sePlay(SEID.BUTTON_OK);
		
		// dataGame is computed here from cProfile. OpenPopUpWindow computes it again from a
		// ModUserProfile, and that is the value its vitality check reads.
		CIUserProfile cProfile=new CIUserProfile();
		CUser cUser=new CUser();
		cUser.getUserProfile( this, (res)=>{
			cProfile.game_vitality = res.game_vitality;
			cProfile.game_vitality_update = res.game_vitality_update;
		});
		dataGame = DataCommon.getGameCurrentData( cProfile.game_vitality, cProfile.game_vitality_update );
		
		// On false, OpenPopUpWindow's popups take over; those paths either call StartGameCheck
		// themselves or clear m_TouchFlag.
		if ( false == OpenPopUpWindow() )
		{
			return;
		}
		
		StartGameCheck();
	}
	
	/// <summary>
	/// ストーリーへ飛ぶボタンを判定する
	/// </summary>
	public void OnTapButtonStory()
	{
		if (m_TouchFlag)
		{
			return;
		}
		
		if( Input.touchCount > 1 ){return;}
		//決定音
		SoundManager.instance.sePlay(SEID.BUTTON_OK);

		// This handler does not set m_TouchFlag; it only rejects taps while another action holds
		// the flag.
		CachedMonoSingleton<AppManager>.instance.menu_btn_story();
	}
	
	/// <summary>
	/// ポップアップ画面の設定
	/// </summary>
	/// <param name="pScore">トータルスコア</param>
	/// <param name="pItemBonus">インテリアボーナス</param>
	/// <param name="pAvatarBonus">アバターボーナス</param>
	/// <param name="pWeekScore">今週のハイスコア</param>
	/// <param name="pPastWeekScore">過去含む最高得点者のスコア</param>
	/// <param name="pNowRank">現在のランキング</param>
	/// <param name="count">獲得スター数</param>
	public void SetPopUp_2( int pScore,int pItemBonus,int pAvatarBonus,int pWeekScore,int pPastWeekScore,int pNowRank,int pMoney, int mainCharaId, int count )
	{
		//結果演出を実行するため
		m_CharacterID = mainCharaId;
		// Holding the flag here keeps the buttons inert until the animation's mission check
		// callback clears it.
		m_MaxScore = pScore;
		m_TouchFlag = true;//ポップアップウインドウが開かない様に制御
		
		//メインキャラ画像差し替え
		if(m_CharacterID > 0){
			// Only ids above 0 load a sprite; for 0 or less, the current sprite stays and an error
			// is logged.
			_mini_chara.sprite = LoadCharaImage.LoadCharaSprite(
				LoadCharaImage.TYPE.MiniChara,	//miniキャラか冠位で分岐
				m_CharacterID	//sprite or icon
			);
		}else{
			Debug.LogError("キャラクター番号0が来ました");
		}
		
		//キャラクターのコメント表示
		for (int i=0; i<_chara_text.Length; i++)
		{
			_chara_text[i].gameObject.SetActive(true);
		}
		
		//獲得値に以下の値が取得できていないと正常値ではない
		//リザルトで表示する配列の長さ。
		int array_length = (int)PARAM.NUM;

		// Stored for CheckTotalScore and also shown as the all-time high score row.
		m_TotalHighScore = pPastWeekScore;	

		//リザルト表示
		for (int i = 0 ; i < array_length ; i++)
		{
			// Rows start hidden; ResultAnimation turns each one on as it writes it.
			_result_text[i].gameObject.SetActive(false);
		}
		
		//それぞれ必要な数字を配列化する
		m_Value = new int[array_length];
		m_Value[0] = pItemBonus;
		m_Value[1] = pAvatarBonus;
		m_Value[2] = pWeekScore;
		m_Value[3] = m_TotalHighScore;
		m_Value[4] = pNowRank;
		m_Value[5] = pMoney;

		//それぞれ必要な数字を格納している変数の定義
		m_CommonText = new string[array_length];
		// Each format takes the m_Value entry at the same index; for example, a rank of 12 shows
		// as 12位 and 3 stars as 3個.
		m_CommonText[0] = "{0}%";	//インテリアボーナス
		m_CommonText[1] = "{0}%";	//アバターボーナス
		m_CommonText[2] = "{0}pt";
		m_CommonText[3] = "{0}pt";
		m_CommonText[4] = "{0}位";
		m_CommonText[5] = "{0}個";

		//リザルト表示のタイトルを変更する
		_result_title_text[0].text = "Game体力回復まであと";
		_result_title_text[1].text = "Total Score";
		_result_title_text[2].text = "インテリアボーナス";
		_result_title_text[3].text = "アバタボーナス";
		_result_title_text[4].text = "今週のハイスコア";
		_result_title_text[5].text = "今までのハイスコア";
		_result_title_text[6].text = "現在のランキング";
		_result_title_text[7].text = "獲得スター";
		_result_title_text[8].text = "Close";
		_result_title_text[9].text = "もう一度プレイ";
	}
	
	/// <summary>
	/// 結果演出を開始する
	/// </summary>
	public void StartAnimation()
	{
		m_AnimationFlag = true; //アニメーションの制御フラグ
		
		// The rating selects the voice row, and the one random 0 or 1 picks both the voice column
		// and which of two comments is shown, so the voice and text belong to the same pair.
		int id = (int)CheckTotalScore();
		int rand = UnityEngine.Random.Range(0, 2);
		string loadSeId = string.Format(m_character_voice_start_id[id,rand],m_CharacterID);
		SetCharaComment((SCORE)id,rand);
		
		//気持ちボイス読み込み
		CachedMonoSingleton<LoadAssetBundle>.instance.LoadSEInfo(
			loadSeId,
			(info)=>{
				// The animation starts whether or not a voice was found; m_VoiceInfo is only set
				// when info is not null.
				if(info != null){
					m_VoiceInfo = info;
					StartCoroutine(ResultAnimation());
				}else{
					StartCoroutine(ResultAnimation());
				}
			}
		);
	}
	
	/// <summary>
	/// Rules are checked in order: BAD below 5000 or below 70% of the past high, then GOOD at 30000
	/// or more, then NORMAL below the past high, else GOOD. With a past high of 20000 the BAD line
	/// is 14000: 12000 is BAD, 18000 NORMAL, 22000 GOOD. Against a past high of 50000, 30000 is
	/// still BAD because the 35000 check comes first.
	/// </summary>
	private SCORE CheckTotalScore(){
		//今までのハイスコアのx倍以下だと落胆
		float data_lowest_score = m_TotalHighScore * m_noraml_score;
	
		if(m_MaxScore<m_bad_score || m_MaxScore < data_lowest_score){
			//点数が低いので、誠意なさすぎコメントへ飛ぶ
			return SCORE.BAD;
		}else if(m_MaxScore >= m_high_score){
			//高得点ならいつでもGOOD
			return SCORE.GOOD;	
		}else if(m_MaxScore < m_TotalHighScore){
			//総合得点以下なのであまりよくないコメント
			return SCORE.NORMAL;
		}
	
		//それ以外はGOOD
		return SCORE.GOOD;

	}
	/// <summary>
	/// キャラクターのコメントを取得
	/// </summary>
	/// <param name="id"></param>
	private void SetCharaComment(SCORE id,int rand)
	{
		// Picks one of two lines per character id 1 to 5 and rating: rand 0 gives the first, 1 the
		// second. Any other id leaves the comment empty.
		string comment = string.Empty;

		switch(m_CharacterID)
		{
			case 1:	//ジャーン
			switch (id)
			{
			case SCORE.BAD:
				if(rand <= 0){
					comment = "もう諦めるのか？　応援するから頑張れ";
				}else{
					comment = "魅力的な女になれよ";
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					comment = "惜しかったな、　　あと少しだったのに";
				}else{
					comment = "お前の実力はこんなもんじゃないよな？";
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					comment = "まだまだできるよなもっと喜ばせてくれ";
				}else{
					comment = "魅力的すぎて、　　何も言うことはない";
				}
				break;
			}
			break;
			case 2:	//ジョバンニ
			switch (id)
			{
			case SCORE.BAD:
				if(rand <= 0){
					comment = "良い日もあれば、　ダメな日もあるよ";
				}else{
					comment = "魅力的になれる　　素質があると思うよ";
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					comment = "諦めずに頑張って！応援してるよ♪";
				}else{
					comment = "もっとうまくできる見守ってるからね";
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					comment = "この調子で、　　　次も頑張ってね！";
				}else{
					comment = "魅力的すぎて、直視できないくらいだよ";
				}
				break;
			}
			break;
			case 3:	//ギアーム
			switch (id)
			{
			case SCORE.BAD:
				if(rand <= 0){
					comment = "調子悪かったん？　お前らしくないな～";
				}else{
					comment = "ちょっと魅力が　　足らへん、魅力がな";
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					comment = "惜しいっ！次こそ、絶対大丈夫や！";
				}else{
					comment = "次はもっと上を　　目指すんやで！";
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					comment = "この調子でますます俺を夢中にさせてな";
				}else{
					comment = "見つめられるだけでドキドキする";
				}
				break;
			}
			break;
			case 4:	//タリス
			switch (id)
			{
			case SCORE.BAD:
				if(rand <= 0){
					comment = "気を落とさないでね頑張ればいいんだよ";
				}else{
					comment = "魅力が足りなかったかもしれないね";
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					comment = "あと少しだったよ　頑張ってね";
				}else{
					comment = "いつだって、　　　応援してるよ";
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					comment = "やっぱりすごいよ　応援してるね";
				}else{
					comment = "僕を夢中にさせて、どうするつもり？";
				}
				break;
			}
			break;
			case 5:	//ドナヴィ
			switch (id)
			{
			case SCORE.BAD:
				if(rand <= 0){
					comment = "全然ダメだな。　　次は頑張れよ";
				}else{
					comment = "魅力が足りてない　同じ失敗するなよ？";
				}
				break;
			case SCORE.NORMAL:
				if(rand <= 0){
					comment = "次に頑張ればいい　そうだろ？";
				}else{
					comment = "魅力が足りてない　同じ失敗するなよ？";
				}
				break;
			case SCORE.GOOD:
				if(rand <= 0){
					comment = "お前ならできるって思ってたけどな！";
				}else{
					comment = "なんで急にそんな　綺麗になってるんだ";
				}
				break;
			}
			break;
		}

		//吹き出しのテキスト一文字の数は9文字が限界までしか表示できないのでそれ以降は改行させるための修正
		if(comment.Length <= 9)
		{
			_chara_text[0].text = comment;
			_chara_text[1].gameObject.SetActive(false);

		}else{

			int nextline = comment.Length - 9;//次の行の長さ

			_chara_text[0].text = comment.Substring(0,9);
			_chara_text[1].text = comment.Substring(9,nextline);
		}
	}
	
	/// <summary>
	/// 演出追加
	/// </summary>
	/// <returns></returns>
	private IEnumerator ResultAnimation()
	{
		UINumberManager totalScore = _total_score_counter.GetComponent<UINumberManager>();
		float frame = 0.0f;
		float value = 0.0f;
		int se_count = 0;

		// A score of 0 or less skips the count-up and leaves the counter as it is.
		if( m_MaxScore > 0 )
		{
			while( frame < _total_score_frame )
			{
				frame += Time.deltaTime;
				if( frame > _total_score_frame )
				{
					frame = _total_score_frame;
				}

				//スキップフラグが立っていた場合
				if(m_SkipFlag){
					frame = _total_score_frame;
				}
				
				value = m_MaxScore;
				// frame is clamped so the last step writes exactly the score. For example, 0.35 s
				// into 0.7 s with a score of 20000 shows 10000. A skip jumps frame to the end in
				// one step.
				totalScore.count = (int)Mathf.Lerp(0.0f, value, frame/_total_score_frame);
				
				// Plays a tick every COUNT_SE_PLAY + 2 frames: se_count climbs past the limit,
				// plays, and restarts at 0. No ticks play while skipping.
				if( se_count > MiniGameGlobalValue.COUNT_SE_PLAY ){
					se_count = 0;
					if(!m_SkipFlag)
						SoundManager.instance.sePlay(SEID.tensuu);
				}else{
					se_count ++;
				}
				yield return null;
			}
		}
		
		// The voice starts when the count-up ends, or at once if it was skipped or not run.
		PlayVoice();
		
		SoundManager.instance.sePlay(SEID.tensuu);

		int id_num = 0;

		frame = 0;
		
		// Reveals rows 0 to 5 in order with a 0.35 s pause after each. After a skip, the remaining
		// rows appear within the same frame without sounds.
		while( id_num < (int)PARAM.NUM ){
			if(!m_SkipFlag) SoundManager.instance.sePlay(SEID.tumse);
			_result_text[id_num].gameObject.SetActive(true);
			_result_text[id_num].text = string.Format(m_CommonText[id_num],m_Value[id_num]);
			id_num ++;
			if(!m_SkipFlag)yield return new WaitForSeconds(_text_frame);
		}

		yield return null;
		
		//出現してからボタンを表示させるかさせないかの分岐
		if(_button_animation){
			StartCoroutine(ButtonAnimation());
		}else{
			m_SkipFlag = false;
			//デイリーミッションのクリアチェック
			CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(
				MISSION_TYPE.GAME_MISSION,
				(res)=>{
					if(res){
						UIPopupWindow.OpenTemplate(
							UIPopupWindow.Type.OK,
							"デイリーミッションクリア!",
							"報酬はメッセージボックスで、お受け取りください。"
						);
					}
					m_TouchFlag = false;
				}
			);	
		}
	}
	
	/// <summary>
	/// ボイス報酬の再生
	/// </summary>
	private void PlayVoice()
	{	
		if(m_VoiceInfo != null){
			SoundManager.instance.jinglePlay(m_VoiceInfo, 1.0f, 0.05f);
		}
	}
	
	/// <summary>
	/// ボタンのアニメーション
	/// </summary>
	/// <returns></returns>
	private IEnumerator ButtonAnimation()
	{
		// Growth starts from the button's current scale, which SetButtonAnimation(true) set to
		// zero.
		if(!m_SkipFlag) SoundManager.instance.sePlay(SEID.tumclear);
		float frame = 0.0f;
		float animation_frame = _scale_frame;
		Vector3 now_scale = _story_button.transform.localScale;
		float size = now_scale.x;
		float start = size;
		Vector3 scale;
		
		while( frame < animation_frame )
		{
			frame += Time.deltaTime;
			if( frame > animation_frame )
			{
				frame = animation_frame;
			}
			// A skip breaks out after writing the current size, and the shrink phase then finishes
			// from there.
			size = Mathf.Lerp(start,_max_button_scale,frame/animation_frame);
			scale = new Vector3(size,size,size);
			_story_button.transform.localScale = scale;
			if(m_SkipFlag){
				break;
			}
			
			yield return null;
		}
		
		frame = 0.0f;
		// The shrink phase takes half the time (0.125 s), starts from wherever growth stopped and
		// ends at scale 1; a skip sets scale 1 on its next pass.
		animation_frame *= 0.5f;
		size = _story_button.transform.localScale.x;
		start = size;
		
		while( frame < animation_frame )
		{
			frame += Time.deltaTime;
			if( frame > animation_frame )
			{
				frame = animation_frame;
			}
			if(m_SkipFlag){
				frame = animation_frame;
			}
			size = Mathf.Lerp(start,1,frame/animation_frame);
			scale = new Vector3(size,size,size);
			_story_button.transform.localScale = scale;		
			
			yield return null;
		}
		
		m_SkipFlag = false;
		//デイリーミッションのクリアチェック
		CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(
			MISSION_TYPE.GAME_MISSION,
			(res)=>{
				if(res){
					UIPopupWindow.OpenTemplate(
						UIPopupWindow.Type.OK,
						"デイリーミッションクリア!",
						"報酬はメッセージボックスで、お受け取りください。"
					);
				}
				m_TouchFlag = false;
			}
		);
	}
	
	/// <summary>
	/// リトライ不可の場合の処理を実施する
	/// </summary>
	/// <returns>trueなら可。falseなら不可</returns>
	private bool OpenPopUpWindow()
	{
		// Vitality is read from a new ModUserProfile; dataGame[0] of 0 or less means no play is
		// left.
		ModUserProfile cProfile=new ModUserProfile();
		dataGame = DataCommon.getGameCurrentData( cProfile.GameVitality, cProfile.GameVitalityUpdate );
		List<CIMstItem> m_item_lists=new List<CIMstItem>();

		int recovery_item_id = 2; /* 体力回復ゲーム */
		string vital_name = "Game体力";
		
		// Looks up master item 2; the first row's name fills the popup texts.
		m_item_lists = DataControllerBase.GetMasterItem(this,"id = "+recovery_item_id.ToString());

		string item_name = m_item_lists[0].name;
		if( 0 >= dataGame[0] )
		{
			// With no vitality, a review popup is requested and owned items are fetched by
			// callback. Meanwhile false returns at once, so the caller stops and the popups decide
			// what happens next.
			CachedMonoSingleton<AppManager>.instance.CreateReviewPopup(CONFIG.REVIEW_POPUP_GAME_END_ENABLE);
			//体力回復アイテムの所持数を取得
			CItem UserItem =new CItem();
			UserItem.getUserItems(this,(List<CIUserItem> item)=>{
				int itemNum =0;
				int itemId =0;
				// Sums value over every owned item whose effect_type is 2; itemId ends as the id
				// of the last match.
				for(int i=0;i<item.Count;i++){
					if(item[i].effect_type==recovery_item_id){
						itemId =item[i].id;
						itemNum +=item[i].value;
					}
				}
				if(itemNum > 0)
				{
					//回復アイテムを使用する
					MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple(
						"Game",	//Gameは体力
						string.Format("{0}がありません。\nアイテムを使用して回復しますか？",vital_name),
						Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY,
						itemNum,	//所持している回復アイテムの数					
						dataGame[0],	//アイテムで回復する必要がある体力
						(itemUseNum)=>{
							// The item is only used when CheckVital reports that vitality is not
							// at its maximum; otherwise an error popup opens and its OK clears
							// m_TouchFlag.
							if(!UserItem.CheckVital(Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY))
							{
								UserItem.useItem(this,itemId,Constants.ITEM_EFECT_TYPE.RECOVER_GAME_VITALITY,itemUseNum,0,(result)=>{
									// On success, the popup's OK resets the glass manager's
									// vitality and starts the game; for example, owning 5 and
									// using 2 shows 3 remaining. On failure, the buttons are
									// freed.
									if(result)
									{
										//残りは、所持数から使用した数を引いた数
										string concat = string.Format(
											"{0}を\n{1}つ使って体力を{2}回復しました。\n残り　　:　{3}個",
											item_name,itemUseNum,itemUseNum,itemNum - itemUseNum
											);
										//ポップアップを表示し、スタートボタンを押下したら、ゲームを起動
										_pop_up.Reset();
										_pop_up.SetText(concat);
										_pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
										_pop_up.SetPosition(new Vector3(35,0,0));
										_pop_up.SetHeight(150);
										UIPopupWindow.OpenTemplate(
											UIPopupWindow.Type.OK,
											"Game",
											concat,
											_pop_up,
											() =>
											{
												glass_manager.ResetVitalParameter();
												StartGameCheck();
												return true;
											},
											null
										);
									}
									else
									{
										m_TouchFlag = false;
									}
								});
							}
							else
							{
								_pop_up.Reset();
								_pop_up.SetText(string.Format("{0}は最大のため、アイテムの使用はできません。", "現在のGame体力"));
								_pop_up.SetTextAnchor(TextAnchor.MiddleLeft);
								_pop_up.SetFontSize(25);
								_pop_up.SetHeight(70);
								UIPopupWindow.OpenTemplate(
									UIPopupWindow.Type.OK,
									"アイテム使用エラー",
									"",
									_pop_up,
									() =>
									{
										m_TouchFlag = false;
										return true;
									},
									null
								);
							}
							
							return true;
						},
						() =>
						{
							// Cancelling the use popup frees the buttons.
							m_TouchFlag = false;
							return true;
						}
					);
				}
				else
				//回復アイテムがないと、購入を促す処理
				{
					// With no recovery items, the shop is offered. OK instantiates the purchase
					// prefab and buys item 2, and a completed purchase resets vitality and frees
					// the buttons; cancel frees them at once.
					_pop_up.Reset();
					_pop_up.SetText(
						"体力が足りません。\n" +
						string.Format("{0}を購入しますか？",item_name)
					);
					
					_pop_up.SetTextAnchor(TextAnchor.MiddleCenter);
					_pop_up.SetHeight(100);
					
					UIPopupWindow.OpenTemplate(
						UIPopupWindow.Type.CANCEL_OK,
						"Game",
						"体力が足りません\nショップへ行きますか？",
						_pop_up,
						() =>
						{
						GameObject buy_prefab = Instantiate(ItemBuyBasePrefab) as GameObject;
						BuyItemOtherScene buyItem = buy_prefab.GetComponent<BuyItemOtherScene>();
				
						buyItem.BuyItem(2,() =>
							{
								glass_manager.ResetVitalParameter();
								m_TouchFlag = false;
							},()=> {
								//何もしないとバグるためにの空白
							});
							return true;
						},
						() =>
						{
							m_TouchFlag = false;
							return true;
						}
					);
				}
			});
			return false;
		}
		//体力がある場合はゲームをプレイできるようにする。
		else
		{
			return true;
		}
	}
	
	/// <summary>
	/// ゲームの開始チェック
	/// </summary>
	private void StartGameCheck()
	{
		// Asks the server to start a game. A null result or a non-zero result_code frees the
		// buttons so retry can be tapped again; code 0 proceeds.
		cGame.StartMiniGame(this,(CIGameStartInfo result)=>{
			if( null != result )
			{
				if( 0 == result.result_code )
				{
					// Fever detail is reset before the callback fills it: the campaign is copied
					// when the remaining span is above zero, otherwise its type is set to NONE.
					MiniGameGlobalValue.FEVER_DETAIL = new BonusManager.FEVER_STRUCT();
									
					CachedMonoSingleton<BonusManager>.instance.CheckGameFever((res)=>{
						//フィバータイムが有効ならセット
						if (res.span.TotalSeconds > 0) 
						{
							MiniGameGlobalValue.FEVER_DETAIL.campaign = res.campaign;
						} else {
							MiniGameGlobalValue.FEVER_DETAIL.campaign.type = (int)CimlGlobalParams.CAMPAIGN_TYPE.NONE;
						}
					},0);
					
					//パスするためのゲームkey
					MiniGameGlobalValue.GAME_KEY = result.game_key;
					// The game key from the start response stays in MiniGameGlobalValue for the
					// game scene.
					CachedMonoSingleton<SceneManager>.instance.ChangeScene(
						SceneList.eScene._MiniGame,
						Core.Scene.ChangeSceneManager.eChangeType.Fade,
						SceneManager.ChangeType.ALLDestory,
						true
					);
				}
				else
				{
					m_TouchFlag = false;
				}
			}
			else
			{
				m_TouchFlag = false;
			}
		});
	}
	//fever演出の表示と配置の操作。
	public void SetFeverAnimation(){

		// Grows this object's RectTransform height by the fever element's height; for example, 600
		// + 120 gives 720.
		_result_animation.gameObject.SetActive(true);

		//演出の高さ分だけ自身のサイズを広げる
		Vector2 sd = gameObject.GetComponent<RectTransform> ().sizeDelta;
		sd.y +=_result_animation.gameObject.GetComponent<RectTransform> ().sizeDelta.y;
		gameObject.GetComponent<RectTransform> ().sizeDelta = sd;
	}
	
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// All flags start false, so skip detection waits for StartAnimation and the story button
		// keeps its scale unless SetButtonAnimation is called.
		m_SkipFlag = false;
		m_AnimationFlag = false;
		_button_animation = false;
	}
	
	/// <summary>
	/// 演出をスキップするか
	/// </summary>
	void Update()
	{
		// Touches are ignored once a skip is set or before the animation starts; any touch while
		// animating sets the flag that both coroutines read.
		if(m_SkipFlag){
			return;
		}
		
		if(!m_AnimationFlag){
			return;
		}
		
		if( 0 < Input.touchCount ){
			//演出をスキップさせる
			m_SkipFlag = true;
		}
	}
}
