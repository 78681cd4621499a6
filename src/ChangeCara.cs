/*
 * Connects this object's Button to the character-change menu of the current MyPageScene, ignoring
 * presses during a scene change or while the page's IsPushButton lock is held.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Scene;

public class ChangeCara : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
        MyPageScene mypage =(MyPageScene) SceneManager.instance.getNowScene();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            //	ボタンを無効にしてシーン遷移中に押せないようにする
            if (SceneManager.instance.IsChange)
            {
                return;
            }
            if (mypage.IsPushButton)
            {
                return;
            }

            // The lock and the hidden header icons are restored only in menu_btn_cc's callback;
            // until it runs, further presses here return early.
            mypage.IsPushButton = true;

            UIHeader mUIHeader = (UIHeader)UIPartsManager.instance.LoadUIParts(UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal);
            mUIHeader.SetIconState(false);

            AppManager.instance.menu_btn_cc(
                () =>
                {
                    mUIHeader.SetIconState(true);
                    mypage.IsPushButton = false;
                });
        }
        );
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}

}
