/*
 * Pulses the Image's alpha while voicePlayFlg is set, and restores full opacity when setPlay
 * clears it.
 */
using UnityEngine;
using UnityEngine.UI;

public class haremStampCtrl : MonoBehaviour {

	public bool voicePlayFlg;
	void Start(){
		GetComponent<Image>().color = new Color( 1.0f, 1.0f, 1.0f, 1 );
	}

	public void setPlay(bool flg){
		if(flg){
		}else{
			GetComponent<Image>().color = new Color( 1.0f, 1.0f, 1.0f, 1 );
		}
		voicePlayFlg = flg;
	}

	// Update is called once per frame
	void Update () {
		if(voicePlayFlg){
			// Alpha swings between about 0.33 and 0.99, because cos/3 varies by ±0.333 around
			// 0.66.
			GetComponent<Image>().color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Cos(Time.time * 3) / 3 + 0.66f );
		}
	}
}
