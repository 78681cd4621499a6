/*
 * Connecting overlay. Start attaches the shared loading animation, and Init caches the Mask image
 * and its authored alpha and shows the mask fully. Hide starts a fade-out, and IsHidden reports
 * when it is done. Every frame, Update hides the animation while the long loading bar is shown,
 * counts down a short delay, then fades the mask. SetMaskRate reads the cached image, so Init or
 * Hide is expected before the first Update.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

namespace Core
{
	namespace Scene
	{
		public class LoadiongConnecting : MonoBehaviour
		{
			private float mMaskAlpha;
			private float mMaskRate;
			private UnityEngine.UI.Image mMaskImage;
			private Transform mLoadingSet;
			/// <summary>
			/// A value of -1 means no fade is pending; Hide sets 3, so Update waits three frames
			/// before fading.
			/// </summary>
			private int mHideWaitCount = -1;

			void Start()
			{
				mLoadingSet = transform.Find("loading");
				CachedMonoSingleton<SceneAccessoryManager>.instance.CreateLoadingAnime(mLoadingSet);
				UnityEngine.Object.Destroy(mLoadingSet.GetComponent<Image>());
			}

			/// <summary>
			/// 初期化.
			/// </summary>
			/// <param name="maskAlpha">マスク不透明度.-1で自動取得.
			/// </param>
			public void Init(float maskAlpha = -1)
			{
				if (mMaskImage == null)
				{
					mMaskImage = transform.FindChild("Mask").GetComponent<UnityEngine.UI.Image>();
					mMaskAlpha = mMaskImage.color.a;
				}

				// Negative values, including the default -1, keep the cached alpha, and 0 or above
				// replaces it.
				if (maskAlpha >= 0)
				{
					mMaskAlpha = maskAlpha;
				}

				mHideWaitCount = -1;

				SetMaskRate(1f);
			}

			/// <summary>
			/// フェードアウト.
			/// </summary>
			public void Hide()
			{
				if (mMaskImage == null)
				{
					Init();
				}

				// A fade that is already counting down or running is not restarted.
				if( mHideWaitCount < 0 )
				{
					mHideWaitCount = 3;
				}
			}

			/// <summary>
			/// フェードアウトを完了しているか.
			/// </summary>
			public bool IsHidden()
			{
				return mMaskImage != null && mMaskRate <= 0;
			}

            void Update()
			{
                if (CachedMonoSingleton<SceneAccessoryManager>.instance.IsShownLongLoadingBar())
                {
                    if (mLoadingSet.gameObject.activeSelf)
                        mLoadingSet.gameObject.SetActive(false);
                }
                else
                {
                    if (!mLoadingSet.gameObject.activeSelf)
                        mLoadingSet.gameObject.SetActive(true);
                }

				// 待機.
				if( mHideWaitCount >= 0 )
				{
					if( mHideWaitCount > 0 )
					{
						--mHideWaitCount;
					}
					else
					{
						// The rate drops by deltaTime/0.2, so a fade from 1 takes about 0.2
						// seconds after the three idle frames.
						mMaskRate -= Time.deltaTime / 0.2f;
						if( mMaskRate <= 0 )
						{
							mMaskRate = 0;
							mHideWaitCount = -1;
						}
					}
				}

				SetMaskRate(mMaskRate);
			}

            void SetMaskRate(float maskRate)
            {
                mMaskRate = maskRate;

                if (CachedMonoSingleton<SceneAccessoryManager>.instance.ShardLoadingBG != null)
                {
                    // Maskはいらない(TypeRandomBGの仕様）
                    maskRate = 0f;
                }

                // For example, an authored alpha of 0.6 at rate 0.5 gives 0.3; with a shared
                // background the result is always 0.
                float alpha = mMaskAlpha * maskRate;
                if ( mMaskImage.color.a != alpha)
                {
                    Color col = mMaskImage.color;
                    col.a = alpha;
                    mMaskImage.color = col;
                }
            }
		}
	}
}
