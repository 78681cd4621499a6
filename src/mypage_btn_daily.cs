/*
 * Opens the daily mission view on tap and shows the pending mission count on a badge, hiding the
 * badge when the count is zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class mypage_btn_daily : MonoBehaviour {

    public Text DailyMissionCount;
    
    void Start () 
	{
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            // Unlike the other my-page buttons, this handler does not check IsChange.
            CachedMonoSingleton<AppManager>.instance.OpenDailyMission();
        });
	}

    public void SetDailyMissionCount(int Count)
    {
        // The badge is the text's parent object; only exactly 0 hides it.
        if(Count == 0)
        {
            DailyMissionCount.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            DailyMissionCount.transform.parent.gameObject.SetActive(true);
            DailyMissionCount.text = Count.ToString();
        }
    }

	void Update () {
	
	}
}
