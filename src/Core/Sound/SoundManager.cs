/*
 * Plays background music, jingles and sound effects, and Update advances all three each frame
 * unless the application is paused. Music runs on two AudioSources scheduled on the DSP clock, so
 * the intro hands off to the loop, and each loop pass to the next, with a short sine crossfade. A
 * jingle sets a mute flag that ducks the music until both jingle players go idle or the jingle
 * passes its core time. Effects use a fixed pool of SoundSePlayer slots addressed by play IDs that
 * pack a counter with the slot index, so stale IDs stop matching once a slot is reused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Core.Base;
using Core.Sound;


namespace Core.Sound
{
	/// <summary>
	/// サウンド管理者
	/// </summary>
	public class SoundManager : MonoSingleton<SoundManager>
	{
		void Update() {
			if( mAppliPause ){ return; }
			float dt = Time.deltaTime;
			
			bgmUpdate( dt );
			jingleUpdate( dt );
			seUpdate( dt );
		}
		/// <summary>
		/// Pausing stops both music sources at once; resuming only sets a request that bgmUpdate
		/// serves by replaying the current music from its loop clip.
		/// </summary>
		void OnApplicationPause( bool pause ){
			mAppliPause = pause;
			if( pause ){
				bgmSuspend();
			}else{
				bgmResume();
			}
		}
		private bool		mAppliPause = false;
		
		//━━━━━━━━━━━━━━━━━━━
		// ▼BGM
		//－－－－－－－－－－－－－－－－－－－
		private const float	BGM_CONNECT_SEC		= 0.15f;
		/// <summary>
		/// Music dips to the mute level over 0.2 s when a jingle starts and recovers over 1 s after
		/// it ends.
		/// </summary>
		private const float	BGM_MUTEIN_SEC		= 0.2f;
		private const float	BGM_MUTEOUT_SEC		= 1f;
		/// <summary>
		/// Default fade time in seconds for music, jingle and effect stops.
		/// </summary>
		public const float	DEFAULT_BGM_FADE_SPEED = 0.8f;
		enum BGMMUTE{
			JINGLE = (1<<0),
		}
		private BgmInfo			[]mBgmInfo;			//BGMテーブル
		private BgmInfo			mBgmCurrent;		//現在再生中のBGM
		private AudioSource		mBgmPlayerMain;		//プレイヤー：イントロ用
		private AudioSource		mBgmPlayerNext;		//プレイヤー：ループ用
		private double			mBgmNextPlayTime;	//次ループの再生開始タイミング(dspTime時間)
		private double			mBgmLoopTime;		//ループ時間
		private bool			mBgmStopReq;		//停止リクエスト
		private bool			mBgmResumeReq;		//再開リクエスト
		private bool			mBgmVolumeReq;		//ボリューム設定リクエスト
		private float			mBgmFadeVol;		//フェード終了ボリューム
		private float			mBgmFadeSpeed;		//フェード速度
		private BGMMUTE			mBgmMuteFlag;		//ジングルでMuteかけるやつ
		private float			mBgmMuteVolume;		//mBgmMuteFlagでMuteかけるやつ
		private float			mBgmMutePar;		//ジングル再生時にフェード入りするやつ
		private BgmInfo			mBgmNext;			//次に再生するやつ
		private float			mBgmNextVol;		//次に再生するやつ
		private float			mBgmNextFadeVol;	//次は停止中にやってくるので
		private float			mBgmNextFadeSec;	//フェードアウトやってくる
		private float			mBgmInitMuteSec;	//BGM立上り時にちょっとだけミュートかけるやつ
		private	bool			mStartResume;		//頭から・途中から再生切り替え用
		/// <summary>
		/// Runs from OnInitialize, and all music state set up here must exist before the first
		/// Update.
		/// </summary>
		private void bgmInitialize(){
			//■テーブル生成
			mBgmInfo	= SoundTable.createBgmTable();
			bgmCount	= mBgmInfo.Length;
			//プレイヤーオブジェクト生成
			mBgmPlayerMain = gameObject.AddComponent( typeof( AudioSource ) ) as AudioSource;
			mBgmPlayerNext = gameObject.AddComponent( typeof( AudioSource ) ) as AudioSource;
			mBgmCurrent = mBgmNext = null;
			//■音量
			bgmMasterVolume	= 1f;
			bgmVolume		= 1f;
			mBgmMuteFlag	= 0;
			mBgmMuteVolume	= 0f;
			mBgmMutePar		= 0f;
			mBgmInitMuteSec	= 0f;
			//★★★すげー便利
			gameObject.AddComponent( typeof( AudioListener ) );
		}
		private void bgmSuspend(){
			mBgmPlayerMain.Stop();
			mBgmPlayerNext.Stop();
		}
		private void bgmResume(){
			mBgmResumeReq = true;
		}
		public int bgmCount { get; private set; }//エディタ確認用
		public float bgmVolume { get; private set; }//エディタ確認用
		public float bgmMasterVolume { get; private set; }//エディタ確認用
		public int	bgmPlayId { get; private set; }
		/// <summary>
		/// Out-of-range IDs are ignored. bgmPlayId counts every accepted request, including ones
		/// the other overload then skips as already playing.
		/// </summary>
		public void bgmPlay( BGMID bgmID, float volume = 1.0f, bool replaySame = false, float fade = DEFAULT_BGM_FADE_SPEED, bool isResume = false ) {
			if( (int)bgmID >= bgmCount ){ return; }
			
			bgmPlayId++;
			BgmInfo info = mBgmInfo[ (int)bgmID ];
			bgmPlay( info, volume, replaySame, fade, isResume );
		}
		/// <summary>
		/// Unless replaySame is set or a change is already queued, a request for the same info, or
		/// for info from the same asset bundle as the current music, is ignored. Otherwise the
		/// current music fades out and the new one is queued for bgmUpdate to start after the stop
		/// completes.
		/// </summary>
		public void bgmPlay( BgmInfo info, float volume = 1.0f, bool replaySame = false, float fade = DEFAULT_BGM_FADE_SPEED, bool isResume = false ) {
			if( !replaySame && mBgmNext == null ){
				if( mBgmCurrent == info ) { return; }//再生されているならなにもしない
				
				//同じAssetBundleに属しているなら再生中なのでなにもしない
				if( info.ab != null && mBgmCurrent != null && mBgmCurrent.ab == info.ab ) { return; }
			}
			//何か再生中ならフェードアウト
			bgmStop( fade );
			mBgmNext = info;
			mBgmNextVol = volume;
			mBgmNextFadeSec = 0;
			mStartResume = isResume;
		}
		public bool bgmIsPlayClip() {
			return ( mBgmNext != null || ( mBgmCurrent != null && !mBgmStopReq ) );
		}
		public bool bgmIsPlay() {
			return ( mBgmNext != null || mBgmCurrent != null );
		}
		/// <summary>
		/// If music is queued, only the queue is cleared. Otherwise the loop clip's position is
		/// stored under BGM_S_ plus the clip name (0 while still in the intro) for a later resumed
		/// start, then volume fades to 0 and bgmUpdate stops the players.
		/// </summary>
		public void bgmStop( float fadeSec = DEFAULT_BGM_FADE_SPEED ) {
			if( mBgmNext != null ){
				mBgmNext = null;
			}else if( mBgmCurrent != null && !mBgmStopReq){
				// Find stop timing for next Start
				CHash.Add( "BGM_S_"+( mBgmCurrent.clipLoop ? mBgmCurrent.clipLoop.name : mBgmPlayerMain.clip.name ), ( mBgmPlayerMain.clip == mBgmCurrent.clipLoop ? mBgmPlayerMain.time : 0f ).ToString() );
				
				bgmSetFade( 0.0f, fadeSec );
				mBgmStopReq = true;
			}
		}
		/// <summary>
		/// A queued track takes the volume and drops its pending fade; the current track applies
		/// the volume at once and cancels any fade in progress.
		/// </summary>
		public void bgmSetVolume( float volume ) {
			if( mBgmNext != null ){
				mBgmNextVol = volume;
				mBgmNextFadeSec = 0;
			}else if( mBgmCurrent != null && !mBgmStopReq){
				bgmVolume = volume;
				mBgmVolumeReq = true;
				mBgmFadeSpeed = 0f;//フェード中なら止める
			}
		}
		/// <summary>
		/// Speed is volume per second, for example from 1 to 0 over 0.8 s gives -1.25; durations
		/// under 0.01 s are raised to 0.01 so the division stays finite.
		/// </summary>
		public void bgmSetFade( float endVolume, float fadeSec ){
			if( mBgmNext != null ){
				mBgmNextFadeVol = endVolume;
				mBgmNextFadeSec = fadeSec;
			}else if( mBgmCurrent != null && !mBgmStopReq){
				if( fadeSec < 0.01f ){ fadeSec = 0.01f; }
				mBgmFadeVol = endVolume;
				mBgmFadeSpeed = ( endVolume - bgmVolume ) / fadeSec;
			}
		}
		//音楽を下げる
		public void bgmDucking( bool ducking ){
			if(ducking){
				bgmSetFade(0.1f, 0.5f);
			}else{
				bgmSetFade(1f, 0.5f);
			}
		}
		public void bgmSetMasterVolume( float volume ){
			bgmMasterVolume = volume;
			mBgmVolumeReq = true;
		}
		
		/// <summary>
		/// Order matters: resume and end handling first, then the mute ramp, then starting any
		/// queued track, then fading, and finally loop switching or applying volume. A stop request
		/// finishes when the fade brings volume to 0. Its clip is unloaded unless the queued track
		/// is the same info or shares its asset bundle.
		/// </summary>
		private void bgmUpdate( float dt ) {
			if( mBgmCurrent != null ) {
				if( mBgmResumeReq ) {
					if( !mBgmStopReq ){
						bgmPlayClip( mBgmCurrent, true );
					}
					mBgmResumeReq = false;
				}
				if( !mBgmPlayerMain.isPlaying && !mBgmPlayerNext.isPlaying ) {	//２つとも再生終了したらBGM終了
					//アンロード
					if( mBgmCurrent != mBgmNext ){
						mBgmCurrent.unloadAudioClip();
					}
					mBgmCurrent = null;
				} else if( mBgmStopReq && bgmVolume <= 0f ) {//停止リクエストが入って音量が0になったら
					//停止
					mBgmPlayerMain.Stop();
					mBgmPlayerNext.Stop();
					//アンロード
					if( mBgmCurrent != mBgmNext ){
						if( mBgmCurrent.ab != null && mBgmNext != null ) {
							if( mBgmCurrent.ab != mBgmNext.ab ) {
								mBgmCurrent.unloadAudioClip();
							}
						} else {
							mBgmCurrent.unloadAudioClip();
						}
					}
					mBgmCurrent = null;
				}
			}
			//ミュートしてたら下げる
			if( mBgmMuteFlag != 0 ) {
				//上がってたら下げる
				if( mBgmMuteVolume > 0f ) {
					if( mBgmCurrent == null ){
						mBgmMuteVolume = 0f;
					}else{
						mBgmMuteVolume -= ( 1f / BGM_MUTEIN_SEC ) * dt;
					}
					if( mBgmMuteVolume < 0f ) {
						mBgmMuteVolume = 0f;
					}
					mBgmVolumeReq = true;
				}
			} else {
				//下がってたら上げる
				if( mBgmMuteVolume < 1f ) {
					// Reaching full level also clears the jingle's mute floor mBgmMutePar.
					mBgmMuteVolume += ( 1f / BGM_MUTEOUT_SEC ) * dt;
					if( mBgmMuteVolume > 1f ) {
						mBgmMuteVolume = 1f;
						mBgmMutePar = 0f;
					}
					mBgmVolumeReq = true;
				}
			}
			
			
			// A queued track starts only once nothing is current, so stop and start never overlap.
			// With resume requested and a stored position for its loop clip, playback begins from
			// that offset.
			if( mBgmCurrent == null ) {
				// Normal Start
				//再生待ち
				if( mBgmNext == null ){ return; }
				//再生
				mBgmNext.loadAudioClip();
				float fResume = 0.0f;
				if( mStartResume ){
					if( CHash.isExistKey( "BGM_S_"+mBgmNext.clipLoop.name ) ){
						string sTimeStamp = CHash.Get<string>( "BGM_S_"+mBgmNext.clipLoop.name);
						fResume = Convert.ToSingle( sTimeStamp );
					}
				}
				bgmPlayClip( mBgmNext, mStartResume, fResume );
				mBgmCurrent = mBgmNext;
				mBgmNext = null;
				bgmVolume = mBgmNextVol;
				if( mBgmNextFadeSec > 0 ){
					bgmSetFade( mBgmNextFadeVol, mBgmNextFadeSec );
				}else{
					mBgmFadeSpeed = 0f;
				}
				mBgmVolumeReq	= true;
				mBgmStopReq		= mBgmResumeReq = false;
			}
			
			//フェード処理
			if( mBgmFadeSpeed != 0f ) {
				bgmVolume += mBgmFadeSpeed * dt;
				if( mBgmFadeSpeed > 0f ) {
					if( bgmVolume >= mBgmFadeVol ) {
						bgmVolume = mBgmFadeVol;
						mBgmFadeSpeed = 0f;
					}
				} else {
					if( bgmVolume <= mBgmFadeVol ) {
						bgmVolume = mBgmFadeVol;
						mBgmFadeSpeed = 0f;
					}
				}
				mBgmVolumeReq = true;
			}
			
			
			//dspTimeでブツ切りを防止
			double dspTime = AudioSettings.dspTime;
			// During the first 0.15 s after the scheduled loop start, volume moves from the old
			// source to the new one along a sine curve. Then the sources swap, the next pass is
			// scheduled one loop length later, and the idle source is armed with the loop clip.
			if( mBgmNextPlayTime > 0 && dspTime > mBgmNextPlayTime ) {	//ループ切り替え
				float vol = Mathf.Clamp01( mBgmMuteVolume + mBgmMutePar ) * bgmMasterVolume * bgmVolume * mBgmCurrent.volume;

				// Example: 0.075 s past the switch gives 0.5, sin(0.25π) ≈ 0.707, so the outgoing
				// source plays at 29% and the incoming one at 71% of the target volume.
				float fSec = (float)( dspTime - mBgmNextPlayTime );
				
				if( fSec >= BGM_CONNECT_SEC ){
					mBgmPlayerMain.volume = 0f;
					mBgmPlayerMain.Stop();
					//切り替え
					AudioSource tmpPlayer	= mBgmPlayerMain;
					mBgmPlayerMain			= mBgmPlayerNext;
					mBgmPlayerNext			= tmpPlayer;
					mBgmPlayerMain.volume	= vol;
					mBgmNextPlayTime		+= mBgmLoopTime;
					mBgmPlayerNext.clip	= mBgmCurrent.clipLoop;
					mBgmPlayerNext.PlayScheduled( mBgmNextPlayTime );
					mBgmPlayerNext.time		= 0.0f;//ここで0設定してあげないとおかしくなる
				}else{
					//つなぎ
					float initTime	= fSec / BGM_CONNECT_SEC;
					initTime		= Mathf.Sin( initTime*Mathf.PI*0.5f );
					mBgmPlayerMain.volume	= vol * ( 1f-initTime );
					mBgmPlayerNext.volume	= vol * initTime;
				}
			} else {//ループ切替え以外
				if( mBgmVolumeReq ) {
					// Right after a start, volume is held at 0 for the 0.05 s set in bgmPlayClip.
					// mBgmVolumeReq stays set during the hold so the real volume is applied
					// afterwards.
					if( mBgmInitMuteSec > 0.0f ) {
						mBgmInitMuteSec -= dt;
						mBgmPlayerMain.volume = 0.0f;
					} else {
						mBgmVolumeReq = false;
						// Final volume is the product of the mute level plus floor (clamped to
						// 0..1), the master, the track and the table volume.
						mBgmPlayerMain.volume = Mathf.Clamp01( mBgmMuteVolume + mBgmMutePar ) * bgmMasterVolume * bgmVolume * mBgmCurrent.volume;
					}
				}
			}
		}
		/// <summary>
		/// Prints the seconds left after endSample, for example 441000 samples against 352800 at
		/// 44100 Hz gives 2 s.
		/// </summary>
		private void printClipData( AudioClip clip, int endSample ) {
			float sec = (float)( clip.samples - endSample ) / (float)clip.frequency;
			print( string.Format( "clip={0}, table={1}, remain={2}sec", clip.samples, endSample, sec ) );
		}
		/// <summary>
		/// With a loop clip, the main source plays the intro (or the loop clip when resuming or
		/// there is no intro) starting 0.1 s ahead on the DSP clock. The second source is scheduled
		/// to take over when the main one reaches its loop point, minus the resume offset. Example:
		/// 5 s intro, resume 0 and dspTime 100 start main at 100.1 and the loop at 105.1. Without a
		/// loop clip the intro plays once, and mBgmNextPlayTime 0 turns off loop switching.
		/// </summary>
		private void bgmPlayClip( BgmInfo bgmInfo, bool resume = false, float mBgmNextResumeSec = 0.0f) {
			if( resume ){
				mBgmPlayerMain.volume = 0f;
				mBgmMuteVolume = 0f;//0くんの存在 -_-)
			}
			if( bgmInfo.clipLoop ) {
				mBgmPlayerNext.clip = bgmInfo.clipLoop;
				// Loop length in seconds from samples, for example 1323000 samples at 44100 Hz is
				// 30 s.
				mBgmLoopTime = (double)bgmInfo.sampleLoop / (double)bgmInfo.clipLoop.frequency;
				if( !resume && bgmInfo.clipIntro ){
					mBgmPlayerMain.clip = bgmInfo.clipIntro;
					mBgmNextPlayTime = (double)bgmInfo.sampleIntro / (double)bgmInfo.clipIntro.frequency;
				}else{
					mBgmPlayerMain.clip = bgmInfo.clipLoop;
					mBgmNextPlayTime = mBgmLoopTime;
				}
				mBgmPlayerMain.volume = 0f;//0くんの存在 -_-)
				mBgmPlayerNext.volume = 0f;//0くんの存在 -_-)
				mBgmInitMuteSec = 0.05f;
				
				double dspTime = AudioSettings.dspTime + 0.1;//再生開始する時間[秒]
				mBgmNextPlayTime += dspTime - mBgmNextResumeSec;
				mBgmPlayerMain.PlayScheduled( dspTime );
				mBgmPlayerNext.PlayScheduled( mBgmNextPlayTime );//次ループ再生開始
				mBgmPlayerMain.time = mBgmNextResumeSec;
			} else if( bgmInfo.clipIntro ) {
				mBgmNextPlayTime = 0.0;
				mBgmPlayerMain.clip = bgmInfo.clipIntro;
				mBgmPlayerMain.Play();
			}
		}
		
		//━━━━━━━━━━━━━━━━━━━
		// ▼ジングル
		//－－－－－－－－－－－－－－－－－－－
		private SeInfo			[]mJingleInfo;			//テーブル
		private SoundSePlayer	mJinglePlayer;			//現在再生中のプレイヤー
		private SoundSePlayer	[]mJinglePlayerObj;		//プレイヤー
		private bool			mJingleMove = false;	//再生中
		private float mJinglePlayTime = 0.0f;			//ジングル再生時間
		
		/// <summary>
		/// Two jingle players let a new jingle start on the other player while the previous one
		/// fades out over 0.5 s.
		/// </summary>
		private void jingleInitialize(){
			//■テーブル生成
			mJingleInfo	= SoundTable.createJingleTable();
			jingleCount	= mJingleInfo.Length;
			//プレイヤーオブジェクト生成
			mJinglePlayerObj = new SoundSePlayer[2];
			mJinglePlayerObj[0] = new SoundSePlayer( gameObject );
			mJinglePlayerObj[1] = new SoundSePlayer( gameObject );
			mJinglePlayer = mJinglePlayerObj[0];
			mJingleMove = false;
			jingleMasterVolume = 1f;
		}
		/// <summary>
		/// While any jingle player is active, both players are updated. Once both are idle their
		/// clips are unloaded and the music mute flag is cleared. Otherwise the flag clears when
		/// the current jingle has played longer than its coreTime, so music recovers before the
		/// jingle's tail ends.
		/// </summary>
		private void jingleUpdate( float dt ) {
			//再生中ならSEプレイヤー更新
			if( mJingleMove ) {
				mJingleMove = false;
				
				for( int i=0; i<2; ++i ){
					if( mJinglePlayerObj[i].update(dt) ){
						mJingleMove = true;
					}
				}
				//再生しなくなったら、ロジックフラグを落とす
				if( !mJingleMove ){
					//使用済みサウンドのクリア
					for( int i=0; i<2; ++i ){
						if( mJinglePlayerObj[i].info != null ){
							mJinglePlayerObj[i].unloadAudioClip();
						}
					}
					//ミュートフラグを落とす
					mBgmMuteFlag &= ~BGMMUTE.JINGLE;
				}else
				if( mJinglePlayer.isPlay() ){
					mJinglePlayTime += Time.deltaTime;
					if( mJinglePlayTime > mJinglePlayer.info.coreTime ){
						//ミュートフラグを落とす
						mBgmMuteFlag &= ~BGMMUTE.JINGLE;
					}
				}
			}
		}
		public float jingleVolume { get{ return mJinglePlayer.volume; } }
		public int jingleCount { get; private set; }
		/// <summary>
		/// This overload passes its own default music floor of 0, so the music goes fully silent,
		/// unlike the 0.05 default on the SeInfo overload.
		/// </summary>
		public void jinglePlay( JINGLEID jingleId, float volume = 1.0f, float mbgmVloume = 0.0f ) {
			SeInfo info = mJingleInfo[ (int)jingleId ];
			jinglePlay( info, volume, mbgmVloume );
		}
		/// <summary>
		/// A playing jingle fades out on its player while playback switches to the other player,
		/// which is stopped first. That player's previous clip is unloaded unless it is the same
		/// info or shares the new info's asset bundle. The music floor comes from mbgmVloume.
		/// </summary>
		public void jinglePlay( SeInfo info, float volume = 1.0f, float mbgmVloume = 0.05f ) {
			//何か再生中なら停止
			if( mJinglePlayer.isPlay() ){
				mJinglePlayer.stopDelay( 0f, 0.5f );
				if( mJinglePlayer == mJinglePlayerObj[0] ){
					mJinglePlayer = mJinglePlayerObj[1];
				}else{
					mJinglePlayer = mJinglePlayerObj[0];
				}
				mJinglePlayer.stop();//ちゃんと止めとく
			}
			//アンロード
			if( info != mJinglePlayer.info ){
				if( mJinglePlayer.info != null && info.ab == mJinglePlayer.info.ab ){
					//同じAssetBundleならアンロードしない
				}else{
					mJinglePlayer.unloadAudioClip();
				}
			}
			info.loadAudioClip();
			
			//BGMミュートON
			mBgmMuteFlag |= BGMMUTE.JINGLE;
			mBgmMutePar = mbgmVloume;
			//再生中ロジックフラグを立てる
			mJingleMove = true;
			mJinglePlayTime = 0.0f;
			//再生
			mJinglePlayer.play( 1, info, false, jingleMasterVolume, volume, 0.0f );
		}
		public bool jingleIsPlay() {
			return mJingleMove;
		}
		public void jingleStop( float fadeSec = DEFAULT_BGM_FADE_SPEED ) {
			if( mJinglePlayer.isPlay() ){
				mJinglePlayer.stopDelay( 0f, fadeSec );
			}
		}
		public void jingleStopDelay( float delaySec, float fadeSec = DEFAULT_BGM_FADE_SPEED ) {
			if( mJinglePlayer.isPlay() ){
				mJinglePlayer.stopDelay( delaySec, fadeSec );
			}
		}
		public void jingleSetVolume( float volume ) {
			if( mJinglePlayer.isPlay() ){
				mJinglePlayer.setVolume( volume );
			}
		}
		/// <summary>
		/// Ignored when unchanged; otherwise applied straight to any jingle player still marked
		/// playing.
		/// </summary>
		public void jingleSetMasterVolume( float volume ){
			if( jingleMasterVolume == volume ) { return; }
			jingleMasterVolume = volume;
			//SE再生中ならボリュームを変更
			for( int i=0; i<2; ++i ){
				if( mJinglePlayerObj[i].isPlay() ){
					mJinglePlayerObj[i].setMasterVolume( jingleMasterVolume );
				}
			}
		}
		//ロジックで使うため
		public float jingleGetPlayTime(){
			if( mJinglePlayer == null || !mJinglePlayer.isPlay() ){
				return 0.0f;
			}
			return mJinglePlayer.GetPlayTime();
		}
		//ロジックで使うため
		public float jingleGetCurrentTime(){
			if( mJinglePlayer == null || !mJinglePlayer.isPlay() ){
				return 0.0f;
			}
			return mJinglePlayer.GetMaxTime();
		}
		//オーディオクリップをロードする
		static public AudioClip loadAudioClip( string path ){
			AudioClip clip = Resources.Load( path, typeof(AudioClip) ) as AudioClip;
			if( !clip ){
				Debug.LogError( "Can't load AudioClip: "+path );
			}
			return clip;
		}
		
		
		//━━━━━━━━━━━━━━━━━━━
		// ▼SE
		//－－－－－－－－－－－－－－－－－－－
		public static readonly int	SE_MAX_PLAY	= 16;
		/// <summary>
		/// A play ID keeps the slot index in its low 8 bits and the play counter above them.
		/// Example: counter 3 and slot 5 give (3&lt;&lt;8)|5 = 773, and 773 &amp; 0xff gives back
		/// slot 5.
		/// </summary>
		private const int			PLAYID_INDX_MASK	= 0xff;
		private const int			PLAYID_SHIFT		= 8;
		
		private class SeGroup{
			public float	volume;
			public SeGroup() {
				volume = 1f;
			}
		}
		private SeInfo				[]mSeInfo;		//テーブル
		private SoundSePlayer		[]mSePlayer;	//プレイヤー
		private SeGroup				[]mSeGroup;		//グループデータ
		/// <summary>
		/// Holds one SeInfo per asset bundle seen in sePlay, so seUnloadAb unloads each bundle
		/// through a single entry.
		/// </summary>
		private List<SeInfo>		mAbSeInfo	= new List<SeInfo>();
		private ushort				mSePlayId;		//プレイＩＤ
		/// <summary>
		/// Creates SE_MAX_PLAY players and two volume groups, then loads only the SYSTEM group's
		/// clips up front.
		/// </summary>
		private void seInitialize(){
			//■テーブル生成
			mSeInfo		= SoundTable.createSeTable();
			seCount		= mSeInfo.Length;
			//プレイヤー生成
			mSePlayer	= new SoundSePlayer[ SE_MAX_PLAY ];
			for( int i=0; i<mSePlayer.Length; ++i ) {
				mSePlayer[i] = new SoundSePlayer( gameObject );
			}
			//グループ作成
			mSeGroup = new SeGroup[ 2 ];
			for( int i=0; i<mSeGroup.Length; ++i ){
				mSeGroup[i] = new SeGroup();
			}
			//ボリューム設定
			seMasterVolume	= 1f;
			//ＩＤリセット
			mSePlayId		= 0;
			//システムグループだけロードしとく
			seLoadGroup( SEGROUP.SYSTEM );
		}
		/// <summary>
		/// Recounts active effects every frame; a player whose source has stopped is marked idle by
		/// its update.
		/// </summary>
		private void seUpdate( float dt ){
			sePlayCount = 0;
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 ){
					if( mSePlayer[i].update( dt ) ){
						sePlayCount++;
					}
				}
			}
		}
		public int seCount { get; private set; }
		public int sePlayCount { get; private set; }
		public float seMasterVolume { get; private set; }
		public float jingleMasterVolume { get; private set; }
		//グループ単位のロード、アンロード
		public void seLoadGroup( SEGROUP group ){
			for( int i=0; i<mSeInfo.Length; ++i ){
				if( mSeInfo[i].group == group ){
					mSeInfo[i].loadAudioClip();
				}
			}
		}
		public void seUnloadGroup( SEGROUP group ){
			for( int i=0; i<mSeInfo.Length; ++i ){
				if( mSeInfo[i].group == group ){
					mSeInfo[i].unloadAudioClip();
				}
			}
		}
		public void seUnloadAb(){
			foreach( var info in mAbSeInfo ){
				info.unloadAudioClip();
			}
			mAbSeInfo.Clear();
		}
		public int sePlay( SEID seId, bool loop = false, int userTag = 0, float volume = 1f ) {
			if( (int)seId >= seCount ){ return 0; }
			SeInfo info = mSeInfo[ (int)seId ];
			return sePlay( info, loop, userTag, volume );
		}
		/// <summary>
		/// Returns 0 when the clip is not loaded or no slot is free. The player's master volume is
		/// the SE master times the group volume, for example 0.8 × 0.5 = 0.4.
		/// </summary>
		public int sePlay( SeInfo info, bool loop = false, int userTag = 0, float volume = 1f ) {
			//オーディオクリップがなければ再生しない
			if( !info.clip ){ return 0; }
			if( info.ab ){
				if( !mAbSeInfo.Exists( a => a.ab == info.ab ) ){
					mAbSeInfo.Add( info );
				}
			}
			int indx = findFreePlayerIndx( info.priority );
			if( indx < 0 ){
				return 0;
			}
			int playId = mSePlayId<<PLAYID_SHIFT | indx ;
			mSePlayId ++;
			SoundSePlayer player = mSePlayer[indx];
			player.play( playId, info, loop, seMasterVolume * mSeGroup[(int)info.group].volume, volume );
			player.userTag = userTag;
			return player.playId;
		}
		/// <summary>
		/// A stale ID fails because the slot now holds a different full ID after reuse or -1 when
		/// idle.
		/// </summary>
		public bool seIsPlay( int playId ){
			SoundSePlayer player = mSePlayer[playId&PLAYID_INDX_MASK];
			return ( playId == player.playId );
		}
		public void seStop( int playId, float fadeSec = DEFAULT_BGM_FADE_SPEED ) {
			SoundSePlayer player = mSePlayer[playId&PLAYID_INDX_MASK];
			if( playId == player.playId ){
				player.stopDelay( 0f, fadeSec );
			}
		}
		public void seStopDelay( int playId, float delaySec, float fadeSec = DEFAULT_BGM_FADE_SPEED ) {
			SoundSePlayer player = mSePlayer[playId&PLAYID_INDX_MASK];
			if( playId == player.playId ){
				player.stopDelay( delaySec, fadeSec );
			}
		}
		/// <summary>
		/// Tag and group stops are immediate, with no fade.
		/// </summary>
		public void seStopTag( int userTag ) {
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 && mSePlayer[i].userTag == userTag ){
					mSePlayer[i].stop();
				}
			}
		}
		public void seStopGroup( SEGROUP group ) {
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 && mSePlayer[i].info.group == group ){
					mSePlayer[i].stop();
				}
			}
		}
		public void seStopAll() {
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 ){
					mSePlayer[i].stop();
				}
			}
		}
		public void seSetFade( int playId, float startVol, float endVol, float fadeSec ){
			SoundSePlayer player = mSePlayer[playId&PLAYID_INDX_MASK];
			if( playId == player.playId ){
				player.setFade( startVol, endVol, fadeSec );
			}
		}
		public void seSetVolume( int playId, float volume ){
			SoundSePlayer player = mSePlayer[playId&PLAYID_INDX_MASK];
			if( playId == player.playId ){
				player.setVolume( volume );
			}
		}
		public void seSetTagVolume( int userTag, float volume ){
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 && mSePlayer[i].userTag == userTag ){
					mSePlayer[i].setVolume( volume );
				}
			}
		}
		public void seSetMasterVolume( float volume ){
			if( seMasterVolume == volume ) { return; }
			seMasterVolume = volume;
			//SE再生中ならボリュームを変更
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 ){
					mSePlayer[i].setMasterVolume( seMasterVolume * mSeGroup[(int)mSePlayer[i].info.group].volume );
				}
			}
		}
		public float seGetGroupVolume( SEGROUP group ){
			return mSeGroup[(int)group].volume;
		}
		/// <summary>
		/// Ignored when unchanged; otherwise playing effects in that group receive the new group
		/// volume times the SE master.
		/// </summary>
		public void seSetGroupVolume( SEGROUP group, float volume ){
			if( mSeGroup[(int)group].volume == volume ) { return; }
			mSeGroup[(int)group].volume = volume;
			
			volume = volume * seMasterVolume;
			for( int i=0; i<mSePlayer.Length; ++i ) {
				if( mSePlayer[i].playId >= 0 && mSePlayer[i].info.group == group ){
					mSePlayer[i].setMasterVolume( volume );
				}
			}
		}
		
		//プレイヤー空検索
		private int findFreePlayerIndx( int priority ) {
			int indx = -1;
			//プレイヤー検索
			for( int i=0; i<mSePlayer.Length; ++i ) {
				//プレイ終了
				if( mSePlayer[i].playId < 0 ) {
					return i;
				}
				//プライオリティを取る
				if( mSePlayer[i].info.priority < priority ) {
					indx = i;
				}
			}
			return indx;
		}
		
		/// <summary>
		/// Music, then jingle, then SE setup; each one adds its AudioSources to this object.
		/// </summary>
		protected override void OnInitialize() {
			bgmInitialize();
			jingleInitialize();
			seInitialize();
		}
	}
}

/// <summary>
/// Wraps one AudioSource added to the given object. playId -1 marks it idle, and update runs
/// delayed stops and linear fades in seconds.
/// </summary>
public class SoundSePlayer {
	public	float				mMasterVol;
	public float mStopSec;
	public float mFadeVol;
	public float mFadeSpeed;
	public float mFadeWait;
	public int userTag = 0;//タグ
	public SoundSePlayer( GameObject gameObj ) {
		audio		= gameObj.AddComponent( typeof( AudioSource ) ) as AudioSource;
		playId		= -1;
	}
	
	public int playId { get; private set; }
	public AudioSource audio { get; private set; }
	public Core.Sound.SeInfo info { get; private set; }
	public float volume { get; private set; }
	/// <summary>
	/// Returns without changing anything if the clip is not loaded, so the slot keeps its previous
	/// ID and state. Otherwise it resets any pending stop and fade before applying volume.
	/// </summary>
	public void play( int _playId, Core.Sound.SeInfo seInfo, bool loop, float masterVolume, float _volume, float delay = 0f ) {
		//オーディオがなければ再生しない
		if( seInfo.clip == null ) { return; }
		playId			= _playId;
		info			= seInfo;
		//基本パラメータ
		audio.clip		= seInfo.clip;
		audio.loop		= loop;
		mStopSec		= 0f;
		mFadeSpeed		= 0f;
		mMasterVol		= masterVolume;
		//ボリューム設定
		setVolume(_volume);
		//再生
		if( delay > 0f ) {
			audio.PlayDelayed( delay );
		} else {
			audio.Play();
		}
	}
	public bool isPlay() {
		return ( playId >= 0 );
	}
	public void stop() {
		playId = -1;
		audio.Stop();
	}
	/// <summary>
	/// The stop time covers both delay and fade. Example: delay 1 and fade 0.5 stop after 1.5 s,
	/// with the fade from the current volume to 0 starting after 1 s. mFadeWait is set after
	/// setFade because setFade resets it to 0.
	/// </summary>
	public void stopDelay( float delaySec, float fadeSec = 0.0f ) {
		delaySec += fadeSec;
		if( delaySec <= 0 ) {
			playId = -1;
			audio.Stop();
		} else {
			mStopSec	= delaySec;
			setFade( -1, 0, fadeSec );
			mFadeWait	= delaySec - fadeSec;
		}
	}
	/// <summary>
	/// Stops playback before unloading and forgets the info, so a second call does nothing.
	/// </summary>
	public void unloadAudioClip(){
		if( info != null ){
			stop();
			info.unloadAudioClip();
			info = null;
		}
	}
	/// <summary>
	/// A negative start volume means the current volume; fade durations under 0.01 s are raised to
	/// 0.01.
	/// </summary>
	public void	setFade( float startVol, float endVol, float fadeSec ){
		if( startVol < 0f ){ startVol = volume; }
		if( fadeSec < 0.01f ){ fadeSec = 0.01f; }
		mFadeSpeed	= ( endVol - startVol ) / fadeSec;
		mFadeVol	= endVol;
		mFadeWait	= 0;
	}
	/// <summary>
	/// Requires info to be set; output volume is master × player volume × table volume.
	/// </summary>
	public void setVolume( float _volume ){
		volume			= _volume;
		audio.volume	= mMasterVol * volume * info.volume;
	}
	public void setMasterVolume( float masterVolume ){
		mMasterVol		= masterVolume;
		audio.volume	= mMasterVol * volume * info.volume;
	}
	//更新
	public bool update( float dt ){
		if( !audio.isPlaying ) {
			playId		= -1;
			return false;
		}
		if( mFadeSpeed != 0 ){
			mFadeWait -= dt;
			if( mFadeWait <= 0 ){
				volume += mFadeSpeed * dt;
				if( mFadeSpeed > 0f ) {
					if( volume >= mFadeVol ) {
						volume = mFadeVol;
						mFadeSpeed = 0f;
					}
				} else {
					if( volume <= mFadeVol ) {
						volume = mFadeVol;
						mFadeSpeed = 0f;
					}
				}
				setVolume( volume );
			}
		}
		if( mStopSec > 0f ){
			mStopSec -= dt;
			if( mStopSec <= 0f ){
				stop();
				return false;
			}
		}
		return true;
	}
	
	//プレイ時間を取得
	public float GetPlayTime(){
		if( !audio.isPlaying ) {
			return 0f;
		}
		return audio.time;
	}
	//プレイ可能な最大時間
	public float GetMaxTime(){
		if( info == null ){
			return 0f;
		}
		return info.coreTime;
	}
}

/// <summary>
/// Plays OnSe when the toggle turns on and OffSe when it turns off.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class SoundToggle : MonoBehaviour
{
	public SEID OnSe = SEID.BUTTON_OK;
	public SEID OffSe = SEID.BUTTON_OK;
	void Start ()
	{
		GetComponent<Toggle>().onValueChanged.AddListener(result => 
		{
			if(result) SoundManager.instance.sePlay(OnSe);
			else SoundManager.instance.sePlay(OffSe);
		});
	}
}
