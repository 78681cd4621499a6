/*
 * Runs the start-up download sequence as a coroutine on the Unity thread, reporting weighted
 * progress to DataStorage. Steps run one after another: master download, revision lookup, album
 * sync, revision diff, table and user-data downloads, asset bundle update, resource check, then
 * the stored revision and flags. Each network call is awaited by spinning on one shared loop flag
 * that its callback clears; the flag is set back to true before the next call. A failed download
 * shows a popup that restarts the app. Because the flag stays set, the coroutine never continues
 * past a failure.
 */
using CielaSpike;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

public class InitDataStrage
{
    /// <summary>
    /// Splits the overall progress into weighted stages. The overall value is the sum of finished
    /// stage weights plus the current weight times the stage's own fraction.
    /// </summary>
    public class InitDataBasePopUp : UINetworkPopup
    {
        protected float nowProgress;
        protected int nowCount;
        protected float[] omomis;
		protected float nowOmomi;

        public override void OnNetworkConnectionStart() {            
        }

        public override void OnNetworkConnectionEnd() {            
        }

        public override void ChangeProgress(float percent) {
            // After two AddCount calls with the weights used below, nowProgress is 0.1 and
            // nowOmomi 0.5, so 0.5 reports 0.35.
            Core.Base.CachedMonoSingleton<DataStorage>.instance.SetInitParcent(nowProgress + nowOmomi * percent);
        }

        public void SetOmomi(params float[] data)
        {
            omomis = data;
            // Resets to stage 0, so the summing loop adds nothing and nowProgress is 0.
            nowOmomi = 0;
            nowCount = 0;
            if (nowCount < omomis.Length)
            {
                nowOmomi = omomis[nowCount];
            }
            nowProgress = 0;
            for (int i = 0; i < nowCount; i++)
            {
                nowProgress += omomis[i];
            }
        }

        public void AddCount()
        {
            // Advances a stage. Past the last weight nowOmomi is 0, so progress holds at the full
            // sum; SetOmomi(1) followed by one AddCount reports 1.
            nowCount++;
            nowOmomi = 0;
            nowProgress = 0;
            for (int i = 0; i < nowCount; i++)
            {
                nowProgress += omomis[i];
            }
            if (nowCount < omomis.Length)
            {
                nowOmomi = omomis[nowCount];
            }

            ChangeProgress(0);
        }
    }

    public InitDataStrage() {}

	public IEnumerator InitDatabaseData() {

        //途中で失敗したものをキャッシュしてるので、ここでクリアする
        yield return Ninja.JumpToUnity;
        // Clears asset bundles cached by an earlier interrupted run and waits for that to finish.
        yield return Observable.FromCoroutine(() => Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.ClearAllCacheAsCoroutine()).ObserveOnMainThread().StartAsCoroutine();

        InitDataBasePopUp popup = new InitDataBasePopUp();
        // True means the step still has to run. A stored flag of 1 marks a completed earlier
        // download.
        bool Init_T = true, Init_M = true;
        if (CHash.isExistKey(chash_key.DL_TDB_FLAG) && CHash.Get<int>(chash_key.DL_TDB_FLAG) == 1)
        {
            Init_T = false;
        }
        if (CHash.isExistKey(chash_key.DL_MDB_FLAG) && CHash.Get<int>(chash_key.DL_MDB_FLAG) == 1)
        {
            Init_M = false;
        }
        CCommon common = new CCommon();
        // Six weights summing to 1.0, matching the six AddCount calls on the full path.
        popup.SetOmomi(0.05f, 0.05f, 0.5f, 0.1f, 0.2f, 0.1f);        
        // With StillCheck set, nothing is downloaded and the bar jumps straight to 1.
        if (Utiles.StillCheck)
        {
            popup.SetOmomi(1);
            popup.AddCount();
            Utiles.setNewResourcesFlag(0);
        }
        else
        {
            List<CIUserResource> diffList = new List<CIUserResource>();
            bool loop = true;
            int RivisionNo = 0;
            if (Init_M)
            {
                //ゲームマスターダウンロード
                common.DownloadResourceMaster(
                    Core.Base.CachedMonoSingleton<DataStorage>.instance,
                    new Action<bool, string>(
                        (result, message) => {
                            // On failure loop stays true, so the wait below ends only through the
                            // restart.
                            if (result)
                            {
                                loop = false;
                            }
                            else
                            {
                                //ダウンロード失敗したら再起動
                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "FatalError", "再起動します", null, () =>
                                {
                                    Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
                                    return true;
                                }, null);
                            }
                        }
                    ), new NetworkTemplate.NonBasePopUp());
                while (loop)
                    yield return 0;

                loop = true; 
                common.getLastResourceRevision(
                    Core.Base.CachedMonoSingleton<DataStorage>.instance,
                    new Action<int>((result) =>
                    {
                        RivisionNo = result;
                        loop = false;
                    }), new NetworkTemplate.NonBasePopUp());
                while (loop)
                    yield return 0;
                loop = true;
                // Every table-type master entry is queued, stamped with the latest revision.
                List<CIMstResource> resources = DataControllerBase.GetMasterResource(Core.Base.CachedMonoSingleton<DataStorage>.instance);
                resources.ForEach(a =>
                {
                    if (a.type == (int)CResouceUtility.RESOURCE_TYPE.TABLE)
                    {
                        var c = new CIUserResource();
                        c.file_name = a.file_name;
                        c.load_flag = a.load_flag;
                        c.story_flag = a.story_flag;
                        c.type = a.type;
                        c.revision = RivisionNo;
                        diffList.Add(c);
                    }
                });
            }
            popup.AddCount();
            //sql初回解析大変＆普通のとこはログイン時にやるのでこれでいい
            CUser user = new CUser();
            // Its result is ignored; only completion is awaited.
            user.SyncUserAlbum(Core.Base.CachedMonoSingleton<DataStorage>.instance, new Action<bool>((syncResult) => {
                loop = false;
            }), new NetworkTemplate.NonBasePopUp());
            while (loop)
                yield return 0;
            loop = true;
            common.getDiffResourceList(Core.Base.CachedMonoSingleton<DataStorage>.instance,
                Convert.ToInt32(Utiles.getResourceRevisionNo()),
                new Action<List<CIUserResource>>((result) =>
                {
                    loop = false;
                    // A null diff counts as no changes. Each server entry replaces any queued
                    // entry with the same file name.
                    if (result == null)
                    {
                        result = new List<CIUserResource>();
                    }
                    foreach (var data in result)
                    {
                        diffList.RemoveAll(a => a.file_name == data.file_name);
                        diffList.Add(data);
                    }
                }), new NetworkTemplate.NonBasePopUp());
            while (loop)
                yield return 0;
            loop = true;

            popup.AddCount();
            // The full path runs when something changed or user data has never been downloaded.
            if (diffList.Count > 0 || Init_T)
            {
                //マスターデータのダウンロード
                List<CIUserResource> tblRes = diffList.FindAll(a => a.type == (int)CResouceUtility.RESOURCE_TYPE.TABLE && a.load_flag == 1);
                List<CIUserResource> utyRes = diffList.FindAll(a => a.type == (int)CResouceUtility.RESOURCE_TYPE.ASSET_BUNDLE);
                if (tblRes.Count > 0)
                {
                    List<string> dlList = new List<string>(tblRes.Select(a => a.file_name).ToArray());
                    // This popup receives progress, so the 0.5 stage moves during the download.
                    common.DownloadAllMaster(Core.Base.CachedMonoSingleton<DataStorage>.instance, dlList, new Action<bool, string>((bool a,string mes) =>
                    {
                        if (a)
                        {
                            popup.ChangeProgress(1);
                            loop = false;
                        }
                        else
                        {
                            //ダウンロード失敗したら再起動
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "FatalError", "再起動します", null, () =>
                            {
                                Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
                                return true;
                            }, null);
                        }
                    }), popup);
                    while (loop)
                        yield return 0;
                    loop = true;
                }
                popup.AddCount();
                // Runs only on the first start; the flag stops it from repeating on later starts.
                if (Init_T)
                {//イニットだけの処理
									common.DownloadAllUserData(Core.Base.CachedMonoSingleton<DataStorage>.instance, new Action<bool, string>((bool a,string mes) =>
                    {
											if (a)
                        {
                            popup.ChangeProgress(1);
                            loop = false;
                        }
                        else
                        {
                            //ダウンロード失敗したら再起動
                            UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "FatalError", "再起動します", null, () =>
                            {
                                Core.Base.CachedMonoSingleton<AppManager>.instance.ResetApplication();
                                return true;
                            }, null);
                        }
												}), popup);
                    while (loop)
                        yield return 0;
                    loop = true;
                    //ローカルフラグ書き込み
                    CHash.Add(chash_key.DL_TDB_FLAG, 1);
                }
                popup.AddCount();
                //リソースダウンロード
                if (utyRes.Count > 0 && !Utiles.ScriptCheck)
                {
                    Debug.Log(utyRes.Count);
                    Core.Base.MonoSingleton<ResourceManager>.instance.UpdateAllResource(
                         Core.Base.CachedMonoSingleton<AppManager>.instance,
                        utyRes,
                        () =>
                        {
                            popup.ChangeProgress(1);
                            loop = false;
                        },
                        (now, max, progress) => { popup.ChangeProgress(progress); }
                    );
                    while (loop)
                        yield return 0;
                    loop = true;

                }
                popup.AddCount();
                bool Download2 = true;
                // Before the character-select tutorial state, CheckAllResource gets false.
                if (Core.Base.MonoSingleton<TutorialManager>.instance.NowState() < TutorialManager.eTutorialSate.CHARACTER_SELECT)
                {
                    Download2 = false;
                }

                Core.Base.MonoSingleton<ResourceManager>.instance.CheckAllResource(
                     Core.Base.CachedMonoSingleton<AppManager>.instance, Download2,
                    () =>
                    {
                        popup.ChangeProgress(1);
                        loop = false;
                    },
                    (now, max, progress) => { popup.ChangeProgress(progress); }
                );
                while (loop)
                    yield return 0;
                loop = true;

                popup.AddCount();
                //リビジョン書き込み
                if (diffList.Count > 0)
                {
                    // The revision is taken from the first queued entry.
                    Utiles.setResourceRevisionNo(diffList[0].revision);
                }
                CHash.Add(chash_key.DL_MDB_FLAG, 1);

                Utiles.setNewResourcesFlag(0);
            }
            else
            {
                bool Download2 = true;
                if (Core.Base.MonoSingleton<TutorialManager>.instance.NowState() < TutorialManager.eTutorialSate.CHARACTER_SELECT)
                {
                    Download2 = false;
                }

                loop = true;
                // A single stage carries the whole bar on this path.
                popup.SetOmomi(1);
                Core.Base.MonoSingleton<ResourceManager>.instance.CheckAllResource(
                     Core.Base.CachedMonoSingleton<AppManager>.instance, Download2,
                     () =>
                     {
                         popup.ChangeProgress(1);
                         loop = false;
                     },
                     (now, max, progress) => { popup.ChangeProgress(progress); }
                 );
                while (loop)
                    yield return 0;
                loop = true;
                popup.AddCount();
                Utiles.setNewResourcesFlag(0);
            }
        }
        // Returns to the thread the coroutine ran on before JumpToUnity.
        yield return Ninja.JumpBack;
        yield return 0;
    }

    class netWorkPop : UINetworkPopup
	{
		public override void OnNetworkConnectionEnd()
		{
		}

		public override void OnNetworkConnectionStart()
		{
		}
	}
}
