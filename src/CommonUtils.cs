/*
 * Static helpers for scene objects, text, colour and touch input, plus an item-change lookup. The
 * lookup finds an item's effect type in master data and then reads the current count from the user
 * profile, event user or item store through callbacks. GetItemNum reads each callback's captured
 * value right after making the request. Its results therefore carry the fetched value only when
 * the callback has run by then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core.Base;

public class CommonUtils 
{
    /// <summary>
    /// Only the y component varies. Entries are indexed by character id minus one.
    /// </summary>
    static readonly Vector3[] m_offset_pos = 
    {
        new Vector3(0.0f, -0.55f, 0.0f),
        new Vector3(0.0f, -0.89f, 0.0f),
        new Vector3(0.0f, -0.65f, 0.0f),
        new Vector3(0.0f, -0.89f, 0.0f),
        new Vector3(0.0f, -0.49f, 0.0f),
    };

    public static void SetLayerRecursively(GameObject self, int layer)
    {
        self.layer = layer;
        foreach (Transform child in self.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    public static Vector3 ChangeStillPosition(int character_id)
    {
        // Valid ids run from 1 to the character count. Anything outside that range logs and yields
        // Vector3.zero. Id 1 maps to element 0, with y -0.55.
        if (character_id <= 0 || character_id > AppManager.instance.GetCharacterNum())
        {
            Debug.LogError("異常なキャラクターIDになります : " + character_id);
            return Vector3.zero;
        }

        return m_offset_pos[ character_id - 1];
    }

    public static string ChangeLineCode(string content)
    {
        // Replaces every literal "<br>", with no handling of variants such as "<br/>".
        return content.Replace(@"<br>", "\n");
    }

    //アイテム増減した時の変更値の取得
    public static void GetItemNum(int id, int get_num, ref int prev, ref int after)
    {
        // The outputs are reset, so they stay 0 when the id is not in master data or its effect
        // type has no case.
        prev = 0;
        after = 0;
        int after_num = 0;
        CItem item = new CItem();

        List<CIMstItem> mst_item = DataControllerBase.GetMasterItem(null, "id = " + id.ToString());
        if(mst_item.Count > 0)
        {
            switch(mst_item[0].effect_type)
            {
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.CLOTHING:          
                    CUser user = new CUser();
                    user.getUserProfile(null, (CIUserProfile res) => 
                    {
                        after_num = res.clothing_box;
                    });

                    // The profile's box count is taken as the value after the change. A box of 12
                    // with get_num 2 gives prev 10.
                    after = after_num;
                    prev = after - get_num;
                break;
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.FURNITURE:
                    CUser user_furniture = new CUser();
                    user_furniture.getUserProfile(null, (CIUserProfile res) =>
                    {
                        after_num = res.furniture_box;
                    });

                    after = after_num;
                    prev = after - get_num;
                break;
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.GAME_SCORE_ADD:
                    CEvent eve = new CEvent();

                    eve.GetEventUser(null, EventManager.instance.NowEntryEvent, (CIUserEvent res) => 
                    {
                        after_num = res.game_total_point;
                    });

                    // Unlike the other cases, the stored point total is treated as the value
                    // before the change. A total of 100 with effect_value 5 and get_num 3 gives
                    // after 115.
                    prev = after_num;
                    after = prev + mst_item[0].effect_value * get_num;
                break;
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.NON_UNIQUE:    
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.UNIQUE:
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.AUTO_CIRCLE:   
                case (int)CimlGlobalParams.ITEM_EFFECT_TYPE.OFFSET_RANDOM: 
					// For these inventory-type effects, the held count from countItem is the value
					// after the change.
					item.countItem(null, mst_item[0].id, (int res_item) => 
					{
						after_num = res_item;
					});
					after = after_num;
					prev = after_num - get_num;
					break;
            }
        }
    }

    /// <summary>
    /// Reads 0xRRGGBB from the low 24 bits, ignores the top byte, scales each channel to 0..1 and
    /// forces alpha to 1. For example, 0xFF8000 gives r 1, g about 0.502 and b 0.
    /// </summary>
    public static Color ToRGB(int val)
    {
        const float div = 1.0f / 255.0f;
        Color col = Color.black;
        col.r = div * (val >> 16 & 0xFF);
        col.g = div * (val >> 8 & 0xFF);
        col.b = div * (val >> 0 & 0xFF);
        col.a = 1.0f;
        return col;
    }

    /// <summary>
    /// Acts as a one-shot gate. It fails during a scene change, while more than one finger is down,
    /// or once the caller's flag is set, and it succeeds only once until the caller clears the
    /// flag.
    /// </summary>
    public static bool CheckMultiTap(ref bool touch)
    {
        if(SceneManager.instance.IsChange)
        {
            return false;
        }

        if (Input.touchCount > 1)
        {
            return false;
        }

        if(touch)
        {
            return false;
        }

        touch = true;
        return true;
    }

    public static bool CheckGameFever(CIMstCampaign campaign, int event_id = 0)
    {
        bool res = true;

        campaign = null;

            return res;
    }
}
