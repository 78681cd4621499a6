/*
 * Runs a mission panel with a normal button that shows current and needed points, plus a special
 * item button. Awake caches the child widgets by path, and SetNormal and SetSpecial fill them. A
 * click on the normal button runs the stored action and then disables both buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class TalkMission : MonoBehaviour
{
    Button button;
    Text missionText;
    Text AllScoreValueText;
    Text AtScoreValueText;
    StoryBuyButton Spetical;
    /// <summary>
    /// SetNormal sets this. While it is null, a click only disables the buttons.
    /// </summary>
    UnityEngine.Events.UnityAction clickEvent = null;
    void Awake()
    {
        this.button = this.transform.FindChild("Normal/Button").GetComponent<Button>();
        this.missionText = this.transform.FindChild("Normal/Text").GetComponent<Text>();
        this.transform.FindChild("Normal/AllScoreText").GetComponent<Text>().text = "現在の親密度";
        this.transform.FindChild("Normal/AtScoreText").GetComponent<Text>().text = "Mission達成まで";
        this.AllScoreValueText = this.transform.FindChild("Normal/AllScoreValue").GetComponent<Text>();
        this.AtScoreValueText = this.transform.FindChild("Normal/AtScoreValue").GetComponent<Text>();
        this.Spetical = this.transform.FindChild("Special").GetComponent<StoryBuyButton>();
    }

    void Start()
    {
        // The listener is added in Start, after Awake has cached the button.
        this.button.onClick.AddListener(() =>
        {
            if (clickEvent != null)
                clickEvent();

            SetButtonState(false);
        });
    }

    /// <summary>
    /// Keeps the normal and special buttons in the same enabled state.
    /// </summary>
    public void SetButtonState(bool active)
    {
        this.button.interactable = active;
        this.Spetical.SetButtonState(active);
    }

    //ノーマルボタンの状態セット
    public void SetNormal(string normalText, int nowScore, int atScore, UnityEngine.Events.UnityAction NomarlAction)
    {
        this.missionText.text = normalText;
        this.AllScoreValueText.text = string.Format("{0}pt", nowScore);
        this.AtScoreValueText.text = string.Format("{0}pt", atScore);
        this.clickEvent = NomarlAction;
    }
    //スペシャルボタンの状態セット
    public void SetSpecial(string name, string title, string buttonText, CIUserItem RecoveryItem, Sprite icon, System.Action selectEvent)
    {
        string message = string.Empty;
        // Shows the owned count, and a null item shows 0.
        if (RecoveryItem != null)
            message = ("所持数:" + RecoveryItem.value);
        else
            message = "所持数:0";

        // The note uses the first master item with effect_type 4. For example, effect_value 10
        // shows 10Pt per item. If no such item exists, the note is cleared.
        var effect = DataControllerBase.GetMasterItem(this, null).Find(a => a.effect_type == 4);

        if (effect != null)
        {
            this.transform.FindChild("Special/ItemNote").GetComponent<Text>().text = string.Format("※1個につき{0}Pt\n上昇します", effect.effect_value);
        }
        else
        {
            this.transform.FindChild("Special/ItemNote").GetComponent<Text>().text = "";
        }

        // The special button shows no price type and passes its press to selectEvent.
        this.Spetical.Set(
            name,
            title,
            message,
            money_type.NONE,
            buttonText,
            icon,
            () =>
            {
                selectEvent();
            }
        );
    }
}
