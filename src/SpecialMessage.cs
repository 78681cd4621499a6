/*
 * On tap, asks the current my-page scene to play its voice line; the scene is cast to MyPageScene
 * at Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class SpecialMessage : MonoBehaviour
{
    private MyPageScene myPage;
	// Use this for initialization
	void Start () {
        myPage = (MyPageScene)CachedMonoSingleton<SceneManager>.instance.getNowScene();
        GetComponent<Button>().onClick.AddListener(() =>
        {
            myPage.PlayMypageVoice();
        });

	}
}
