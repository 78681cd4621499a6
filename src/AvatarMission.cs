/*
 * Wraps two StoryBuyButton children, found by name in Awake, and forwards shop data, button state
 * and click handlers to them. Every other method relies on Awake having already resolved both
 * children. SetMensButton hooks an extra button nested under the Special child.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarMission : MonoBehaviour
{
    public BuyAvatarUI BuyUIPrefab;

    StoryBuyButton Spectial;
    StoryBuyButton Normal;

    void Awake()
    {

        Spectial = transform.FindChild("Special").GetComponent<StoryBuyButton>();
        Normal = transform.FindChild("Normal").GetComponent<StoryBuyButton>();

        Spectial.transform.FindChild("mensButton/GameObject").GetComponent<Text>().text = "Men’s Story詳細";




    }


    public void SetSpectial(string name, string title, string buttonText, CIMstShop Detail, Sprite icon, System.Action selectEvent)
    {
        // The price text is the shop row's money followed by a counter suffix, so money 300 gives
        // "300個". The int money_type is cast to the money_type enum.
        Spectial.Set(name, title, string.Format("{0}個", Detail.money), (money_type)Detail.money_type, buttonText, icon, () => { selectEvent(); });


    }

    public void SetNormal(string name, string title, string buttonText, CIMstShop Detail, Sprite icon, System.Action selectEvent)
    {
        Normal.Set(name, title, string.Format("{0}個", Detail.money), (money_type)Detail.money_type, buttonText, icon, () => { selectEvent(); });


    }

    public void SetSpectialState(bool active)
    {

        Spectial.SetButtonState(active);

    }

    public void SetNormalState(bool active)
    {

        Normal.SetButtonState(active);

    }

    public void SetMensButton(System.Action selectEvent)
    {
        // AddListener adds a handler on each call, so calling this twice leaves two handlers that
        // both run.
        Spectial.transform.FindChild("mensButton").GetComponent<Button>().onClick.AddListener(() => { selectEvent(); });

    }
}
