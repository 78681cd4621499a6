/*
 * On start, shows for each master character whether its HE and NE clears in the current event are
 * done. CheckClearState loads the master character list and requests the user's event character
 * records. It matches the two by character id and passes each master index to SetObjectIcon with
 * that record's story status, or 0 when no record matches. SetObjectIcon turns the status into two
 * on/off flags and writes the face and clear sprites into the icon at the same index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Core.Base;

public class EventClearSheetPopup : EventPopupUI
{
    //--------------------------------------------------------------------------
    //小道具
    enum CLEAR
    {
        /// <summary>
        /// ON is 0 and OFF is 1, so each clear sprite array holds the cleared sprite at index 0 and
        /// the uncleared one at index 1.
        /// </summary>
        ON,
        OFF,
        NUM,
    };

    //--------------------------------------------------------------------------
    //各オブジェクトの中に入れてあるオブジェクト
    public EventClearPopupIcon[] _icon_obj;

    /// <summary>
    /// Indexed by master character position, like _icon_obj, so both arrays follow the order of the
    /// master character list.
    /// </summary>
    public Sprite[] _icon_face_spr;           //キャラ顔
    public Sprite[] _he_clear_spr;
    public Sprite[] _ne_clear_spr;
    //--------------------------------------------------------------------------
    void Start()
    {
        CheckClearState();
    }

    void CheckClearState() {
        CEvent cEvent = new CEvent ( );

        // キャラクター一覧取得
        List<CIMstCharacter> game_char = DataControllerBase.GetMasterCharacter ( this , null );

        if (game_char == null || game_char.Count <= 0)
        {
            Debug.LogError("キャラクター情報の取得失敗1");
            return;
        }

        cEvent.GetEventCharacters (
            this , 
            EventManager.instance.NowEntryEvent ,
            (List<CIUserCharacterEvent> result) => {
                if ( result == null ) {
                    Debug.LogError ( "キャラクター情報の取得失敗2" );
                    return;
                }
                bool check = false;

                for ( int i = 0 ; i < game_char.Count ; i++ ) {
                    check = false;
                    for ( int j = 0 ; j < result.Count ; j++ ) {
                        if ( game_char[i].id == result[j].character_id ) {
                            check = true;
                            SetObjectIcon ( i , result[j].story_status);
                            break;
                        }
                    }
                    // A character with no matching event record is shown with status 0, so both of
                    // its marks appear uncleared.
                    if ( !check ) {
                        SetObjectIcon ( i , 0 );
                    }
                }
            }
        );
    }

    void SetObjectIcon( int number , int state ) {
        if ( _icon_obj == null ) {
            return;
        }

        // The status reads as two flags: 1 sets NE, 2 sets HE and 3 sets both, while 0 or any
        // other value leaves both OFF; for example, status 3 takes index 0 from both clear arrays.
        CLEAR he = CLEAR.OFF;
        CLEAR ne = CLEAR.OFF;

        // 各位のチェック
        switch ( state ) {
            case 0:
                break;
            case 1:
                ne = CLEAR.ON;
                break;
            case 2:
                he = CLEAR.ON;
                break;
            case 3:
                he = CLEAR.ON;
                ne = CLEAR.ON;
                break;
        }

        // 表示更新
        _icon_obj[number].SetImage ( _icon_face_spr[number] , _he_clear_spr[(int) he] , _ne_clear_spr[(int) ne] );
    }
    //--------------------------------------------------------------------------
}
