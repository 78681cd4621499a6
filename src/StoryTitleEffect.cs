/*
 * Set writes a chapter label and two title lines into the three serialized Text fields in one
 * call.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoryTitleEffect : MonoBehaviour {

    public Text TextChapter;
    public Text TextTitle1;
    public Text TextTitle2;

    public void Set(string chapter, string title1, string title2)
    {
        TextChapter.text = chapter;
        TextTitle1.text = title1;
        TextTitle2.text = title2;
    }
}
