/*
 * One selectable character slot. A click opens that slot's detail screen and marks it selected,
 * and other code can tween the slot's minimum layout width.
 */
using UnityEngine;
using UnityEngine.UI;
using Core.Base;

public class characterButton : MonoBehaviour
{

    public changeViev ChangeViev;
    public characterSelector characterSelector;
    public int index;
    private LayoutElement elementData;
    /// <summary>
    /// The minWidth the LayoutElement had at Start, which Open returns to.
    /// </summary>
    private float minWidth;

    // Use this for initialization
    void Start()
    {
        elementData = GetComponent<LayoutElement>();
        Button button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            OnMouseDown();
        });
        minWidth = elementData.minWidth;
    }

    void OnMouseDown()
    {
        // Ignores a click on the slot that is already selected or while the selector is busy.
        if (this.characterSelector.NowSelect == index || this.characterSelector.Wait)
        {
            return;
        }
        // Builds the detail screen before the selector is told which slot is chosen.
        ChangeViev.ChangeScreen(index);
        this.characterSelector.selectCharacter(index);
    }

    public void Close()
    {
        // Each tween starts from the current minWidth, so it can take over from a tween already in
        // progress. x_open applies each step over 0.1 seconds.
        iTween.ValueTo(gameObject, iTween.Hash("from", elementData.minWidth, "to", 0, "time", 0.1f, "onupdate", "x_open", "onupdateterget", gameObject));
    }

    public void Open()
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", elementData.minWidth, "to", minWidth, "time", 0.1f, "onupdate", "x_open", "onupdateterget", gameObject));
    }

    public void Full()
    {
        // Grows the slot to the width of the current scene's UI canvas.
        iTween.ValueTo(gameObject, iTween.Hash("from", elementData.minWidth, "to", CachedMonoSingleton<SceneManager>.instance.getNowScene().UICanvas.sizeDelta.x, "time", 0.1f, "onupdate", "x_open", "onupdateterget", gameObject));
    }

    void x_open(float value)
    {
        elementData.minWidth = value;
    }
}
