/*
 * Radial wipe transition: the out phase fills the image clockwise from 0 to 1, then flips the fill
 * direction, and the in phase empties it back to 0, each at one unit per second.
 */
using UnityEngine;

namespace Core
{
	namespace Scene
	{
		public class SceneChangeFillAmount : SceneChangeBase
		{
			public UnityEngine.UI.Image image;

			private float fillAmountValue;

			public override void Init()
			{
				fillAmountValue = 0.0f;
				image.fillAmount = fillAmountValue;
				image.fillClockwise = true;

			}

			public override bool OutUpdate()
			{
				float deltaTime = Mathf.Clamp01(Time.deltaTime);
				fillAmountValue += deltaTime * 1f;
				if (fillAmountValue > 1f)
				{
					fillAmountValue = 1.0f;
					image.fillAmount = fillAmountValue;
					// Direction flips only at full fill, and Init restores clockwise for the next
					// transition.
					image.fillClockwise = false;
					return true;
				}
				else
				{
					image.fillAmount = fillAmountValue;
					return false;
				}
			}

			public override bool InUpdate()
			{
				float deltaTime = Mathf.Clamp01(Time.deltaTime);
				fillAmountValue -= deltaTime * 1f;

				if (fillAmountValue <= 0f)
				{
					fillAmountValue = 0f;
					image.fillAmount = fillAmountValue;

					return true;
				}
				else
				{
					image.fillAmount = fillAmountValue;
					return false;
				}
			}

			public override void LoadingUpdate()
			{
			}
		}

	}
}
