/*
 * Runs the game's startup steps in order and exposes their combined progress. Init registers the
 * steps, then starts SystemInit as a Thread Ninja task. SystemInit switches to the Unity main
 * thread, runs the save-data setup first, then each registered step one at a time. An EveryUpdate
 * watcher waits for that task to finish, then pins progress at 1 and sets IsInit. While a step
 * runs, it can report its own progress through SetInitParcent, which InitPar folds into the total.
 */
using UnityEngine;
using System;
using System.Collections;
using Core.Base;
using CielaSpike;
using UniRx;

/// <summary>
/// ゲームデータ管理
/// </summary>
public class DataStorage : CachedMonoSingleton<DataStorage>
{
    private bool isInit;

    public delegate IEnumerator SystemInitAction();
    public event SystemInitAction OnSystemInitAction;

    readonly System.Action SystemInitializeEndAction = delegate { };
    float mOnepar;
    float mMiriPar;
    float mInitPar;
    bool IsSystemInit;

    public bool IsInit
    {
        get { return this.isInit; }
        private set { this.isInit = value; }
    }

    public float InitPar
    {
        // Finished steps plus the current step's share: with two steps mOnepar is 0.5, so after
        // the first step SetInitParcent(0.4) gives 0.5 + 0.4 × 0.5 = 0.7.
        get { return mInitPar + (mMiriPar * mOnepar); }
    }

    public void AwakeInit(System.Action EndEvent = null)
    {
        if (EndEvent != null)
            EndEvent.Invoke();
    }

    /// <summary>
    /// 初期化処理を登録
    /// </summary>
    private void SetInitTask()
    {
        InitDataStrage _task = new InitDataStrage();
        /* 初期化処理を追加していく */
        OnSystemInitAction += _task.InitDatabaseData;
    }

    /// <summary>
    /// ゲーム開始に必要なシステム等の初期化
    /// </summary>
    public void Init()
    {
        if (IsSystemInit)
        {
            return;
        }
        // 先にフラグを立てておく。
        // 起動処理には遅延がある為、直に連打されたらダメだから。
        IsSystemInit = true;
        SetInitTask();

        Task task;
        this.StartCoroutineAsync(this.SystemInit(), out task);
        // Polls every frame until the background task reports Done, then runs once, so the final
        // values are written on the main thread after every step has ended.
        Observable.EveryUpdate().Where(_ => task.State == TaskState.Done).Take(1).Subscribe(__ =>
        {
            mInitPar = 1;
            mMiriPar = 0f;
            mOnepar = 0f;
            IsSystemInit = true;
            this.isInit = true;
        });
    }

    /// <summary>
    /// ゲーム開始に必要なシステム等の初期化
    /// </summary>
    private IEnumerator SystemInit()
    {
        yield return Ninja.JumpToUnity;
        Delegate[] SystemList = OnSystemInitAction.GetInvocationList();
        int ListMax = SystemList.Length;

        Debug.Log("[DataStorageInit] Start");
        Debug.Log("[DataStorageInit] SaveData Init Start");
        yield return StartCoroutine(SaveInfo.OnDataStorageInit());
        Debug.Log("[DataStorageInit] SaveData Init End");

        // 分力を一個作る。
        mOnepar = 1f / (float)ListMax;
        for (int i = 0; i < ListMax; ++i)
        {
            Delegate data = SystemList[i];
            Debug.Log(string.Format("[DataStorageInit] {0}(  )", data.Method));
            Task task;
            // Starts the step's coroutine as its own task and waits frame by frame for it, so no
            // two steps overlap.
            this.StartCoroutineAsync((IEnumerator)data.DynamicInvoke(null), out task);

            while (task.State != TaskState.Done)
            {
                yield return 0;
            }
            mInitPar += mOnepar;
            mMiriPar = 0f;
            // Unsubscribes each step once it has run, so the event should be empty by the end;
            // anything left causes the error log below.
            OnSystemInitAction -= (SystemInitAction)data;
            yield return 0;
        }

        if (OnSystemInitAction != null)
        {
            Debug.LogError("DataStorage Init Error.");
        }
        else
        {
            Debug.Log("[DataStorageInit] End");
        }

        yield return Ninja.JumpBack;
        yield return 0;
    }

    public void SetInitParcent(float par)
    {
        mMiriPar = par;
    }

    public void Clear()
    {
        DestroyImmediate(this.gameObject);
        SaveInfo.Clear();
    }
}
