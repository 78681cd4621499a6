/*
 * Progress bar with percentage text. SetPar sets a new target, and Update eases the shown fraction
 * toward it in steps, resizing the bar and text each time. A pingpong rotation tween keeps an icon
 * rocking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Core
{
	namespace Scene
	{
		public class LoadingBar : MonoBehaviour
		{
			private static readonly float MAX_WIDTH = 400F;
			private static readonly float MAX_HEIGHT = 10F;

			public RectTransform loadingImage;
			public Text loadingText;
			public RectTransform HinoImage;

			float LoadingPar;
			float ToLoadingPar;

			float ToCount;
			float StartCount;
			// Use this for initialization
			void Start()
			{
				LoadingPar = 0F;
				ToLoadingPar = 0F;
				ToCount = 1F;

				iTween.RotateTo(HinoImage.gameObject, iTween.Hash(
					"z", 25, "LoopType", iTween.LoopType.pingPong, "EaseType", iTween.EaseType.easeInOutSine, "time", 1.0f));
				SetParCent();
			}

			void Update()
			{
				if (ToCount != 1F)
				{
					// ToCount rises by 0.1 per frame, so a move from 0.2 to 0.7 shows 0.25, 0.3 …
					// 0.7 over about ten frames; a value of 1 means idle.
					ToCount += 0.1F;
					if (ToCount > 1F)
					{
						ToCount = 1F;
					}
					LoadingPar = (ToLoadingPar * ToCount) + StartCount;
					SetParCent();
				}

			}

			void SetParCent()
			{
				loadingImage.sizeDelta = new Vector2(MAX_WIDTH * LoadingPar, MAX_HEIGHT);
				loadingText.text = string.Format("{0}%", Mathf.RoundToInt(LoadingPar * 100));
			}

			public void SetPar(float Parcent)
			{
				ToLoadingPar = Parcent - LoadingPar;
				StartCount = LoadingPar;
				ToCount = 0;
			}
		}
	}
}
