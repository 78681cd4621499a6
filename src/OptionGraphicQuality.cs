/*
 * Option slider for graphic quality. After system initialisation it reads the stored level,
 * defaulting to High, sets its range from the enum count, and saves each new value under
 * "OPTION_GRAPHICQUALITY".
 */
using UnityEngine;
using Core.Base;
using Core.Extension;

public class OptionGraphicQuality : CachedMonoBehaviour
{
	public enum eGraphicQuality
	{
		Low      = 0,
		Medium   = 1,
		High     = 2,
		VeryHigh = 3,
	}

	public static float[] GraphicQualityData = 
	{
		512,
		1024,
		2048,
		4096,
	};

	public UnityEngine.UI.Slider slider;

	// Use this for initialization
	void Start()
	{
		CachedMonoSingleton<AppManager>.instance.SystemInitialize(() =>
		{
			int nowGraphicLv = (int)eGraphicQuality.High;

			if (CHash.isExistKey("OPTION_GRAPHICQUALITY"))
			{
				nowGraphicLv = CHash.Get<int>("OPTION_GRAPHICQUALITY");
			}

			// Four enum members give a range of 0 to 3.
			slider.maxValue = (EnumExtension.GetEnumNum<eGraphicQuality>()) - 1;
			slider.value = (float)nowGraphicLv;

			slider.onValueChanged.AddListener((float value) =>
			{
				// Each change is stored at once.
				CHash.Add("OPTION_GRAPHICQUALITY", (int)value);
			});
		});
	}
}
