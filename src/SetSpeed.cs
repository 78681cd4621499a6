/*
 * Maps the integer positions of a UI slider to fixed playback speeds, shows the chosen speed as
 * text and passes it to StillManager as the time scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSpeed : MonoBehaviour
{
    /// <summary>
    /// Fetches the Slider on the same GameObject on first access and caches it.
    /// </summary>
    private Slider SpeedSlider
    {
        get
        {
            if (mSpeedSlider == null) mSpeedSlider = GetComponent<Slider>();
            return mSpeedSlider;
        }
    }
    private Slider mSpeedSlider;

    public Text mText;
    private float[] speedType = new float[] { 0.01f, 0.25f, 0.50f, 0.75f, 1.00f, 1.25f, 1.50f, 1.75f, 2.00f };

    private void Start()
    {
        /// @note スライダーの最大数決定
        SpeedSlider.minValue = 0;
        SpeedSlider.maxValue = speedType.Length - 1;

        /// @note 初期位置決定
        int index = -1;
        // Finds the index of 1.00 (4) so the slider starts at normal speed.
        for (int i = 0; i < speedType.Length; i++)
        {
            if (speedType[i] == 1.00f)
            {
                index = i;
                break;
            }
        }
        if (index != -1) SpeedSlider.value = index;
    }

    public void ChangeSpeed()
    {
        // For example, value 6 gives 1.50 and "SPEED:1.50"; the int cast truncates any fractional
        // slider value.
        float speed = speedType[(int)SpeedSlider.value];
        mText.text = string.Format("SPEED:{0}", speed.ToString("0.00"));

        Core.Base.MonoSingleton<StillManager>.instance.ChangeTimeScale(speed);
    }
}
