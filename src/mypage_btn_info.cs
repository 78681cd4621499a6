/*
 * After system initialization, shows only the name object for the main character, and on tap loads
 * the PlayInfo UI part.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Core.Base;

public class mypage_btn_info : MonoBehaviour {
	public GameObject[] CharaNames;
	void Start () {
		// The character lookup waits for SystemInitialize, so CUser is used only after setup.
		CachedMonoSingleton<AppManager>.instance.SystemInitialize(() => {
			CUser user = new CUser();
			user.getMainCharacter(this,(mainChara)=>
				{
                    for(int i = 0;i < CharaNames.Length;i++)
                    {
                        CharaNames[i].SetActive(false);
                    }
					// Element order must follow character ids starting at 1: id 1 shows element 0,
					// and an id beyond the array length throws.
					CharaNames[mainChara.id - 1].SetActive(true);
				});
		});
		GetComponent<Button> ().onClick.AddListener(() => 
		{
            if(CachedMonoSingleton<SceneManager>.instance.IsChange)
            {
                return;
            }
            CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.PlayInfo, UIPartsManager.GrobalType.Normal);
		});
	}
	
	void Update () {
	}
}
