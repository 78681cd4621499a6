/*
 * Black fade-in transition: Init makes the image opaque black, the out phase completes at once,
 * and the in phase lowers alpha until the image is clear.
 */
using UnityEngine;

namespace Core
{
	namespace Scene
	{
		/// <summary>
		/// 黒フェードイン
		/// </summary>
		public class SceneChangeAwakeFadeIn : SceneChangeBase
		{
			public UnityEngine.UI.Image image;

			private float alphaFadeValue;

			public override void Init()
			{

				alphaFadeValue = 0.0f;
				image.color = new Color(0f, 0f, 0f, 1f);

			}


			public override bool OutUpdate()
			{
				alphaFadeValue = 1.0f;
				return true;
			}

			public override bool InUpdate()
			{
				float deltaTime = Mathf.Clamp01(Time.deltaTime);
				// Delta is clamped to 1 second and doubled, so starting from 1 the fade lasts
				// about half a second.
				alphaFadeValue -= deltaTime * 2.0f;

				if (alphaFadeValue <= 0f)
				{
					alphaFadeValue = 0f;
					image.color = new Color(0f, 0f, 0f, alphaFadeValue);

					return true;
				}
				else
				{
					image.color = new Color(0f, 0f, 0f, alphaFadeValue);
					return false;
				}
			}

			public override void LoadingUpdate()
			{
			}
		}

	}
}
