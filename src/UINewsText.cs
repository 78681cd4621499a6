/*
 * Fills numbered news banners and messages from encoded content. The Create methods decode Base64
 * UTF-8 JSON into TextMessageData and locate the entry with the given number under
 * ScrollViev/List. They then apply its spacing, hand the data to SetupMessageContent, and write
 * the title and the shortened date. SetupMessageContent walks the data entries and adds one
 * instantiated prefab per handled type (text, image, box or button) to the scroll object. Buttons
 * get a click handler chosen by the entry's action type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Core.Extension;
using Core.Atlas;
using Core.Base;
using LitJson;
using Core.Scene;
using Core.Sound;
using System;
using System.Text;
using Gacha;

public class UINewsText : MonoBehaviour
{

    public void CreateBanner(string content, int number ,string date,string title)
    {
        // Keeps the date only up to its first space, so "A B" becomes "A". With no space the whole
        // string is kept, and an empty date stays empty.
        string newDate = string.Empty;
        char[] date_chars = date.ToCharArray();
        for (int i = 0; i < date_chars.Length; ++i)
        {
            if (date_chars[i].Equals(' '))
            {
                break;
            }
            newDate += date_chars[i];
        }
        //same code 0821
        TextMessageData jdata = JsonMapper.ToObject<TextMessageData>(Base64Decode(content));
        // The path is built from number, so number 3 targets
        // ScrollViev/List/Banner3/Item/Detail/Panel/ScrollObject.
        UINewsScrollObject scrollObject = this.gameObject.transform.FindChild("ScrollViev/List/Banner" + number.ToString() + "/Item/Detail/Panel/ScrollObject").GetComponent<UINewsScrollObject>();
        // The spacing from the JSON sets the gap of the vertical layout under Scroll/Content.
        scrollObject.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = jdata.spacing;
        SetupMessageContent(jdata, scrollObject);
        transform.FindChild("ScrollViev/List/Banner" + number.ToString() + "/Item/DateItem/DateElement/Message/Text").GetComponent<Text>().text = title;
        transform.FindChild("ScrollViev/List/Banner" + number.ToString() + "/Item/DateItem/DateElement/Text").GetComponent<Text>().text = newDate;
    }

    /// <summary>
    /// Same steps as CreateBanner, but against the MessageN entries instead of the BannerN entries.
    /// </summary>
    public void CreateMessage(string content, int number, string date, string title)
    {
        string newDate = string.Empty;
        char[] date_chars = date.ToCharArray();
        for (int i = 0; i < date_chars.Length; ++i)
        {
            if (date_chars[i].Equals(' '))
            {
                break;
            }
            newDate += date_chars[i];
        }
        //same code 0821
        TextMessageData jdata = JsonMapper.ToObject<TextMessageData>(Base64Decode(content));
        UINewsScrollObject scrollObject = this.gameObject.transform.FindChild("ScrollViev/List/Message" + number.ToString() + "/Item/Detail/Panel/ScrollObject").GetComponent<UINewsScrollObject>();
        scrollObject.transform.FindChild("Scroll/Content").GetComponent<VerticalLayoutGroup>().spacing = jdata.spacing;
        SetupMessageContent(jdata, scrollObject);
        transform.FindChild("ScrollViev/List/Message" + number.ToString() + "/Item/DateItem/DateElement/Message/Text").GetComponent<Text>().text = title;
        transform.FindChild("ScrollViev/List/Message" + number.ToString() + "/Item/DateItem/DateElement/Text").GetComponent<Text>().text = newDate;
        
    }

    
    /// <summary>
    /// This overload draws text in white, and its default textWidth of 0 leaves the text prefab's
    /// width unchanged.
    /// </summary>
    public static void SetupMessageContent(TextMessageData messageData, UINewsScrollObject scroolObject, int textWidth = 0)
    {
        SetupMessageContent(messageData, scroolObject, textWidth, Color.white);
    }
    public static void SetupMessageContent(TextMessageData messageData, UINewsScrollObject scroolObject, int textWidth, Color textColor)
    {
        // Entries are added in the order they appear in data. A type that matches none of the four
        // handled cases adds nothing.
        foreach (var data in messageData.data)
        {
            TextMessageData.eType type = EnumExtension.StringToEnum<TextMessageData.eType>(data.type);
            switch (type)
            {
                case TextMessageData.eType.text:
                    scroolObject.AddObject(TextMessageAddText(data,textWidth, textColor));
                    break;

                case TextMessageData.eType.img:
                    scroolObject.AddObject(TextMessageAddImg(data));
                    break;

                case TextMessageData.eType.box:
                    scroolObject.AddObject(TextMessageAddBox(data));
                    break;

                case TextMessageData.eType.button:
                    scroolObject.AddObject(TextMessageAddButton(data));
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one text item. A positive textWidth forces the minimum layout width. An empty
    /// alignment, or one that maps to none of center, left or right, keeps the prefab's alignment.
    /// </summary>
    private static GameObject TextMessageAddText(TextMessageData.Datum data, int textWidth, Color textColor)
    {
        // テキスト挿入
        GameObject textObject = GameObject.Instantiate(CachedMonoSingleton<UIManager>.instance.contentPrefab.UIText) as GameObject;

        //Widthの指定がある場合は代入
        if (textWidth > 0)
        {
            textObject.GetComponent<LayoutElement>().minWidth = textWidth;
        }

        Text text = textObject.GetComponent<Text>();
        // The value passes through CUser.TextReplace before display, as it also does in the box
        // and button builders.
        text.text = new CUser().TextReplace(data.value);
        text.fontSize = data.textsize;
        text.color = textColor;

       if (!string.IsNullOrEmpty(data.alignment))
        {
            TextMessageData.eAlignment align = EnumExtension.StringToEnum<TextMessageData.eAlignment>(data.alignment);
            switch(align)
            {
                case TextMessageData.eAlignment.center:
                    text.alignment = TextAnchor.UpperCenter;
                    break;
                case TextMessageData.eAlignment.left:
                    text.alignment = TextAnchor.UpperLeft;
                    break;
                case TextMessageData.eAlignment.right:
                    text.alignment = TextAnchor.UpperRight;
                    break;
            }
        }

        return textObject;
    }


    private static GameObject TextMessageAddImg(TextMessageData.Datum data)
    {
        // 画像挿入
        GameObject uiImage = GameObject.Instantiate(CachedMonoSingleton<UIManager>.instance.contentPrefab.UIImage) as GameObject;

        LayoutElement layout = uiImage.GetComponent<LayoutElement>();
        layout.minWidth = data.width;
        layout.minHeight = data.height;

        // The sprite is assigned inside the LoadSprite callback. The item is therefore returned
        // already sized from data.width and data.height, even if the sprite is set only later.
        LoadAssetBundle.instance.LoadSprite(data.value, (Sprite spr) =>
        {
            uiImage.GetComponent<Image>().sprite = spr;
        });
        return uiImage;
    }


    private static GameObject TextMessageAddBox(TextMessageData.Datum data)
    {
        // BOX挿入
        GameObject box = GameObject.Instantiate(CachedMonoSingleton<UIManager>.instance.contentPrefab.UIBoxText) as GameObject;
        Image image = box.GetComponent<Image>();
        Text text = box.GetComponentInChildren<Text>();
        // The box background is parsed from data.color as an HTML color string. The text goes to
        // the first Text found on the box or its children.
        image.color = ColorTranslator.FromHtml(data.color);
        text.text = new CUser().TextReplace(data.value);
        text.fontSize = data.textsize;


        if (!string.IsNullOrEmpty(data.alignment))
        {
            TextMessageData.eAlignment align = EnumExtension.StringToEnum<TextMessageData.eAlignment>(data.alignment);
            switch (align)
            {
                case TextMessageData.eAlignment.center:
                    text.alignment = TextAnchor.UpperCenter;
                    break;
                case TextMessageData.eAlignment.left:
                    text.alignment = TextAnchor.UpperLeft;
                    break;
                case TextMessageData.eAlignment.right:
                    text.alignment = TextAnchor.UpperRight;
                    break;
            }
        }
        return box;
    }


    /// <summary>
    /// Builds a button sized from data, labelled with the replaced text, given a sprite according
    /// to data.color, and wired according to action_type. An action type with no matching block
    /// below gets no listener from this method.
    /// </summary>
    private static GameObject TextMessageAddButton(TextMessageData.Datum data)
    {

        // The prefab is instantiated as UICommonButton, so the clone's component is used directly
        // and its gameObject is returned at the end.
        UICommonButton button = GameObject.Instantiate(CachedMonoSingleton<UIManager>.instance.contentPrefab.UIButton) as UICommonButton;
        button.SetWidth(data.width);
        button.SetHeight(data.height);


        button.SetButtonText(new CUser().TextReplace(data.value));
        OPEN_TYPE openType = EnumExtension.StringToEnum<OPEN_TYPE>(data.action.action_type);

        // Only red, blue (also matched by "bluse"), black and pink change the sprite. Any other
        // color string keeps the prefab's sprite.
        if (data.color.Equals("red"))
        {
            button.SetButtunSprite(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red);
        }

        if (data.color.Equals("blue") || data.color.Equals("bluse"))
        {
            button.SetButtunSprite(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_blue);
        }

        if (data.color.Equals("black"))
        {
            button.SetButtunSprite(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_black);
        }

        if (data.color.Equals("pink"))
        {
            button.SetButtunSprite(Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_pink);
        }

        if (openType == OPEN_TYPE.OPEN_SHOP_TOP)
        {
            // The handlers capture data, so fields such as gachaid and eventid are read when the
            // button is tapped, not when it is built.
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_STORY_TICKET)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop_story_ticket();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_JEVEL)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop_jevel();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_INTERIOR)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop_interior();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_AVATAR)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop_avatar();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_ITEM)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_shop_item();
            });
        }
        if (openType == OPEN_TYPE.OPEN_GACHA_TOP)
        {
            button.SetOnClickLisner(delegate()
            {
                AppManager.instance.menu_btn_gacha_top();
            });
        }
        if (openType == OPEN_TYPE.OPEN_GACHA)
        {
            button.SetOnClickLisner(delegate()
            {
                // The gacha id is stored in the global value at tap time, immediately before
                // menu_btn_gacha is called.
                GachaGlobalValue.GACHA_ID = data.gachaid;
                AppManager.instance.menu_btn_gacha();
            });

        }
        if (openType == OPEN_TYPE.OPEN_GAME_TOP)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {

                AppManager.instance.menu_btn_game();

            });
        }
        if (openType == OPEN_TYPE.OPEN_TALK_TOP)
        {
            button.SetOnClickLisner(delegate()
            {

                AppManager.instance.menu_btn_talk();

            });
        }
        if (openType == OPEN_TYPE.OPEN_ROOM_TOP)
        {
            button.SetOnClickLisner(delegate()
            {

                AppManager.instance.menu_btn_room();

            });
        }
        if (openType == OPEN_TYPE.OPEN_CLOSET_TOP)
        {//ここはシーンのみ
            button.SetOnClickLisner(delegate()
            {

                AppManager.instance.menu_btn_closet();

            });
        }
        if (openType == OPEN_TYPE.OPEN_EVENT)
        {

            button.SetOnClickLisner(delegate()
            {

                // The plain event button uses the single-argument overload. The shop, letter and
                // episode buttons below pass fixed numbers to the event managers.
                EventManager.instance.AcessToEvent(data.eventid);
            });
        }
        if (openType == OPEN_TYPE.OPEN_EVENT_SHOP)
        {
            button.SetOnClickLisner(delegate()
            {

                EventManager.instance.AcessToEvent(data.eventid, 25);
            });
        }
        if (openType == OPEN_TYPE.OPEN_EVENT_LETTER)
        {
            button.SetOnClickLisner(delegate()
            {

                EventManagerTypeB.instance.AccessToEvent(data.eventid, 27);
            });
        }
        if (openType == OPEN_TYPE.OPEN_EVENT_BUY_EPISODE)
        {
            button.SetOnClickLisner(delegate()
            {

                EventManagerTypeB.instance.AccessToEvent(data.eventid, 28);
            });
        }
        //OPEN_EVENT_TITLE_MOVIE_EVENT
        if (openType == OPEN_TYPE.OPEN_EVENT_TITLE_MOVIE_EVENT)
        {
            button.SetOnClickLisner(delegate()
            {

                // When PlayMovie returns false, a close-type popup tells the user the event has
                // ended.
                if(MovieEvent.PlayMovie(data.eventid) == false)
                {
                    UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "お知らせ", "このイベントは終了しました。");
                }

            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_MONTHLY_FEE)
        {
            button.SetOnClickLisner(delegate()
            {
                // Monthly-fee buttons open the same shop top as OPEN_SHOP_TOP.
                AppManager.instance.menu_btn_shop();
            });
        }
        if (openType == OPEN_TYPE.OPEN_SHOP_FULL_VOICE_STORY)
        {
            button.SetOnClickLisner(delegate()
            {

                // Changes to the full-voice story shop scene with a fade, using the ALLDestory
                // change type.
                SceneManager.instance.ChangeScene(SceneList.eScene._ShopFullVoiceStory, ChangeSceneManager.eChangeType.Fade,SceneManager.ChangeType.ALLDestory, true);

            });
        }

        if (openType == OPEN_TYPE.OPEN_BUY_BEGINNER_ITEM)
        {
            button.SetOnClickLisner(delegate()
            {
                // The news UI part is looked up at tap time, and its UINewsTop component opens the
                // beginner item popup.
                GameObject uiParts = CachedMonoSingleton<UIPartsManager>.instance.GetUIParts(UIPartsList.eUIParts.UINews).gameObject;

                uiParts.GetComponent<UINewsTop>().OpenBeginnerItemPopup();
                
            });
        }

        return button.gameObject;
    }

    /// <summary>
    /// Decodes Base64 into UTF-8 text. Invalid Base64 throws a FormatException, and invalid UTF-8
    /// byte sequences become replacement characters.
    /// </summary>
    public static string Base64Decode(string base64EncodedData)
    {
        byte[] decodedBytes = Convert.FromBase64String(base64EncodedData);
        string returnValue = Encoding.UTF8.GetString(decodedBytes);
        return returnValue;
    }
}
