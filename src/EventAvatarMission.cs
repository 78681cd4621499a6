/*
 * Offers one character through two buy buttons, found under fixed child paths in Awake, so Awake
 * must run before any setter. Both buttons share one guard: the first tap on either sets ActFlg,
 * turns off the header's global menu, then runs the caller's action. Later taps do nothing until
 * ResetActFlg clears the flag and turns the menu back on.
 */
using System;
using Core.Base;
using UnityEngine;
using UnityEngine.UI;

public class EventAvatarMission : MonoBehaviour
{
	public BuyAvatarUI BuyUIPrefab;
	private EventStoryBuyButton Spectial;

	private EventStoryBuyButton Normal;

	private Image Icon;

	private Text Name;

	/// <summary>
	/// Shared by both buttons, so one tap locks both.
	/// </summary>
	private bool ActFlg;

	private UIEventHeader m_UIHeader;

	private UIEventHeader mUIHeader
	{
		get
		{
			if (m_UIHeader == null)
			{
				// Loaded on first use and cached for later calls.
				m_UIHeader = (UIEventHeader)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIEventHeader, UIPartsManager.GrobalType.Normal, null);
			}
			return m_UIHeader;
		}
		set
		{
		}
	}

	private void Awake()
	{
		Spectial = base.transform.FindChild("Avatar/JewelAvatar").GetComponent<EventStoryBuyButton>();
		Normal = base.transform.FindChild("Avatar/StarAvatar").GetComponent<EventStoryBuyButton>();
		Icon = base.transform.FindChild("Avatar/icon").GetComponent<Image>();
		Name = base.transform.FindChild("Avatar/Name").GetComponent<Text>();
	}

	public void SetIcon(Sprite Icon)
	{
		this.Icon.sprite = Icon;
	}

	public void SetName(string Name)
	{
		this.Name.text = Name;
	}

	public void SetSpectial(string name, string title, string buttonText, CIMstShop Detail, Sprite icon, string text, Action selectEvent)
	{
		// text is a composite format string, so "{0} x" with money 50 shows "50 x".
		Spectial.Set(name, title, string.Format(text, Detail.money), (money_type)Detail.money_type, buttonText, icon, delegate
		{
			if (!ActFlg)
			{
				// Set before selectEvent runs so a second tap during the action is ignored.
				ActFlg = true;
				mUIHeader.GlobalMenuButtonState(false);
				selectEvent();
			}
		});
	}

	public void SetNormal(string name, string title, string buttonText, CIMstShop Detail, Sprite icon, string text, Action selectEvent)
	{
		Normal.Set(name, title, string.Format(text, Detail.money), (money_type)Detail.money_type, buttonText, icon, delegate
		{
			if (!ActFlg)
			{
				ActFlg = true;
				mUIHeader.GlobalMenuButtonState(false);
				selectEvent();
			}
		});
	}

	public void SetSpectialState(bool active)
	{
		Spectial.SetButtonState(active);
	}

	public void SetNormalState(bool active)
	{
		Normal.SetButtonState(active);
	}

	public void SetMensButton(Action selectEvent)
	{
	}

	public void ResetActFlg()
	{
		ActFlg = false;
		// Until this runs after a selection, both buttons and the global menu stay locked.
		mUIHeader.GlobalMenuButtonState(true);
	}
}
