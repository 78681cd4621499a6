/*
 * Long-download loading screen that shows a Wi-Fi notice, spawns the shared loading animation and
 * registers with the shared background. It eases its bar toward targets set by SetPar, like the
 * short bar. Entry and exit fades run through a swappable per-frame action. With a shared
 * background, all child images and texts fade; otherwise one screen mask fades. HideEffect
 * reverses the fade, and on completion it hides the shared background and runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

namespace Core.Scene
{
	public class Loading_long : MonoBehaviour
	{
        // 背景をランダムにしたので直接テキスト表示させる仕様が廃止されたため
        // バフォメットのメッセージで表示させる
        const bool ShowPercent = false;

		public Transform LoadingPos;
		public RectTransform ProgressBar;
		public Text ProgressText;
        public Text NoticeMessage;
		public Image ScreenMask;
        public LoadingBG.Type BGType;

		float LoadingPar;
		float ToLoadingPar;

		float ToCount;
		float StartCount;
		bool isHide;

        /// <summary>
        /// A value of 1 means fully masked, with children invisible, and 0 means fully revealed;
        /// SetMaskAlpha always writes the value back here.
        /// </summary>
        float mMaskRate = 1.0f;
        float mBarWidth = 0;
        /// <summary>
        /// Per-frame fade step run by Update; each lambda clears it once it reaches its end value.
        /// </summary>
        System.Action mUpdateMask;
        Image[] mFadeImages;
        Text[] mFadeTexts;

        // Use this for initialization
		void Start()
		{
			LoadingPar = 0F;
			ToLoadingPar = 0F;
			ToCount = 1F;
			isHide = false;

            NoticeMessage.text = "通信環境によっては完了までに時間がかかる場合があります。\nWi-Fi環境でのダウンロードをオススメします。";

            // The bar's authored width becomes its 100% width, and SetProgress scales it by the
            // fraction.
            mBarWidth = ProgressBar.sizeDelta.x;
			ProgressText.gameObject.SetActive(ShowPercent);
			if (LoadingPos != null)
			{
				CachedMonoSingleton<SceneAccessoryManager>.instance.CreateLoadingAnime(LoadingPos);
				// DestroyImmediate takes effect at once, so the GetComponentsInChildren calls
				// below never collect the removed Image.
				DestroyImmediate(LoadingPos.GetComponent<Image>());
			}

            if (CachedMonoSingleton<SceneAccessoryManager>.instance.ShardLoadingBG != null)
            {
                ScreenMask.gameObject.SetActive(false);
                Transform modal = transform.Find("LowerSet");
                // The arrays are gathered only here, so children fade only when a shared
                // background existed at start, and elements added later are not faded.
                mFadeImages = gameObject.GetComponentsInChildren<Image>();
                mFadeTexts = gameObject.GetComponentsInChildren<Text>();
            }
            else
            {
                ScreenMask.gameObject.SetActive(true);
            }

            CachedMonoSingleton<SceneAccessoryManager>.instance.ShowSharedLoadingBG(this.gameObject, BGType);

            // Starts fully masked, then the step below lowers the rate to 0 over about 0.5
            // seconds.
            SetMaskAlpha(1.0f);

            mUpdateMask = () =>
            {
                mMaskRate -= Time.deltaTime / 0.50f;
                if (mMaskRate <= 0)
                {
                    mMaskRate = 0f;
                    mUpdateMask = null;
                }

                SetMaskAlpha(mMaskRate);
            };

			SetProgress();
		}

		void Update()
		{
			if (ToCount != 1F)
			{
				ToCount += 0.1F;
				if (ToCount > 1F)
				{
					ToCount = 1F;
				}
				LoadingPar = (ToLoadingPar * ToCount) + StartCount;
				SetProgress();
			}

            if (mUpdateMask != null)
            {
                mUpdateMask();
            }
		}

		void SetProgress()
		{
			Vector2 size = ProgressBar.sizeDelta;
			size.x = mBarWidth * LoadingPar;

			ProgressBar.sizeDelta = size;
		}

		public void SetPar(float Parcent)
		{
			ToLoadingPar = Parcent - LoadingPar;
			StartCount = LoadingPar;
			ToCount = 0;
		}

		/// <summary>
		/// エフェクトを消して親オブジェクト消す.
		/// </summary>
		public void HideEffect(Action act)
		{
			// Only the first call counts, and the callbacks of later calls are dropped.
			if (isHide)
			{
				return;
			}
			isHide = true;

            mUpdateMask = () =>
            {
                mMaskRate += Time.deltaTime / 0.50f;
                if (mMaskRate >= 1)
                {
                    mMaskRate = 1f;
                    mUpdateMask = null;

                    CachedMonoSingleton<SceneAccessoryManager>.instance.HideSharedLoadingBG(this.gameObject);
                    act();
                }

                SetMaskAlpha(mMaskRate);
            };
		}

        void SetMaskAlpha(float alpha)
        {
            mMaskRate = alpha;

            if (mFadeImages != null)
            {
                // With alpha 0.7 the children get colour (1,1,1,0.3), which replaces any tint they
                // had with white.
                Color col = new Color(1f, 1f, 1f, 1f - alpha);
                for (int i = 0; i < mFadeImages.Length; i++)
                {
                    mFadeImages[i].color = col;
                }

                for (int i = 0; i < mFadeTexts.Length; i++)
                {
                    mFadeTexts[i].color = col;
                }
            }
            else
            {
                Color col = ScreenMask.color;
                col.a = alpha;
                ScreenMask.color = col;
            }
        }
	}
}
