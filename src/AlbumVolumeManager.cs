/*
 * Binds the voice volume slider to the user's stored options. The options are fetched
 * asynchronously, the slider and percent label are set from voice_volume, and later slider moves
 * write back to those options and to the jingle master volume.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Sound;

/// <summary>
/// AlbumVolumeのコントロールを行う
/// </summary>
public class AlbumVolumeManager : MonoBehaviour
{
	/// <summary>
	/// Volume数値
	/// </summary>
	public Text VolumeNum;
	/// <summary>
	/// Volumeスライダー
	/// </summary>
	public Slider VolumeSlider;

	private CUser cUser;

	public CIUserOption system;

	// Use this for initialization
	private void Start ()
	{
		cUser = new CUser();
		cUser.GetUserOption(this, (CIUserOption result) => {
			system = result;

			VolumeSlider.value = system.voice_volume;
			// Shows the 0 to 1 value as a whole percent, e.g. 0.756 becomes "76".
			VolumeNum.text = (VolumeSlider.value*100).ToString("0");

			// Sliderの変更リスナー
			VolumeSlider.onValueChanged.AddListener ((float val) => 
			{
				system.voice_volume = val;
				MonoSingleton<SoundManager>.instance.jingleSetMasterVolume(val * 1f);
				VolumeNum.text = (val*100).ToString("0");
			});
		} );
	}

	public void ChangeVolume()
	{
		// Clearing the listeners first keeps each call from stacking another writer on the slider.
		VolumeSlider.onValueChanged.RemoveAllListeners();
		cUser = new CUser();
		cUser.GetUserOption(this, (CIUserOption result) => {
			system = result;
			
			VolumeSlider.value = system.voice_volume;
			VolumeNum.text = (VolumeSlider.value*100).ToString("0");
			
			// Sliderの変更リスナー
			VolumeSlider.onValueChanged.AddListener ((float val) => 
				{
					system.voice_volume = val;
					MonoSingleton<SoundManager>.instance.jingleSetMasterVolume(val);
					VolumeNum.text = (val*100).ToString("0");
				});
		} );
	}
}
