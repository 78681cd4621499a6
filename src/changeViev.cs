/*
 * Switches between a row of five characters and one character's detail screen, animating the
 * change with iTween. Start fills the name list and the main character id once the app's system
 * setup has finished. ChangeScreen and ReturnScreen do nothing while charaSelector.Wait is set.
 * ChangeScreen lays out and fills the detail screen and turns the graph on, and ReturnMainScreen
 * animates it away and hides it after 0.5 seconds. One index from 0 to 4 picks the entry in each
 * parallel list and array.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using Core.Base;

public class changeViev : MonoBehaviour
{

    /// <summary>
    /// Set to 0 once the detail screen is opened and to 1 once it starts closing.
    /// </summary>
    public int flag = 0;

    public CharaState charaState;
    public DetailScreen detailScreen;

    public characterSelector charaSelector;
    private characterButton charButton;

    /// <summary>
    /// The inspector lists below are read by chara_index, so each needs at least as many entries as
    /// CharaIds.
    /// </summary>
    public List<GameObject> screenList = new List<GameObject>();
    public List<Sprite> charaList = new List<Sprite>();
    public List<Sprite> textList = new List<Sprite>();
    public List<Sprite> charaNames = new List<Sprite>();
    public List<Sprite> panelImage = new List<Sprite>();

    public GameObject Panel;

    /// <summary>
    /// Stays 0 until the getMainCharacter callback in Start runs, so until then no character is
    /// marked as the main one.
    /// </summary>
    private int MainCharaId;

    // キャラ名検索用
    private List<string> charaNameList = new List<string>();

    // キャラ色指定
    private string[] ChartColor = {
        "#68e9af",
        "#fed379",
        "#a3c5fe",
        "#febeeb",
        "#fe9f9f"
    };

    /// <summary>
    /// Maps a slot index to a character id. For example, slot 0 is id 4 and slot 2 is id 1.
    /// ChartColor and the switch in ChangeScreen use the same order.
    /// </summary>
    private int[] CharaIds = { 4, 3, 1, 2, 5 };

    // Use this for initialization
    void Start()
    {
        CachedMonoSingleton<AppManager>.instance.SystemInitialize(() => {
            // Reads the master characters only inside the SystemInitialize callback, after the
            // data is ready.
            var clist = DataControllerBase.GetMasterCharacter(this, null);
            for (int i = 0; i < CharaIds.Length; i++)
            {
                var m = clist.Find(o => o.id == CharaIds[i]);
                if (m != null)
                {
                    charaNameList.Add(m.last_name + m.first_name);
                }
            }
            var user = new CUser();
            // The main character id arrives in a callback, so it can still be 0 when the first
            // ChangeScreen runs.
            user.getMainCharacter(this, (mainChara) => {
                MainCharaId = mainChara.id;
            });
        });
    }

    //キャラ詳細画面に変える
    public void ChangeScreen(int chara_index)
    {
        if (charaSelector.Wait)
        {
            return;
        }

        MovGraph();
        ActiveMainScreen(chara_index);
        // The last argument is true only for the main character's slot. Slot 3 passes the sprites
        // at index 3 and checks id 2 against MainCharaId.
        detailScreen.SetScreen(charaList[chara_index], textList[chara_index], charaNames[chara_index], charaNameList[chara_index], CharaIds[chara_index] == MainCharaId);
        // For slot 3 this passes id 2 and colour "#febeeb".
        charaState.SetGraphState(CharaIds[chara_index], ChartColor[chara_index]);

        // Each case calls the SetCharaData method named after that slot's id in CharaIds. An index
        // outside 0 to 4 matches no case, but the list lookups above would already have failed for
        // it.
        switch (chara_index)
        {
            case 0:
                detailScreen.SetCharaData_4();
                break;
            case 1:
                detailScreen.SetCharaData_3();
                break;
            case 2:
                detailScreen.SetCharaData_1();
                break;
            case 3:
                detailScreen.SetCharaData_2();
                break;
            case 4:
                detailScreen.SetCharaData_5();
                break;
        }
    }

    //元に戻る
    public void ReturnScreen(int chara_index)
    {
        if (charaSelector.Wait)
        {
            return;
        }

        // Every index from 0 to 4 closes the same screen. Any other index does nothing.
        switch (chara_index)
        {
            case 0:
                ReturnMainScreen();
                break;
            case 1:
                ReturnMainScreen();
                break;
            case 2:
                ReturnMainScreen();
                break;
            case 3:
                ReturnMainScreen();
                break;
            case 4:
                ReturnMainScreen();
                break;
        }
    }

    //キャラ詳細画面を変える
    public void ActiveMainScreen(int index)
    {
        GameObject screen = detailScreen.gameObject;
        // These are children of the detail screen found by name, so renaming them in the scene
        // breaks this lookup.
        GameObject chara = screen.transform.Find("CharaButton").gameObject;
        GameObject charaChenge = screen.transform.Find("CharaChengeButton").gameObject;
        GameObject service = screen.transform.Find("Service").gameObject;
        GameObject panel = screen.transform.Find("Panel").gameObject;
        GameObject charaText = screen.transform.Find("CharaText").gameObject;
        GameObject name = screen.transform.Find("name").gameObject;
        GameObject charaInfo = panel.transform.FindChild("CharaInfo").gameObject;

        // Stops any open or close tween still running so it cannot fight the new one when the user
        // switches quickly.
        iTween.Stop(chara);
        iTween.Stop(charaChenge);
        iTween.Stop(service);
        iTween.Stop(panel);
        iTween.Stop(charaText);
        iTween.Stop(name);
        iTween.Stop(Panel);

        screen.SetActive(true);

        // Slots 0 to 2 put the name at x 123 and the info box on the left at -320. Slots 3 and 4
        // put the name at -74 and the info box on the right at 320. The text position is set per
        // slot.
        switch (index)
        {
            case 0:
                charaText.transform.localPosition = new Vector3(-140, 232, 0);
                name.GetComponent<RectTransform>().anchoredPosition = new Vector2(123, 464);
                charaInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-320, -85);
                break;
            case 1:
                charaText.transform.localPosition = new Vector3(-130, 132, 0);
                name.GetComponent<RectTransform>().anchoredPosition = new Vector2(123, 464);
                charaInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-320, -85);
                break;
            case 2:
                charaText.transform.localPosition = new Vector3(-129, 170, 0);
                name.GetComponent<RectTransform>().anchoredPosition = new Vector2(123, 464);
                charaInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(-320, -85);
                break;
            case 3:
                charaText.transform.localPosition = new Vector3(104, 253, 0);
                name.GetComponent<RectTransform>().anchoredPosition = new Vector2(-74, 464);
                charaInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(320, -85);
                break;
            case 4:
                charaText.transform.localPosition = new Vector3(73, 245, 0);
                name.GetComponent<RectTransform>().anchoredPosition = new Vector2(-74, 464);
                charaInfo.GetComponent<RectTransform>().anchoredPosition = new Vector2(320, -85);
                break;
        }

        Panel.GetComponent<Image>().sprite = panelImage[index];
        Panel.SetActive(true);
        // Both panels start at zero height and grow to full height in the ScaleTo calls below.
        // This also sets the x scale back to 1 after ReturnMainScreen shrank it to 0.
        Panel.transform.localScale = new Vector3(1, 0, 1);
        panel.transform.localScale = new Vector3(1, 0, 1);

        iTween.MoveTo(chara, iTween.Hash("x", 1.3f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(charaChenge, iTween.Hash("x", -1.5f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(service, iTween.Hash("x", 1.3f, "delay", 0.2f, "easetype", iTween.EaseType.easeOutElastic));

        iTween.ScaleTo(panel, iTween.Hash("y", 1f, "delay", 0.3f, "time", 0.3f));
        // The character text appears last, 1.2 seconds after the others start.
        iTween.ScaleTo(charaText, iTween.Hash("y", 1f, "delay", 1.2f, "time", 0.3f));
        iTween.ScaleTo(name, iTween.Hash("y", 1f, "delay", 0.2f, "time", 0.3f));
        iTween.ScaleTo(Panel, iTween.Hash("x", 1f, "y", 1f, "delay", 0.2f, "time", 0.3f));
        flag = 0;
    }

    //キャラ詳細画面を元に戻す
    public void ReturnMainScreen()
    {
        // Clears the flag that MovGraph set, through the CharaState component on charaState's
        // object.
        charaState.transform.GetComponent<CharaState>().graphFlag = 0;
        GameObject screen = detailScreen.gameObject;
        GameObject chara = screen.transform.Find("CharaButton").gameObject;
        GameObject charaChenge = screen.transform.Find("CharaChengeButton").gameObject;
        GameObject service = screen.transform.Find("Service").gameObject;
        GameObject panel = screen.transform.Find("Panel").gameObject;
        GameObject charaText = screen.transform.Find("CharaText").gameObject;
        GameObject name = screen.transform.Find("name").gameObject;

        iTween.Stop(chara);
        iTween.Stop(charaChenge);
        iTween.Stop(service);
        iTween.Stop(panel);
        iTween.Stop(charaText);
        iTween.Stop(name);
        iTween.Stop(Panel);

        iTween.MoveTo(chara, iTween.Hash("x", -5f, "delay", 0f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(charaChenge, iTween.Hash("x", 5f, "delay", 0f, "easetype", iTween.EaseType.easeOutElastic));
        iTween.MoveTo(service, iTween.Hash("x", -5f, "delay", 0f, "easetype", iTween.EaseType.easeOutElastic));

        // The inner panel shrinks along x here, while opening grows it along y.
        iTween.ScaleTo(panel, iTween.Hash("x", 0f, "delay", 0.1f, "time", 0.2f));
        iTween.ScaleTo(charaText, iTween.Hash("y", 0f, "delay", 0.2f, "time", 0.2f));
        iTween.ScaleTo(name, iTween.Hash("y", 0f, "delay", 0.2f, "time", 0.2f));
        iTween.ScaleTo(Panel, iTween.Hash("x", 0f, "delay", 0.2f, "time", 0.3f));
        flag = 1;
        // Waits 0.5 seconds, which is the longest scale delay plus time (0.2 + 0.3), then hides
        // both objects so the shrink is seen before they go.
        StartCoroutine(YieldFunction.WaitYieldFunction(0.5f, () => {
            Panel.SetActive(false);
            screen.SetActive(false);
        }));
    }

    //キャラグラフを画面内に持ってくる
    void MovGraph()
    {
        // Raises the flag that ReturnMainScreen lowers again.
        charaState.transform.GetComponent<CharaState>().graphFlag = 1;
    }
}
