/*
 * Shows the talk vitality on a child UINumManager and sends the child button to the talk menu
 * unless a scene change is under way. Talk vitality and its update time are read once from
 * MyPageManager's user after system initialization; Update recomputes the shown count every frame
 * while DataStorage is initialized.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;

public class ButtunTalk : MonoBehaviour {

    UINumManager numManager;
    int TalkVitalityUpdate;
    int TalkVitality;
	// Use this for initialization
	void Start () {
        AppManager.instance.SystemInitialize(
            ()=>
            {
                numManager = GetComponentInChildren<UINumManager>();
                //マイページ遷移ボタン（トーク）
                GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(
                    () =>
                    {
                        if (!SceneManager.instance.IsChange)
                        {
                            AppManager.instance.menu_btn_talk();
                        }
                    });

                numManager.MaxCount = 5;
                TalkVitality = MonoBehaviourSingleton<MyPageManager>.instance.User.talk_vitality;
                TalkVitalityUpdate = MonoBehaviourSingleton<MyPageManager>.instance.User.talk_vitality_update;

            });
	}
	
	// Update is called once per frame
	void Update ()
    {
        if(DataStorage.instance.IsInit)
        {
            //トークの表示更新
            int[] result = DataCommon.getTalkCurrentData(TalkVitality, TalkVitalityUpdate);
            // Only result[0] is used, clamped to 0..5 to match MaxCount: a result of 7 shows 5,
            // and -2 shows 0.
            int nowCount = result[0];
            if (nowCount < 0)
                nowCount = 0;
            if (nowCount > 5)
                nowCount = 5;
            numManager.NowCount = nowCount;
        }
    }
}
