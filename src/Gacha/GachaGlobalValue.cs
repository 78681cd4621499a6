/*
 * Holds static state shared by the gacha screens: the drawn result items, the sprite choice for
 * each prize effect, reward lists, per-set ownership flags, and plain counters and flags.
 * NewGlovalList prepares the collections before use. CheckUserItemList fills the ownership flags
 * that GetGachaInfo counts and ReleaseCheckList empties. gScene reads GACHA_RESULT_ITEM and
 * GACHA_ITEM to build the prize display, and PriseEffect picks its sprite through
 * GACHA_EFFECT_SPRITE_NUMBER into GACHA_REWARD_SPRIT.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    public class GachaGlobalValue : MonoBehaviour
    {
        /// <summary>
        /// One drawn item as the prize display needs it. Prise shows the NEW label when get is
        /// false, and rarity is the number of filled stars.
        /// </summary>
        public class GachaResultItem
        {
            public Sprite sprite;
            public bool get;
            public int rarity;

            public GachaResultItem(Sprite _sprite, bool _get, int _rarity)
            {
                sprite = _sprite;
                get    = _get;
                rarity = _rarity;
            }
        }

        public const int GACHA_PRISE_EFFECT_NUM = 5;

        //人数分入っている配列
        public static int[] GACHA_EFFECT_SPRITE_NUMBER;

        public static int closet_num;
        public static int avater_num;
        public static bool SCENE_CHANGE = false;
        public static bool OPEN_COLLECTION_SHEET = false;

        public static List<CIUserGacha> GACHA_ITEMS;
        public static List<CIMstGachaReward> GACHA_REWARD;

        public static List<Sprite> GACHA_REWARD_SPRIT;
        public static List<GachaResultItem> GACHA_RESULT_ITEM;

        public static CIMstGacha GACHA_INFO;

        /// <summary>
        /// Holds one bool array per reward set, indexed by the number argument below; element j is
        /// true when reward j of that set is owned.
        /// </summary>
        public static List<bool[]> GET_GACHA_REWARD;
        

        //ガチャ結果
        public static bool GACHA_RESULT = false;
        //ガチャのID
        public static int GACHA_ID = 0;
        //ダイアの色
        public static Color gacha_daia_color = Color.clear;
        //ガチャのレアリティ
        public static int GAHCA_RARITY = 0;
        //ガチャを引いて取れたアイテム
        public static int GACHA_GET_ITEM = 0;
        //ガチャで引かれた行った時のコレクション数
        public static int COLLECTION_COUNT = 0;
        //ガチャで引かれた行った時に取れたコレクション数
        public static int GET_COLLECTION_COUNT = 0;
        //ガチャから取れたアイテムの総数
        public static int GACHA_ITEM = 0;

        /// <summary>
        /// Always replaces GACHA_EFFECT_SPRITE_NUMBER with five zeros, so every effect points at
        /// sprite 0 until entries are assigned. With reset the four lists are replaced by empty
        /// ones; without it only null lists are created and existing contents are kept.
        /// </summary>
        public static void NewGlovalList( bool reset = false )
        {
            GACHA_EFFECT_SPRITE_NUMBER = new int[GACHA_PRISE_EFFECT_NUM];

            if (reset)
            {
                GACHA_REWARD_SPRIT = new List<Sprite>();
                GACHA_RESULT_ITEM = new List<GachaResultItem>();
                GACHA_ITEMS = new List<CIUserGacha>();
                GET_GACHA_REWARD = new List<bool[]>();
            }
            else
            {
                if (GACHA_REWARD_SPRIT == null)
                {
                    GACHA_REWARD_SPRIT = new List<Sprite>();
                }
                if (GACHA_RESULT_ITEM == null)
                {
                    GACHA_RESULT_ITEM = new List<GachaResultItem>();
                }
                if (GACHA_ITEMS == null)
                {
                    GACHA_ITEMS = new List<CIUserGacha>();
                }
                if (GET_GACHA_REWARD == null)
                {
                    GET_GACHA_REWARD = new List<bool[]>();
                }
            }
        }

        public static bool SetGachaInfo(int gacha_id)
        {
            return true;
        }

        /// <summary>
        /// Counts the true entries of set number; for example {true, false, true} gives 2.
        /// </summary>
        public static int GetGachaInfo(int number)
        {
            int c = 0;
            for( int i = 0; i < GET_GACHA_REWARD[number].Length;++i )
            {
                if( GET_GACHA_REWARD[number][i] )
                {
                    c++;
                }
            }
            return c;
        }

        /// <summary>
        /// Marks reward j owned when any user entry has the same id, and break stops at the first
        /// match. GET_GACHA_REWARD[number] must already be at least reward_list.Count long, and
        /// flags that are already true stay true.
        /// </summary>
        public static void CheckUserItemList(int number, List<TblUserGacha> user, List<CIMstGachaReward> reward_list)
        {
            for( int j = 0; j < reward_list.Count; j++ )
            {
                for(int i = 0; i < user.Count; i++)
                {
                    if( user[i].id == reward_list[j].id )
                    {
                        GET_GACHA_REWARD[number][j] = true;
                        break;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Needs GET_GACHA_REWARD to be non-null, so NewGlovalList must have run; the list is empty
        /// afterwards.
        /// </summary>
        public static void ReleaseCheckList()
        {
            if (GET_GACHA_REWARD.Count <= 0)
            {
                return;
            }

            while ( GET_GACHA_REWARD.Count > 0 )
            {
                GET_GACHA_REWARD.Remove( GET_GACHA_REWARD[ 0 ] );
            }
            GET_GACHA_REWARD.Clear();
        }
    }
}
