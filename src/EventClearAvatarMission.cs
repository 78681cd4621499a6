/*
 * Relays a click on the next button to the stored normal callback; every setter overload just
 * replaces that one callback, so whichever was called last decides what the next button does.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventClearAvatarMission : MonoBehaviour
{
	public BuyAvatarUI BuyUIPrefab;
	System.Action NormalEvent = null;
	System.Action SpecialEvent = null;

	public Button NextButton;
	public Button SpesialButton;

	void Awake()
	{
		NextButton.onClick.AddListener(() => {
			NormalEvent();
		});
	}

	public void SetSpectial(string name,string title,string buttonText, CIMstShop Detail,Sprite icon, System.Action normalEvent,System.Action specialEvent)
	{
		NormalEvent = normalEvent;
	}

	public void SetNormal(string name, string title, string buttonText, CIMstShop Detail, Sprite icon, System.Action normalEvent)
	{
		NormalEvent = normalEvent;
	}

	public void SetNormal( System.Action normalEvent)
	{
		NormalEvent = normalEvent;
	}
}
