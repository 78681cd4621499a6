/*
 * Fills a character detail screen by finding child objects by path and writing their texts, images
 * and button state. SetScreen sets the fixed labels, the character's name images and the love
 * button. One SetCharaData_N method then writes a single character's profile values and moves the
 * panel to one side. Every lookup uses FindChild with a fixed path, so the prefab must keep the
 * child names and hierarchy this code expects.
 */
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

public class DetailScreen : MonoBehaviour
{
	public void SetScreen (Sprite miniChara, Sprite charaText, Sprite charaNameSpr, string charaName, bool check)
	{
		transform.FindChild ("Panel/VoiceButton1/Text").GetComponent<Text> ().text = string.Format ("サンプル\nボイス{0}", "1");
		transform.FindChild ("Panel/VoiceButton2/Text").GetComponent<Text> ().text = string.Format ("サンプル\nボイス{0}", "2");

		transform.FindChild ("CharaChengeButton/Text").GetComponent<Text> ().text = "他の彼と恋をする";

		// The default label is set first so it applies whether or not the tutorial has ended; the
		// branch below may overwrite it.
		transform.FindChild ("CharaButton/Text").GetComponent<Text> ().text = string.Format ("{0}と恋をする", charaName);

		// The selected state is applied only once the tutorial has ended; during the tutorial the
		// button keeps the default label and whatever Gray and Button enablement it already had.
		if (MonoSingleton<TutorialManager>.instance.NowState () == TutorialManager.eTutorialSate.End) {
			// A true check marks this character as the current partner: the label switches to the
			// ongoing form, the gray overlay shows and the Button component is disabled. A false
			// check hides the overlay and re-enables the button.
			if (check) {
				transform.FindChild ("CharaButton/Text").GetComponent<Text> ().text = string.Format ("{0}と恋をしている", charaName);
				transform.FindChild ("CharaButton/Gray").GetComponent<Image> ().enabled = true;
				transform.FindChild ("CharaButton").GetComponent<Button> ().enabled = false;
			} else {
				transform.FindChild ("CharaButton/Gray").GetComponent<Image> ().enabled = false;
				transform.FindChild ("CharaButton").GetComponent<Button> ().enabled = true;
			}
		}	

		transform.FindChild ("Panel/text/Age/title").GetComponent<Text> ().text = "年齢";
		transform.FindChild ("Panel/text/Height/title").GetComponent<Text> ().text = "身長";
		transform.FindChild ("Panel/text/DateOfBirth/title").GetComponent<Text> ().text = "誕生日";
		transform.FindChild ("Panel/text/BloodGroup/title").GetComponent<Text> ().text = "血液型";
		transform.FindChild ("Panel/text/Employment/title").GetComponent<Text> ().text = "職業";

		transform.FindChild ("CharaText").GetComponent<Image> ().sprite = charaText;
		transform.FindChild ("name").GetComponent<Image> ().sprite = charaNameSpr;

		transform.FindChild ("Panel/CharaInfo/Text").GetComponent<Text> ().text = "キャラ情報";
	}

    /// <summary>
    /// Each SetCharaData_N writes the same five profile fields for one character and sets the
    /// panel's local x to 95 or -95, leaving y and z unchanged. Here it is 95; SetCharaData_2 and
    /// SetCharaData_5 use -95.
    /// </summary>
    public void SetCharaData_1()
    {
        transform.FindChild("Panel").Chain(x =>
        {
            // localPosition is a Vector3 struct, so the copy a is edited and then written back;
            // changing a.x alone would not move the panel.
            x.localPosition.Chain(a =>
            {
                a.x = 95f;
                x.localPosition = a;
            });
        });
        // Only the value texts are written here; the matching titles come from SetScreen.
        transform.FindChild("Panel/text/Age/text").GetComponent<Text>().text = "29歳";
        transform.FindChild("Panel/text/Height/text").GetComponent<Text>().text = "178cm";
        transform.FindChild("Panel/text/DateOfBirth/text").GetComponent<Text>().text = "11月18日";
        transform.FindChild("Panel/text/BloodGroup/text").GetComponent<Text>().text = "A型";
        transform.FindChild("Panel/text/Employment/text").GetComponent<Text>().text = "設計事務所CEO";
    }

    /// <summary>
    /// Same pattern as SetCharaData_1 with this character's values; the panel goes to x = -95, the
    /// opposite side.
    /// </summary>
    public void SetCharaData_2()
    {
        transform.FindChild("Panel").Chain(x =>
        {
            x.localPosition.Chain(a =>
            {
                a.x = -95f;
                x.localPosition = a;
            });
        });
        transform.FindChild("Panel/text/Age/text").GetComponent<Text>().text = "30歳";
        transform.FindChild("Panel/text/Height/text").GetComponent<Text>().text = "183cm";
        transform.FindChild("Panel/text/DateOfBirth/text").GetComponent<Text>().text = "10月23日";
        transform.FindChild("Panel/text/BloodGroup/text").GetComponent<Text>().text = "B型";
        transform.FindChild("Panel/text/Employment/text").GetComponent<Text>().text = "建築デザイナー";
    }

    /// <summary>
    /// Same pattern; the panel sits on the x = 95 side.
    /// </summary>
    public void SetCharaData_3()
    {
        transform.FindChild("Panel").Chain(x =>
        {
            x.localPosition.Chain(a =>
            {
                a.x = 95f;
                x.localPosition = a;
            });
        });
        transform.FindChild("Panel/text/Age/text").GetComponent<Text>().text = "28歳";
        transform.FindChild("Panel/text/Height/text").GetComponent<Text>().text = "180cm";
        transform.FindChild("Panel/text/DateOfBirth/text").GetComponent<Text>().text = "3月23日";
        transform.FindChild("Panel/text/BloodGroup/text").GetComponent<Text>().text = "O型";
        transform.FindChild("Panel/text/Employment/text").GetComponent<Text>().text = "建築フォトグラファー";
    }

    /// <summary>
    /// Same pattern; the panel sits on the x = 95 side.
    /// </summary>
    public void SetCharaData_4()
    {
        transform.FindChild("Panel").Chain(x =>
        {
            x.localPosition.Chain(a =>
            {
                a.x = 95f;
                x.localPosition = a;
            });
        });
        transform.FindChild("Panel/text/Age/text").GetComponent<Text>().text = "32歳";
        transform.FindChild("Panel/text/Height/text").GetComponent<Text>().text = "185cm";
        transform.FindChild("Panel/text/DateOfBirth/text").GetComponent<Text>().text = "7月17日";
        transform.FindChild("Panel/text/BloodGroup/text").GetComponent<Text>().text = "AB型";
        transform.FindChild("Panel/text/Employment/text").GetComponent<Text>().text = "謎のバーテンダー";
    }

    /// <summary>
    /// Same pattern; the panel goes to the x = -95 side, like SetCharaData_2.
    /// </summary>
    public void SetCharaData_5()
    {
        transform.FindChild("Panel").Chain(x =>
        {
            x.localPosition.Chain(a =>
            {
                a.x = -95f;
                x.localPosition = a;
            });
        });
        transform.FindChild("Panel/text/Age/text").GetComponent<Text>().text = "29歳";
        transform.FindChild("Panel/text/Height/text").GetComponent<Text>().text = "178cm";
        transform.FindChild("Panel/text/DateOfBirth/text").GetComponent<Text>().text = "6月20日";
        transform.FindChild("Panel/text/BloodGroup/text").GetComponent<Text>().text = "O型";
        transform.FindChild("Panel/text/Employment/text").GetComponent<Text>().text = "設計事務所次期CEO";
    }
}
