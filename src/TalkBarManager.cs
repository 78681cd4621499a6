/*
 * Shows talk vitality as a row of child icons plus a countdown text, refreshed every 0.2 s by a
 * Timer. Start loads the profile, finds the sibling "Countdown" and draws once. Each refresh asks
 * DataCommon for the current count in element 0 and the seconds remaining in element 1. At 5 or
 * more it shows a full bar and zero time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;


public class TalkBarManager : MonoBehaviour {
	private float talkTimer;
	private GameObject countDown;
	private TimeSpan span;
	private ModUserProfile modProfile;
	private int[] dataTalk = new int[2];
	private Timer updateTime = new Timer (0.2f);

	// Use this for initialization
	void Start () {
		ReloadProfile();
		countDown = transform.parent.Find("Countdown").gameObject;
		counterUpdate();
	}
	
	// Update is called once per frame
	void Update ()
	{
		updateTime.Update (Time.deltaTime);

		if (updateTime.IsEnd())
		{
			counterUpdate();
			updateTime.Reset();


		}
	}

	private void counterUpdate()
	{
		dataTalk = DataCommon.getTalkCurrentData (modProfile.TalkVitality, modProfile.TalkVitalityUpdate);

		if (dataTalk[0] >= 5) {
			SetTalkBar(5);
			countDown.GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}",0,0,0);

		} else {
			SetTalkBar(dataTalk[0]);
			
			// For example, 3725 seconds formats as 01:02:05; TimeSpan.Hours is only the hours
			// component, so whole days are not shown.
			span = TimeSpan.FromSeconds(dataTalk[1]);
			
			countDown.GetComponent<Text>().text = string.Format("{0:D2}:{1:D2}:{2:D2}",span.Hours,span.Minutes,span.Seconds);
		}
	}

	public void SetTalkBar( int staminaCount )
	{
		List<Transform> list = new List<Transform> ();
		
		foreach (Transform child in transform) 
			list.Add (child);

		for( int i = 0; i < list.Count; ++i )
		{
			GameObject offObj = list[i].transform.FindChild("Item_off").gameObject;
			// Child i shows its "Item_off" image when i >= staminaCount; with a count of 2, only
			// the first two children hide it.
			offObj.SetActive(i >= staminaCount);
		}
	}

	// プロフィールを再読込して取得し直す
	public void ReloadProfile()
	{
		// Replaces the cached profile that counterUpdate reads its vitality values from.
		modProfile = new ModUserProfile();
	}

}
