/*
 * Drives a drop-down selector. SetContent stores text/value choices, and Refresh rebuilds one
 * button per choice by cloning a hidden template under PanelContent. SetButton records the chosen
 * index, shows its text on SelectButton, highlights its button and hides the list. SelectButton
 * toggles the list panel, which is PanelContent's parent, and keeps it hidden when there are no
 * choices.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;

public class PullDown: MonoBehaviour
{
	/// <summary>
	/// 基準部分の移動用オブジェクト
	/// </summary>
	public RectTransform PanelContent;

	/// <summary>
	/// オブジェクト複製用オブジェクト
	/// </summary>
	public GameObject BaseButtton;
	/// <summary>
	/// 選択するボタン（選択肢の表示用）
	/// </summary>
	public Button SelectButton;

	/// <summary>
	/// 文字の色に使用する色
	/// ボタンタップに使用
	/// </summary>
	public Color SelectColor = new Color( 1, 1 ,1 ,1);
	public Color NoSelectColor = new Color( 1, 0 ,0 ,1);

	/// <summary>
	/// ボタンの登録
	/// </summary>
	[HideInInspector]
	List<PullDownContent> Contents = new List<PullDownContent>();
	/// <summary>
	/// 色を変えるために
	/// </summary>
	List<Image> ContentButton = new List<Image>();

	/// <summary>
	/// 中に含まれるテキスト
	/// </summary>
	Text _SelectText;
	Text SelectText
	{
		get
		{
			if (_SelectText == null)
			{
				_SelectText = SelectButton.transform.FindChild ("Text").GetComponent<Text>();
			}

			return _SelectText;
		}
	}
	
	/// <summary>
	/// 選択されているボタンinst
	/// </summary>
	public int selectIndex { get; private set; }

	/// <summary>
	/// 現在選択中のコンテンツ
	/// </summary>
	public PullDownContent SelectContent
	{
		get
		{
			if(selectIndex != -1 && Contents.Count > 0)
				return Contents[selectIndex];

			return null;
		}
	}


	void Start ()
	{
		// Start resets the index and rebuilds, so a selection made through SetButton before Start
		// is lost, while choices given through SetContent are kept.
		selectIndex = 0;
		
		BaseButtton.SetActive(false);
		
		SelectButton.onClick.AddListener(() =>
		                                 {		
			if(Contents.Count <= 0)
			{
				PanelContent.parent.gameObject.SetActive(false);
			}
			else
			{
				PanelContent.parent.gameObject.SetActive(!PanelContent.parent.gameObject.activeInHierarchy);
			}
			
		});
		
		Refresh();
	}

	public void SetContent(params PullDownContent[] param)
	{
		// The array is copied into a new list, and the selection returns to the first choice.
		Contents = new List<PullDownContent>(param);

		selectIndex = 0;

		Refresh();
	}

	public void Refresh()
	{
		int childCount = PanelContent.childCount;
		
		// Children are removed back to front so indices stay valid. The template is skipped
		// because every new button is cloned from it.
		for(int i = childCount - 1; i >= 0;i--)
		{
			var child = PanelContent.GetChild(i);
			
			if(child.gameObject == BaseButtton)
				continue;
			
			DestroyImmediate(child.gameObject);
		}

		ContentButton.Clear();
		for(int i = 0; i < Contents.Count; i++)
		{
			GameObject buttonContent = Instantiate (BaseButtton) as GameObject;
			// The clone's name holds its index, which the click handler parses back to pick the
			// choice, so renaming the object would change what gets selected.
			buttonContent.name = i.ToString();
			buttonContent.SetActive(true);
			buttonContent.transform.SetParent (PanelContent.transform, false);
			
			buttonContent.transform.FindChild ("Text").GetComponent<Text>().text = Contents[i].Text;

			buttonContent.GetComponent<Button>().onClick.AddListener(()	=>
			                                                         {
				SetButton(System.Convert.ToInt32(buttonContent.name));
			});

			var img = buttonContent.GetComponent<Image>();
			img.color = NoSelectColor;

			ContentButton.Add(img);

		}

		SetButton(selectIndex);
	}

	public void SetButton(int index)
	{
		// An out-of-range index falls back to 0; for example, SetButton(5) with three choices
		// selects the first.
		if(index < 0 ||Contents.Count <= index)
			index = 0;

		if(Contents.Count <= 0)
			SelectText.text = "No Content";
		else
		{
			selectIndex = index;
			SelectText.text = Contents[index].Text;

			ContentButton.ForEach(a=> {a.color = NoSelectColor;});
			ContentButton[index].color = SelectColor;
		}
		
		// The list is hidden after every call, including the one from Refresh, so rebuilding
		// always closes it.
		PanelContent.parent.gameObject.SetActive(false);
	}

	public class PullDownContent
	{
		public string Text;
		public string Value;

		public PullDownContent(string text, string value)
		{
			Text = text;
			Value = value;
		}
	}

}
