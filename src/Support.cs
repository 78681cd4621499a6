/*
 * Popup content listing support entries: contact, help, and legal and policy texts. Init starts
 * fetching the user profile and the help master data. It then clones a template button for each
 * entry of three parallel arrays, which match display label, popup title and text-resource path by
 * index, and destroys the template. Text entries open a JSON-backed OK popup, and the contact
 * entry closes the window and starts a mail. The help entry opens a hierarchy of popups built from
 * parent_id links, where each "戻る" button rebuilds the previous level. SetSupportButtonAction lets
 * another button open a text entry by its title.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

/// <summary>
/// サポート
/// </summary>
public class Support : PopupContentBase {
	/// <summary>
	/// Opening and closing markers that CheckButtonLink searches for.
	/// </summary>
	private const string LinkTab = "<a=";
	private const string LinkEndTab = "</a>";

	// サポートリスト
	string[] SupportList = { "お問い合わせ", "ヘルプ", "権利表記", "利用規約", "プライバシー\nポリシー", "資金決済法に\n基づく表示", "特定商取引法に\n基づく表示" };
	string[] SupportTitle = { "お問い合わせ", "ヘルプ", "権利表記", "利用規約", "プライバシーポリシー", "資金決済法に基づく表示", "特定商取引法に基づく表示"};
	/// <summary>
	/// Resource paths by index; the help entry has none because its content comes from the help
	/// master data.
	/// </summary>
	string[] TextName = { "text/inquiry", string.Empty, "text/license", "text/protocol", "text/privacy", "text/payment", "text/commercial"};

	public Help_PopupContent HelpPopupPrefab;
	private CUser cUser;
	private CIUserProfile UserProfile;
	TextAsset[] SupportDescriptionList;

	public override float ContentHeight
	{
		get { return 400f; }
	}
	// Use this for initialization
	public void Init()
	{
		cUser = new CUser();
		// The profile arrives through a callback and is stored; SetUserPayment reads it when the
		// payment text is opened.
		cUser.getUserProfile(this, (result) => 
		{
			UserProfile = result;
		});
		CHelp request = new CHelp();
		List<CIMstHelp> HelpList = new List<CIMstHelp>();
		// The lambda on the help button captures the HelpList variable itself, so a click sees
		// whatever list this callback has assigned by then.
		request.getHelp(this, 1, (result) =>
		{
			HelpList = result;
		});

		SupportDescriptionList = new TextAsset[SupportTitle.Length];
		UnityEngine.UI.Button BtnPrefab = transform.GetComponentInChildren<UnityEngine.UI.Button>();
		// The window is found by its instance name and is closed before the contact mail or the
		// help view opens.
		var window = GameObject.Find("CommonWindow(Clone)").GetComponent<UIPopupWindow>();
		//サポートリストの長さ分サポートボタンを作成
		for (var i = 0; i < SupportList.Length; ++i)
		{
			GameObject BtnObj = Instantiate(BtnPrefab.gameObject) as GameObject;
			BtnObj.transform.SetParent(transform);
			BtnObj.GetComponentInChildren<Text>().text = SupportList[i];

			// texa and Title are declared inside the loop body, so each button's lambda keeps its
			// own entry rather than the last one.
			TextAsset texa = Resources.Load<TextAsset>(TextName[i]);
			SupportDescriptionList[i] = texa;
			string Title = SupportTitle[i];
			// ボタンに処理付与
			if (i == 1)
			{
				BtnObj.transform.GetComponent<Button>().onClick.AddListener(()=> {
					window.Close();
					MakePopup(HelpList);
				});
			}
			else
			{
				BtnObj.transform.GetComponent<Button>().onClick.AddListener(() =>
				{
					if (Title == "お問い合わせ")
					{
						window.Close(); 
						Core.Base.CachedMonoSingleton<AppManager>.instance.MakeMail();
					}
					else
					{
						MakeSupportPopup(texa, Title);
					}
				});
			}
		}
		// Removed only after all clones are made, since each clone is instantiated from it.
		DestroyImmediate(BtnPrefab.gameObject);
	}

	// サポートポップアップ生成
	private void MakeSupportPopup(TextAsset texa, string Title)
	{
		var text = texa.text;
		// Only the payment notice has placeholders, which are filled from the user's stone and
		// ticket counts.
		if (Title == "資金決済法に基づく表示")
		{
			text = SetUserPayment(text);
		}

		TextMessageData data;
		// The text asset is JSON that maps onto TextMessageData.
		data = JsonMapper.ToObject<TextMessageData>(text);
		var Popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, Title, data);
	}

	public void MakePopup(List<CIMstHelp> HelpList)
	{
		// Top-level entries are those with parent_id 0; the others hang under them by parent id.
		int ParentTitleCnt = 0;
		List<CIMstHelp> TitleList = new List<CIMstHelp>();
		for (var j = 0; j < HelpList.Count; j++)
		{
			if (HelpList[j].parent_id == 0)
			{
				ParentTitleCnt++;
				TitleList.Add(HelpList[j]);
			}
		}
		// Height grows with each row, e.g. 5 titles with ButtonSize 100 and Space 20 give 600,
		// which is below 700, so the scrollbar is hidden.
		HelpPopupPrefab.Height = ((ParentTitleCnt) * HelpPopupPrefab.ButtonSize) + ((ParentTitleCnt) * HelpPopupPrefab.Space);
		UIPopupWindow Popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "ヘルプ", string.Empty, HelpPopupPrefab);
		//ボタンの下
		GameObject Content = Popup.transform.FindChild("ContentRoot/PopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
		GameObject Scroll = Popup.transform.FindChild("ContentRoot/PopupHelp(Clone)/Scrollbar").gameObject;
		if (HelpPopupPrefab.Height < 700)
		{
			Scroll.SetActive(false);
		}
		GameObject Parent = Content.transform.parent.gameObject;
		for (var i = 0; i < ParentTitleCnt; i++)
		{
			// The hidden BtnHelp row is cloned once per title and then destroyed, so only the
			// clones remain.
			GameObject Sample = Instantiate(Content) as GameObject;
			Sample.transform.SetParent(Parent.transform);
			Sample.SetActive(true);
			Sample.transform.FindChild("HelpMassage").GetComponent<Text>().text = TitleList[i].title;
			CIMstHelp HelpParent = TitleList[i];
			List<CIMstHelp> HelpList2 = HelpList.FindAll(Item => Item.parent_id == HelpParent.id);
			// A title with no children opens its detail directly; otherwise its children are
			// listed.
			if (HelpList2.Count == 0)
			{
				CIMstHelp Helptext = TitleList[i];
				Sample.GetComponent<Button>().onClick.AddListener(() =>
				{
					MakePopUpDetailOnly2(Popup, Helptext, HelpList);
				});
			}
			else
			{
				Sample.GetComponent<Button>().onClick.AddListener(() =>
				{
					MakePopDeatil2(Popup, HelpList2, HelpParent, HelpList);
				});
			}
		}
		DestroyImmediate(Content);
	}

	/// <summary>
	/// 詳細一覧ポップアップ
	/// </summary>
	/// <param name="Popup"></param>
	/// <param name="HelpList2"></param>
	/// <param name="HelpParent"></param>
	/// <param name="HelpList"></param>
	private void MakePopDeatil2(UIPopupWindow Popup, List<CIMstHelp> HelpList2, CIMstHelp HelpParent, List<CIMstHelp> HelpList)
	{
		// Closes the level above and builds this one the same way as MakePopup, sized by the
		// number of children.
		Popup.Close();

		HelpPopupPrefab.Height = (HelpList2.Count * HelpPopupPrefab.ButtonSize) + (HelpList2.Count * HelpPopupPrefab.Space);
		UIPopupWindow Popup2 = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, HelpParent.title, string.Empty, HelpPopupPrefab);
		GameObject Content = Popup2.transform.FindChild("ContentRoot/PopupHelp(Clone)/ScrollContent/BtnHelp").gameObject;
		GameObject Scroll = Popup2.transform.FindChild("ContentRoot/PopupHelp(Clone)/Scrollbar").gameObject;
		if (HelpPopupPrefab.Height < 700)
		{
			Scroll.SetActive(false);
		}
		GameObject Parent = Content.transform.parent.gameObject;
		for (var i = 0; i < HelpList2.Count; i++)
		{
			GameObject Sample = Instantiate(Content) as GameObject;
			Sample.transform.SetParent(Parent.transform);
			Sample.SetActive(true);
			Sample.transform.FindChild("HelpMassage").GetComponent<Text>().text = HelpList2[i].title;
			CIMstHelp Helptext = HelpList2[i];
			Sample.GetComponent<Button>().onClick.AddListener(() =>
			{
				MakePopUpDetail3(Popup2, Helptext, Popup, HelpList2, HelpParent, HelpList);
			});
		}
		DestroyImmediate(Content);
		// Back rebuilds the top-level list from the full HelpList rather than reopening the closed
		// window.
		Popup2.addCancelButton("戻る", 0, 0, () =>
		{
			MakePopup(HelpList);
			return true;
		});
	}

	/// <summary>
	/// ヘルプ詳細ポップアップ
	/// </summary>
	/// <param name="Popup2"></param>
	/// <param name="Helptext"></param>
	/// <param name="Popup"></param>
	/// <param name="HelpList2"></param>
	/// <param name="HelpParent"></param>
	/// <param name="HelpList"></param>
	private void MakePopUpDetail3(UIPopupWindow Popup2, CIMstHelp Helptext, UIPopupWindow Popup, List<CIMstHelp> HelpList2, CIMstHelp HelpParent, List<CIMstHelp> HelpList)
	{
		Popup2.Close();
		// Back here rebuilds the child list with the same arguments, so the view returns to the
		// list it came from.
		var DetailPopup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, Helptext.title, TextMake(Helptext.description));
		DetailPopup.addCancelButton("戻る", 0, 0, () =>
		{
			MakePopDeatil2(Popup, HelpList2, HelpParent, HelpList);
			return true;
		});

	}

	/// <summary>
	/// ヘルプ詳細ポップアップ
	/// </summary>
	/// <param name="Popup"></param>
	/// <param name="Helptext"></param>
	/// <param name="HelpList"></param>
	private void MakePopUpDetailOnly2(UIPopupWindow Popup, CIMstHelp Helptext, List<CIMstHelp> HelpList)
	{
		Popup.Close();
		var DetailPopup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, Helptext.title, TextMake(Helptext.description));
		DetailPopup.addCancelButton("戻る", 0, 0, () =>
		{
			MakePopup(HelpList);
			return true;
		});
	}

	/// <summary>
	/// Descriptionの整理
	/// 改行置き換えたり
	/// </summary>
	/// <param name="Description"></param>
	/// <returns></returns>
	string TextMake(string Description)
	{
		// Help descriptions mark line breaks as "<br>", and these are turned into newlines for the
		// popup text.
		Description = Description.Replace("<br>", "\n");
		return Description;
	}

	private string SetUserPayment(string Description)
	{
		// Placeholders {0} to {3} map to paid stones, free stones, paid tickets and free tickets,
		// in that order.
		Description = Description.Replace("{0}", UserProfile.paid_stone.ToString());
		Description = Description.Replace("{1}", UserProfile.free_stone.ToString());
		Description = Description.Replace("{2}", UserProfile.paid_ticket.ToString());
		Description = Description.Replace("{3}", UserProfile.free_ticket.ToString());
		return Description;
	}
	private string CheckButtonLink(string Description)
	{
		string ButtonName = null;
		// Takes the text from the opening marker up to, but not including, the closing one, e.g.
		// "x<a=利用規約</a>" gives "<a=利用規約"; the result is null when there is no opening marker.
		int LinkTabIndex = Description.IndexOf(LinkTab);
		if (LinkTabIndex != -1)
		{
			int LinkEndTabIndex = Description.IndexOf(LinkEndTab, LinkTabIndex);
			ButtonName = Description.Substring(LinkTabIndex, LinkEndTabIndex - LinkTabIndex);
		}
		return ButtonName;
	}

	/// <summary>
	/// 指定ボタンの押下アクションを設定
	/// </summary>
	/// <param name="ButtonObj"></param>
	/// <param name="ButtonName"></param>
	/// <param name="CloseAction"></param>
	public void SetSupportButtonAction(UICommonButton ButtonObj, string ButtonName, Action CloseAction)
	{
		ButtonObj.SetOnClickLisner(() =>
		{
			for (var i = 0; i < SupportList.Length; ++i)
			{
				// Matches against SupportTitle, the titles without line breaks; CloseAction runs
				// before the popup opens, and a name that matches no entry does nothing.
				if (SupportTitle[i] == ButtonName)
				{
					var texa = Resources.Load<TextAsset>(TextName[i]);
					CloseAction.Invoke();
					MakeSupportPopup(texa, ButtonName);
					break;
				}
			}
		});
	}
}
