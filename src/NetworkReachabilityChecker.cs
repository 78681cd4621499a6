/*
 * A singleton that reads Unity's Application.internetReachability, refreshing it when the app
 * resumes. It runs a callback once the device has any network, first showing a button-less waiting
 * popup when asked and offline.
 */
using UnityEngine;

using Core;
using Core.Base;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using System;

public class NetworkReachabilityChecker : MonoSingleton<NetworkReachabilityChecker>
{


    private NetworkReachability mNetReachability;

    public NetworkReachability Check()
    {
        mNetReachability = Application.internetReachability;
        return mNetReachability;
    }
    
    void OnApplicationPause(bool status)
    {
        // A false status means the app has resumed.
        if(!status)
        {
            Check();
        }
    }

    public void OnNetConnecting(bool OpenWindow, Action action)
    {
        bool net_fase = Check() != NetworkReachability.NotReachable && true;

        if (OpenWindow && !net_fase)
        {
            var win = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "接続中", "ネットワークに接続待機中。\n(圏外か機内モードとなっています\n接続状況を確認して下さい。\nネットワークに接続後自動再開します。)", null, null, null);
            // Take(1) closes the popup and runs the action once, on the first frame that has a
            // connection.
            Observable.EveryUpdate().Where(_ => Check() != NetworkReachability.NotReachable && true).Take(1).Subscribe(__ =>
            {
                win.Close();
                action();
            });
        }
        else {
            // Even when already online, the action runs on a later Update frame rather than during
            // this call.
            Observable.EveryUpdate().Where(_ => Check() != NetworkReachability.NotReachable && true).Take(1).Subscribe(__ =>
            {
                action();
            }); 
        }
    }
}
