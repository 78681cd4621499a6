/*
 * Downloads a queue of files one at a time and writes each to StartCore.main.dataPath plus its
 * file name. Callers chain Add calls, then Start with a completion action. StartDownload fetches
 * the entry at index through ObservableWWW and runs the file write as a task. When the write ends,
 * Next advances the index until the list is used up. Timeouts and HTTP errors open UINetworkPopup
 * dialogs whose retry restarts the same entry. Report turns per-file progress into overall
 * progress for OnProgressHandle, and Cancel stops the current download.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using Core.Utility;
using Core.Base;

using System;
using System.IO;
using UniRx;
using CielaSpike;


public class DownloadManager
{
    /// <summary>
    /// The position in dlList of the file being downloaded; it equals the list count once all files
    /// are done.
    /// </summary>
    public int index { get; private set; }

    public class DownloadData
    {
        public string fileName;
        public string Url;

        public DownloadData()
        {
        }

        public DownloadData(string name,string url)
        {
            fileName = name;
            Url = url;

        }
    }


    List<DownloadData> dlList = new List<DownloadData>();

    Action EndAction = () => { };
    /// <summary>
    /// In seconds: the first timeout, and the step added after a timeout that came with progress.
    /// TotalLimit is their sum, 185.
    /// </summary>
    const int StartTimer = 180;
    const int PlusTimer = 5;
    const int PlusCount = 1;

    public Action<float, float> OnProgressHandle = (a, b) => { };

    void Next()
    {
        // Ends the queue when the index has reached the end or the list is empty, reporting full
        // progress and calling the completion action.
        if (dlList.Count == index || (dlList.Count <= 0))
        {
            Report(1.0f);
            cancelHandle = null;
            EndAction();
            return;
        }

        // Advances, then starts; after the last file the index equals the count and StartDownload
        // finishes the queue.
        index++;
        StartDownload();
    }
    IDisposable cancelHandle;
    float omomi = 1.0f;

    void StartDownload()
    {
        if (dlList.Count == index || (dlList.Count <= 0))
        {
            Report(1.0f);
            cancelHandle = null;
            EndAction();
            return;
        }

        var data = dlList[index];
        Debug.Log("ResourceDownload:" + data.Url);
        // The last fraction reported for this file; zero at a timeout means no data arrived.
        float ScedulePer = 0.0f;
        int TimeLimit = StartTimer;
        int TotalLimit = StartTimer + PlusTimer;
        var scd = new ScheduledNotifier<float>();
        

        scd.Subscribe(x =>
        {
            ScedulePer = x;
            Report(x);
        });

        IObservable<byte[]> dl = null;
            
        dl = ObservableWWW.GetAndGetBytes(data.Url, null, scd).Timeout(TimeSpan.FromSeconds(TimeLimit)).Catch((TimeoutException error) =>
        {
            Debug.Log("TimeoutException : " + ScedulePer + " : " + TimeLimit);
            // With no data yet, offers a retry popup that restarts this same index; the empty
            // stream means the subscriber below never fires, so the queue waits on the popup.
            if (ScedulePer == 0.0f)
            {
                UINetworkPopup popup = new UINetworkPopup();
                popup.OnAPIRequestRetryError(() =>
                {
                    StartDownload();
                }
                );
                return Observable.Empty<byte[]>();
            }
            TimeLimit += PlusTimer;
            // Starting at 180 with a limit of 185, one step of 5 already reaches the limit, so a
            // timeout after some progress also ends in the retry popup.
            if (TimeLimit >= TotalLimit)
            {
                UINetworkPopup popup = new UINetworkPopup();
                popup.OnAPIRequestRetryError(() =>
                    {
                        StartDownload();
                    }
                );
            }
            else
            {
                return dl;
            }
            return Observable.Empty<byte[]>();
        })
        .Catch((WWWErrorException error) =>
        {
            UINetworkPopup popup = new UINetworkPopup();
            Debug.Log("WWWErrorException:" + error.StatusCode.ToString());
            // A 404 sends the user to the title screen and the queue stops; any other error offers
            // a retry of the same file.
            if ((int)error.StatusCode == 404)
            {
                popup.OnAPIRequestErrorGoTitle();
            }
            else
            {
                popup.OnAPIRequestRetryError(() =>
                    {
                        StartDownload();
                    }
                );
            }
            return Observable.Empty<byte[]>();
        });
        cancelHandle = dl.Subscribe(__ =>
        {
            // An empty result skips writing and moves on to the next file.
            if (__.Length <= 0) { Next(); return; }
            Debug.Log("ResourceDownload Complete!!!  "+ data.Url);
            Report(1.0f);
            SetNoBackUpFlag(StartCore.main.dataPath + data.fileName);
            Task cor = null;
            AppManager.instance.StartCoroutineAsync(WriteBytes(data, __), out cor);
            // Polls each frame until the write task ends as Done or Error; both outcomes advance
            // the queue.
            Observable.EveryUpdate().Where(_ => cor.State == TaskState.Done || cor.State == TaskState.Error).Take(1).Subscribe(x =>
                {
                    Next();
                }
            );
        });

        

    }

    

    void SetNoBackUpFlag(string path)
    {
        iPhoneNoBackup.add(path);
    }

    IEnumerator WriteBytes(DownloadManager.DownloadData data, byte[] bytes)
    {
        yield return 0;
        // FileMode.Create overwrites an existing file of the same name.
        using (FileStream fs = new FileStream(StartCore.main.dataPath + data.fileName, FileMode.Create, FileAccess.Write))
        {
            fs.Write(bytes, 0, bytes.Length);
        }

        yield return 0;
    }

    /// <summary>
    /// download queue要素追加
    /// </summary>
    public DownloadManager Add(DownloadData data)
    {
        dlList.Add(data);
        return this;
    }

    /// <summary>
    /// start download que
    /// </summary>
    public void Start(Action action)
    {
        // Each file's share of overall progress: 4 files give 0.25 each, and an empty list uses 1.
        omomi = dlList.Count > 0 ? 1.0f / dlList.Count : 1.0f;
        index = 0;
        EndAction = action ?? (() => { });
        StartDownload();
    }

    /// <summary>
    /// 進行中のダウンロードを処理を破棄
    /// </summary>
    public void Cancel()
    {
        // Replaces the completion action first, so a download that still finishes does not call
        // it.
        EndAction = () => { };
        dlList.Clear();
        if (cancelHandle != null)
        {
            cancelHandle.Dispose();
            cancelHandle = null;
        }
    }

    void Report(float value)
    {

        // Example: 4 files, index 1, value 0.5 gives 1*0.25 + 0.25*0.5 = 0.375; at the end index
        // equals the count, so the sum exceeds 1 and Clamp01 caps it.
        var d = index * omomi + ((float)omomi) * value;
        OnProgressHandle(Mathf.Clamp01(d), value);
    }

}
