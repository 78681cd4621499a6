/*
 * Fills the popup shown when the talk-completion bonus cannot be bought: title, story sprite, a
 * character portrait and that character's balloon message.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Atlas;

public class ErrorStory : PopupContentBase
{
    /// <summary>
    /// Portrait sprites ordered by character id, where id 1 is element 0.
    /// </summary>
    public Sprite[] balloonChara;
    public override float ContentHeight
    {
        get
        {
            return 620.0f;
        }
    }
    public void Set(string title, Sprite abName, int charaId, string note)
    {
        transform.FindChild("title").GetComponent<Text>().text = title;
        transform.FindChild("logo").GetComponent<Image>().sprite = abName;
        // charaId minus 1 indexes the array, so ids must run from 1 to its length.
        transform.FindChild("Chara").GetComponent<Image>().sprite = balloonChara[charaId - 1];
        transform.FindChild("balloon/text").GetComponent<Text>().text = note;
    }
}
