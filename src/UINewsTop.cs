/*
 * The news list part (UIPartsList.eUIParts.UINews). Start lists the current notices from
 * CInformation, newest priority first, one UINewsContent row each (banner-only rows for the
 * beginner pack), loading each row's banner when it has one and marking rows newer than the last
 * read notice as NEW. A row's tap opens the notice text in a popup. Close records the newest
 * notice as read, removes the part and tells the current scene through CloseNews.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core.Atlas;
using LitJson;

public class UINewsTop : UIPartsBase
{
	public UINewsContent _content_prefab;		// お知らせ1件
	public UINewsContent _banner_prefab;		// バナーだけのお知らせ
	public Transform _list;						// 一覧の親
	public BeginnerItemPopup _beginner_popup;	// ビギナー専用パック

	private int mLastId;

	void Start()
	{
		int readId = Utiles.getReadInfoId();
		foreach (CIMstInformation info in new CInformation().getUserInformations())
		{
			AddContent(info, info.id > readId);
			mLastId = Mathf.Max(mLastId, info.id);
		}
	}

	private void AddContent(CIMstInformation info, bool isNew)
	{
		bool bannerOnly = info.type == (int)information_type.BEGINNER_ITEM;
		UINewsContent content = Instantiate(bannerOnly ? _banner_prefab : _content_prefab) as UINewsContent;
		content.transform.SetParent(_list, false);

		Action<Sprite> setup = (Sprite banner) =>
		{
			if (bannerOnly)
			{
				content.SetupBanner(this, info, banner);
			}
			else
			{
				content.Setup(this, info, banner);
			}
			content.SetNewIcon(isNew);
		};
		if (string.IsNullOrEmpty(info.resource_name))
		{
			setup(null);
		}
		else
		{
			LoadAssetBundle.instance.LoadSprite(info.resource_name, setup);
		}
	}

	/// <summary>
	/// お知らせの本文をポップアップで開く.
	/// </summary>
	public void OpenNewsDetail(UINewsContent content, CIMstInformation info)
	{
		content.SetNewIcon(false);
		TextMessageData message = JsonMapper.ToObject<TextMessageData>(UINewsText.Base64Decode(info.contents));
		UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, info.title.Replace("<br>", "\n"), message);
	}

	public Sprite GetCommonSprite(AtlasTable._Common.ecommon id)
	{
		return AtlasTable.LoadAtlas(AtlasTable.eAtlasTable._Common_common)[(int)id];
	}

	public void OpenBeginnerItemPopup()
	{
		AppManager.instance.OpenTemplateWindow(_beginner_popup);
	}

	/// <summary>
	/// 閉じるボタン. 一番新しいお知らせまで既読にして閉じる.
	/// </summary>
	public void Close()
	{
		Utiles.setReadInfoId(mLastId);
		UIPartsManager.instance.DestroyUIParts(UIPartsList.eUIParts.UINews, true);
		SceneManager.instance.getNowScene().SendMessage("CloseNews", SendMessageOptions.DontRequireReceiver);
	}
}
