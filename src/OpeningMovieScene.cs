/*
 * Plays the opening movie and then moves to the title screen. StartAction sends the tutorial02
 * events to Adjust and PartyTrack and waits for full-screen playback, which input can cancel and
 * which is aspect-fit on black. It then stores a play flag in CHash, sends tutorial03 and fades to
 * the title, destroying every stacked scene. The other scene phases do nothing.
 */
using UnityEngine;
using System.Collections;
using Core.Base;
using Core.Scene;

public class OpeningMovieScene : SceneBase
{
	public override string mSceneName { get { return "19_OpeningMovie"; } }

	public override IEnumerator Wait_Action()
	{
		yield return 0;
	}

	public override void UpdateStart_Action()
	{
		StartCoroutine(StartAction());
	}

	private IEnumerator StartAction()
	{
		//イントロ視聴開始
		AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial02);
		PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial02);

		// Yielding on StartCoroutine holds the rest of this method until playback ends or is
		// cancelled by input.
		yield return StartCoroutine(MonoSingleton<MoviePlayer>.instance.StartMovie("movie.mp4",Color.black,FullScreenMovieControlMode.CancelOnInput,FullScreenMovieScalingMode.AspectFit));

		// The flag is set after the wait in either case, whether the movie ran to the end or was
		// skipped.
		CHash.Add(chash_key.MOVIE_PLAY_FLAG, 1);

		//イントロ視聴終了
		AdjustManager.SendAdjustEvent(AdjustManager.eSendEvent.tutorial03);
		PartyTrackData.SendEvent(PartyTrackData.eSendEvent.tutorial03);

		CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._Title,
			ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.ALLDestory,
			true);

		yield return 0;
	}


	public override void Update_Action()
	{
	}

	public override IEnumerator Removeing_Action()
	{
		yield return 0;
	}

	public override IEnumerator StackIn_Action()
	{
		yield return 0;
	}

	public override float GameMainSize_W { get { return 0.01f; } }

	public override float GameMainSize_H { get { return 0.01f; } }
}
