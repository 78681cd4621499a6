/*
 * Plays a full-screen movie from a coroutine, unlocking every rotation and disabling screen sleep
 * for playback, then restoring a portrait-only, system-sleep setup. PlayNow makes a second
 * StartMovie end at once while one is in progress, and it clears only if the coroutine is run to
 * its end through StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using Core.Base;

public class MoviePlayer : MonoSingleton<MoviePlayer>
{
	/// ムービー
	private bool PlayNow;

	void Start()
	{
		//最初はfalse
		PlayNow = false;
	}

	public IEnumerator StartMovie(
	                              string MovieName,
	                              Color color,
	                              FullScreenMovieControlMode fsmcm = FullScreenMovieControlMode.CancelOnInput,
	                              FullScreenMovieScalingMode fsmsm = FullScreenMovieScalingMode.AspectFit)
	{
		//既に再生中じゃないか(※※重要※※)
		if(PlayNow) {
			yield break;
		}
		//今から再生するよー
		PlayNow = true;
		
		//モバイルを動画サイズに合わせる
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = true;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		print ("PlayMove Ready");
		
		//1秒待ち
		yield return new WaitForSeconds(1);
		
		//アニメーション開始
		Handheld.PlayFullScreenMovie(MovieName, color, fsmcm, fsmsm);
		print ("PlayMove Play");
		
		// Waits one frame after the play call returns; the code then treats playback as finished
		// and restores the screen settings.
		yield return 1;
		
		//今の時点では再生は終わっているはずなので
		//モバイルを元に戻す
		Screen.orientation = ScreenOrientation.Portrait;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		print ("PlayMove End");
		
		//1秒待ち
		yield return new WaitForSeconds(1);
		
		//もう再生し終わったぜ！
		PlayNow = false;
		yield return 0;
	}
}
