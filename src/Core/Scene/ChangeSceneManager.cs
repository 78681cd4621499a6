/*
 * Runs one screen transition at a time. ChangeScene loads the effect prefab for the type from
 * Resources/SceneChange/, plays its out phase, then enters Loading and calls the given action.
 * StartFadeIn, accepted only while Loading, plays the in phase once the effect no longer suspends
 * it; the effect is then destroyed and the state returns to Wait. A Loading state left without
 * ResetLoadingTimer for longer than the wait limit fades in by itself; SetLongWaitMode lengthens
 * the limit for the current transition.
 */
using System;
using UnityEngine;
using Core.Base;

namespace Core.Scene
{
	public class ChangeSceneManager : MonoSingleton<ChangeSceneManager>
	{
		// スクリプトからは番号・名前で指定される (JumpScene, ScreenEffect).
		public enum eChangeType
		{
			None,
			Fade,
			AwakeFadeIn,
			GuruGuru,
			FillAmount,
		}

		public enum eChangeState
		{
			Wait,		// 演出なし
			SceneOut,	// 画面を隠している
			Loading,	// 隠れた状態でロード中
			SceneIn,	// 画面を出している
		}

		private const string EFFECT_PATH = "SceneChange/";
		private const float LOADING_TIME_LIMIT = 10f;
		private const float LONG_LOADING_TIME_LIMIT = 30f;

		private SceneChangeBase mEffect;
		private Action mLoadingAction;
		private bool mFadeInRequest;
		private float mLoadingTimer;
		private float mLoadingTimeLimit = LOADING_TIME_LIMIT;

		public eChangeState State { get; private set; }

		public bool IsUse
		{
			get { return State != eChangeState.Wait; }
		}

		/// <summary>
		/// 画面を隠し、隠れたらactを呼ぶ.
		/// </summary>
		public void ChangeScene(eChangeType type, Action act)
		{
			if (IsUse)
			{
				Debug.LogWarning("[ChangeSceneManager] already in use: " + type);
				return;
			}

			mEffect = Instantiate(LoadEffect(type));
			mEffect.transform.SetParent(cachedTransform, false);
			mEffect.St();
			mEffect.Init();

			mLoadingAction = act;
			mFadeInRequest = false;
			mLoadingTimer = 0f;
			mLoadingTimeLimit = LOADING_TIME_LIMIT;
			State = eChangeState.SceneOut;
		}

		/// <summary>
		/// ロードが終わったので画面を出す.
		/// </summary>
		public void StartFadeIn()
		{
			if (State == eChangeState.Loading)
			{
				mFadeInRequest = true;
			}
		}

		public void ResetLoadingTimer()
		{
			mLoadingTimer = 0f;
		}

		public void SetLongWaitMode()
		{
			mLoadingTimeLimit = LONG_LOADING_TIME_LIMIT;
			if (mEffect != null)
			{
				mEffect.SetLongWaitMode();
			}
		}

		public void SetFinishedMode()
		{
			if (mEffect != null)
			{
				mEffect.SetFinishedMode();
			}
		}

		public bool IsSuspendFadeIn()
		{
			return mEffect != null && mEffect.IsSuspendFadeIn();
		}

		private SceneChangeBase LoadEffect(eChangeType type)
		{
			switch (type)
			{
			case eChangeType.Fade:			return Resources.Load<SceneChangeFade>(EFFECT_PATH + "SceneChangeFade");
			case eChangeType.AwakeFadeIn:	return Resources.Load<SceneChangeAwakeFadeIn>(EFFECT_PATH + "SceneChangeAwakeFadeIn");
			case eChangeType.GuruGuru:		return Resources.Load<SceneChangeGuruGuru>(EFFECT_PATH + "SceneChangeGuruGuru");
			case eChangeType.FillAmount:	return Resources.Load<SceneChangeFillAmount>(EFFECT_PATH + "SceneChangeFillAmount");
			default:						return Resources.Load<SceneChangeNone>(EFFECT_PATH + "SceneChangeNone");
			}
		}

		private void Update()
		{
			switch (State)
			{
			case eChangeState.SceneOut:
				if (mEffect.OutUpdate())
				{
					State = eChangeState.Loading;
					mLoadingTimer = 0f;
					Action act = mLoadingAction;
					mLoadingAction = null;
					if (act != null)
					{
						act();
					}
				}
				break;

			case eChangeState.Loading:
				mEffect.LoadingUpdate();
				mLoadingTimer += Time.deltaTime;
				if (mLoadingTimer > mLoadingTimeLimit)
				{
					Debug.LogWarning("[ChangeSceneManager] loading took over " + mLoadingTimeLimit + "s, fading in");
					State = eChangeState.SceneIn;
				}
				else if (mFadeInRequest && !mEffect.IsSuspendFadeIn())
				{
					State = eChangeState.SceneIn;
				}
				break;

			case eChangeState.SceneIn:
				if (mEffect.InUpdate())
				{
					Destroy(mEffect.gameObject);
					mEffect = null;
					mFadeInRequest = false;
					State = eChangeState.Wait;
				}
				break;
			}
		}
	}
}
