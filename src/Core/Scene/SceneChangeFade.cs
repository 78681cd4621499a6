using UnityEngine;

namespace Core.Scene
{
	/// <summary>
	/// 黒フェードアウト・フェードイン (約0.5秒ずつ).
	/// </summary>
	public class SceneChangeFade : SceneChangeBase
	{
		public UnityEngine.UI.Image image;

		private float alphaFadeValue;

		public override void Init()
		{
			alphaFadeValue = 0.0f;
			image.color = new Color(0f, 0f, 0f, alphaFadeValue);
		}

		public override bool OutUpdate()
		{
			alphaFadeValue = Mathf.Min(1f, alphaFadeValue + Mathf.Clamp01(Time.deltaTime) * 2.0f);
			image.color = new Color(0f, 0f, 0f, alphaFadeValue);
			return alphaFadeValue >= 1f;
		}

		public override bool InUpdate()
		{
			alphaFadeValue = Mathf.Max(0f, alphaFadeValue - Mathf.Clamp01(Time.deltaTime) * 2.0f);
			image.color = new Color(0f, 0f, 0f, alphaFadeValue);
			return alphaFadeValue <= 0f;
		}

		public override void LoadingUpdate()
		{
		}
	}
}
