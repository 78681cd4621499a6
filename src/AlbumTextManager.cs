/*
 * Fills in the fixed Japanese labels of the album's main, event, still, story and voice buttons
 * and the VOICE volume caption once at start, overwriting any text set in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumTextManager : MonoBehaviour 
{
	public Text BtnMain;
	public Text BtnEvent;
	public Text BtnMainStill;
	public Text BtnMainStory;
	public Text BtnEventStill;
	public Text BtnEventStory;
	public Text BtnEventVoice;
	public Text TxtVoiceVolume;


	// Use this for initialization
	void Start () 
	{
		BtnMain.text = "本編";
		BtnEvent.text = "イベント";
		BtnMainStill.text = "スチル";
		BtnMainStory.text = "ストーリー";
		BtnEventStill.text = "スチル";
		BtnEventStory.text = "ストーリー";
		BtnEventVoice.text = "ボイス";
		TxtVoiceVolume.text = "VOICE";
	}
}
