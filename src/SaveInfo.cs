/*
 * Creates and loads the four stored controllers on the Unity thread, one per frame. Clear resets
 * only the character and profile controllers to null.
 */
using CielaSpike;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class SaveInfo
{
    public static UserCharcterCtrl CUserCharcterCtrl = null;
    public static ProfileCtrl CProfileCtrl = null;
    public static PresernBoxCtrl CPresenBoxCtrl = null;
    public static MyRoomCoordinate CMyRoomCoordinateCtrl = null;

    public static IEnumerator OnDataStorageInit()
    {
        // Controllers are loaded in this fixed order, each followed by a one-frame yield.
        yield return Ninja.JumpToUnity;

        //キャラデータ
        CUserCharcterCtrl = new UserCharcterCtrl();
        CUserCharcterCtrl.Load();
        yield return 0;

        //プロファイル
        CProfileCtrl = new ProfileCtrl();
        CProfileCtrl.Load();
        yield return 0;

        //プレゼントボックス
        CPresenBoxCtrl = new PresernBoxCtrl();
        CPresenBoxCtrl.Load();
        yield return 0;

		CMyRoomCoordinateCtrl = new MyRoomCoordinate();
		CMyRoomCoordinateCtrl.Load();
		yield return 0;

        yield return Ninja.JumpBack;
        yield return 0;
    }

    public static void Clear()
    {
        CUserCharcterCtrl = null;
        CProfileCtrl = null;
    }
}
