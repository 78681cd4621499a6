/*
 * Shows the game vitality on a child UINumManager and sends the child button to the game menu
 * unless a scene change is under way. Vitality and its update time are read once from
 * MyPageManager's user after system initialization; Update recomputes the shown count every frame
 * while DataStorage is initialized.
 */
using UnityEngine;
using Core.Base;
using Core.Scene;

public class ButtunGame : MonoBehaviour {

    UINumManager numManager;

    int GameVitalityUpdateTime;
    int GameVitality;

	// Use this for initialization
	void Start () {
        AppManager.instance.SystemInitialize(
            ()=>
            {
                numManager = GetComponentInChildren<UINumManager>();
                //マイページ遷移ボタン（ゲーム）
                GetComponentInChildren<UnityEngine.UI.Button>().onClick.AddListener(
                    () =>
                    {
                        if (!SceneManager.instance.IsChange)
                        {
                            AppManager.instance.menu_btn_game();
                        }
                    });

                numManager.MaxCount = 5;

                GameVitality = MonoBehaviourSingleton<MyPageManager>.instance.User.game_vitality;
                GameVitalityUpdateTime = MonoBehaviourSingleton<MyPageManager>.instance.User.game_vitality_update;

            });
	}

    // Update is called once per frame
    void Update()
    {
        if (DataStorage.instance.IsInit)
        {
            // Only result[0] is used, clamped to 0..5 to match MaxCount: a result of 7 shows 5,
            // and -2 shows 0.
            int[] result = DataCommon.getGameCurrentData(GameVitality, GameVitalityUpdateTime);
            int nowCount = result[0];
            if (nowCount < 0)
                nowCount = 0;
            if (nowCount > 5)
                nowCount = 5;
            numManager.NowCount = nowCount;
        }
    }
}
