/*
 * Keeps resource files cached under StartCore.main.dataPath in step with a server host. A cached
 * master list, queried with "type = 2", decides what is known and which archives are zips. Single
 * requests go through RequestSrvResource. The batch paths (ieRequestSrvResources,
 * ieCheckAllResource, IeUpdateAllResource) build a deduplicated name list and pass it to
 * DownloadResource, which starts one DownloadManager per batch and records it for DownloadCancel.
 * The startup and update checks run as Thread Ninja background coroutines and jump to the main
 * thread before starting downloads or calling callbacks, and unZip later expands the downloaded
 * zips in place.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CielaSpike;
using Core;
using Core.Base;
using Core.Scene;
using System.Linq;

public class ResourceManager : MonoSingleton<ResourceManager>
{
    /// <summary>
    /// Cached master entries. GetMstData and GetZipMstDatas load them when the cache is null or
    /// empty, and each batch check refreshes them at its start.
    /// </summary>
    private List<CIMstResource> m_MstResource;
    /// <summary>
    /// Download managers started by DownloadResource that have not finished yet. Each removes
    /// itself on completion and DownloadCancel cancels the rest; single downloads from
    /// RequestSrvResource are never added here.
    /// </summary>
    List<DownloadManager> dlmList=new List<DownloadManager>();
    /// <summary>
    /// Decides whether missing zip archives are queued. ieRequestSrvResources and the tutorial
    /// branch of ieCheckAllResource queue them only when true, while IeUpdateAllResource skips
    /// missing zips when true unless the diff list names them.
    /// </summary>
    public bool zipGetFlg = false;

    #region OverrideMethods

    protected override void OnInitialize()
    {
        
    }

    /// <summary>
    /// ローカルにファイルがあるかの確認
    /// </summary>
    /// <param name="name">名前.</param>
    public bool CheckResource(string name)
    {
        //ファイルチェック
        CIMstResource mst = GetMstData(name);
        if (mst == null)
        {
            return false;
        }
        
        // A file counts as present only if it exists under dataPath with a non-zero length, so a
        // zero-length file returns false and gets downloaded again. Backslashes are turned into
        // slashes first.
        string URL = StartCore.main.dataPath + name;
        URL = URL.Replace("\\", "/");
        
        if (File.Exists(URL))
        {
            FileInfo info = new FileInfo(URL);
            if (info.Length != 0)
            {
                //フラグ 0=最初から容量ある 1=ダウンロード
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Downloads one file unless it is already present or the path has no file name; in both of
    /// those cases GetEndAction runs synchronously before the method returns.
    /// </summary>
    public void RequestSrvResource(string name, System.Action GetEndAction=null)
    {
        if (CheckResource(name)||string.IsNullOrEmpty(Path.GetFileName(name)))
        {
            if(GetEndAction!=null)
                GetEndAction();
            return;
        }
        DownloadManager dlm=new DownloadManager();
        string ServName = Path.GetFileName(name);
        string URL=string.Empty;

        // The iOS build with env_id 0 uses the petition image host; every other case uses the
        // image host for the current env_id.
        if (Utiles.getIOSApplicationFlag() == 1 && Utiles.env_id == 0)
        {
            URL = Utiles.getPetitionImgUrl() + "/";
        }
        else
        {
            URL = Utiles.getImageHostUrl(Utiles.env_id) + "/";
        }

        // Bundles and zips are fetched under the name from Utiles.ConvertToAssetBundleName, while
        // any other file uses its relative path as given.
        if (Path.GetExtension(name) == ".unity3d" || Path.GetExtension(name) == ".zip")
        {
            URL += Utiles.ConvertToAssetBundleName(name);
        }
        else
        {
            URL += name;
        }
        // The first argument here is the bare file name from Path.GetFileName, whereas
        // DownloadResource passes the relative path unchanged.
        dlm.Add(new DownloadManager.DownloadData(
        ServName,
        URL
        ));

        // last holds the previous progress value, so the loading timer is reset only when progress
        // moves; repeated reports of 0.4, for example, reset it once.
        float last = 0.0f;
        dlm.OnProgressHandle += (all, now) =>
        {
            if (last != now)
            {
                ChangeSceneManager.instance.ResetLoadingTimer();
            }

            last = now;
        };

        dlm.Start(() => {
            if (GetEndAction != null)
            {

                GetEndAction();
            }
        });
    }

    /// <summary>
    /// Waits one frame, starts RequestSrvResource and then polls once per frame until its callback
    /// clears Loop. If the file is already present, the callback fires inside the call and the loop
    /// never spins.
    /// </summary>
    public IEnumerator CoroutineRequestSrvResource(string name)
    {
        yield return 0;
        bool Loop = true;

        RequestSrvResource(name, (() =>
        {
            Loop = false;
            
        }));

        while (Loop)
        {
            yield return 0;
        }

        yield return 0;

    }

    /// <summary>
    /// Rs単体リクエスト用
    /// </summary>
    /// <param name="name"></param>
    public void RequestSrvResources(MonoBehaviour mono, string name, System.Action EndAction = null, System.Action<int,int,float> OnProgress=null)
    {
        Debug.Log("RequestSrvResources");
        mono.StartCoroutine(ieRequestSrvResources(mono, new List<string>() { name}, EndAction, OnProgress));
    }

    /// <summary>
    /// キャラ、チュートリアル用
    /// </summary>
    /// <param name="names"></param>
    /// <param name="EndAction"></param>
    public void RequestSrvResources(MonoBehaviour mono,List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        Debug.Log("RequestSrvResources");
        mono.StartCoroutine(ieRequestSrvResources(mono, names, EndAction, OnProgress));
    }

    /// <summary>
    /// Refreshes the master list, then skips empty names, keeps non-empty local files and skips
    /// missing zips unless zipGetFlg is set. Each name is queued once even if repeated. The final
    /// yield waits only until DownloadResource has started the batch, and completion is reported
    /// through EndAction.
    /// </summary>
    IEnumerator ieRequestSrvResources(MonoBehaviour mono,List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        yield return 0;

        string unityDir = StartCore.main.dataPath;
        List<string> dataList = new List<string>();
        UpdateMasterResourceList();

        foreach (var data in names)
        {
            if (string.IsNullOrEmpty(data)) { continue; }

            //ローカルファイルの確認
            string URL = unityDir + data;
            URL = URL.Replace("\\", "/");

            bool dlflag = true;
            if (File.Exists(URL))
            {
                FileInfo info = new FileInfo(URL);
                if (info.Length != 0)
                {
                    //フラグ 0=最初から容量あり 1=ダウンロード
                    dlflag = false;
                }
            }
            else if(!zipGetFlg && Path.GetExtension(data) == ".zip")
            {
                dlflag = false;
            }

            //Masterチェック
            var mst = GetMstData(data);
            if (dlflag && mst!=null)
            {
                string name = data;
                //二重DL防止
                if (dataList.Find(a => a == name) != null)
                {
                    continue;
                }
                dataList.Add(name);
            }
        }

        yield return Ninja.JumpToUnity;

        yield return mono.StartCoroutine(DownloadResource(dataList,EndAction, OnProgress));

        yield return Ninja.JumpBack;
    }

    void UpdateMasterResourceList()
    {
        // The filter string is passed to the master query unchanged, and the result replaces the
        // cache.
        m_MstResource = DataControllerBase.GetMasterResource(this, "type = 2");
    }

    CIMstResource GetMstData(string name)
    {
        if (m_MstResource == null || m_MstResource.Count == 0)
        {
            UpdateMasterResourceList();
        }

        // An unknown name gets a fresh entry carrying only file_name, so this method does not
        // return null for a missing name.
        CIMstResource mst = m_MstResource.Find(a => a.file_name == name);
        if ( mst==null)
        {
            mst = new CIMstResource();
            mst.file_name = name;
        }
        return mst;
    }

    List<CIMstResource> GetZipMstDatas()
    {
        if (m_MstResource == null || m_MstResource.Count == 0)
        {
            UpdateMasterResourceList();
        }

        //二重DL防止ロジック
        List<CIMstResource> AssetBundleList = m_MstResource.FindAll(a => Path.GetExtension(a.file_name) == ".zip");
        // FindAll returns a new list, so ieCheckAllResource can RemoveAll from it without touching
        // the cache.
        return AssetBundleList;
    }

    /// <summary>
    /// アセットバンドルの更新チェック　起動時のみ呼んで下さい
    /// </summary>
    /// <param name="Download2"> チュートリアル</param>
    /// <param name="EndAction"></param>
    /// <param name="OnProgress"></param>
    public void CheckAllResource(MonoBehaviour mono,bool Download2, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        Debug.Log("CheckAllResource");
        // StartCoroutineAsync runs ieCheckAllResource off the main thread until it yields
        // Ninja.JumpToUnity.
        mono.StartCoroutineAsync(ieCheckAllResource(mono, Download2, EndAction, OnProgress));
    }

    /// <summary>
    /// Gathers two sources: bundle files for every album the user owns, and master zip entries
    /// whose local copy is missing. It waits for the album callback by polling ZipLoop. It ends by
    /// starting DownloadResource, or by calling EndAction directly when nothing is queued.
    /// </summary>
    IEnumerator ieCheckAllResource(MonoBehaviour mono,bool Download2, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        string unityDir = StartCore.main.dataPath;
        List<string> dataList = new List<string>();

        UpdateMasterResourceList();

        bool ZipLoop = true;
        CAlbum alubum = new CAlbum();
        // Album files are queued without a local existence check, and a null result counts as no
        // albums. Every album adds "<id>.unity3d", and ids from 600000 to 699999 also add
        // "<id>_lq.unity3d": 612345 queues both 612345_lq.unity3d and 612345.unity3d, while 1001
        // queues only 1001.unity3d.
        alubum.getAllAlbums(this, ((List<CIUserAlbum> result) =>
        {
            if (result == null)
            {
                result = new List<CIUserAlbum>();
            }
            foreach (CIUserAlbum data in result)
            {
                try
                {
                    int albumID = data.id;
                    if (albumID >= 600000 && albumID < 700000)
                    {
                        string unityname = albumID + "_lq.unity3d";
                        dataList.Add(unityname);
                    }
                }
                catch (System.Exception)
                {
                }
                dataList.Add(data.id + ".unity3d");
            }
            ZipLoop = false;
        }));

        while (ZipLoop)
        {
            yield return 0;
        }

        List<CIMstResource> bundleList = GetZipMstDatas();
        //DB比較リストにチュートリアルDataはない
        if (!Download2)
        {
            // Without Download2, tutorial entries (load_flag 2) are dropped before the comparison.
            bundleList.RemoveAll(a => a.load_flag == 2);
        }

        //マスタdataと差分リストの比較
        foreach (var data in bundleList)
        {
            //二重DL防止ロジック

            if (string.IsNullOrEmpty(data.file_name)) { continue; }
            //ローカルファイルの確認
            string URL = unityDir + data.file_name;
            URL = URL.Replace("\\", "/");

            bool dlflag = true;
            // An existing zero-length file leaves dlflag true and is fetched again. Since
            // bundleList holds only .zip entries, a missing tutorial entry is queued only when
            // zipGetFlg is set, and any other missing entry is skipped.
            if (File.Exists(URL))
            {
                FileInfo info = new FileInfo(URL);
                if (info.Length != 0)
                {
                    //フラグ 0=最初から容量ある 1=ダウンロード
                    dlflag = false;
                }
            }
            else if(data.load_flag == 2 && Download2){ //チュートリアルフラグがある場合はReview無関係
                if (!zipGetFlg || Path.GetExtension(data.file_name) != ".zip")
                {
                    dlflag = false;
                }
            }
            //unityファイルの場合ダウンロードしない
            else if (Path.GetExtension(data.file_name) == ".zip")
            {
                dlflag = false;
            }

            if (dlflag)
            {
                string name = data.file_name;
                //二重DL防止
                if (dataList.Find(a => a == name) != null)
                {
                    continue;
                }
                dataList.Add(name);
            }
        }

        // Switches to the main thread, so the download coroutine is started and EndAction runs
        // there.
        yield return Ninja.JumpToUnity;

        if (dataList.Count > 0)
        {
            mono.StartCoroutine(DownloadResource(dataList, EndAction, OnProgress));
        }
        else
        {
            if (EndAction != null)
            {
                EndAction();
            }
        }
        yield return Ninja.JumpBack;
    }

    /// <summary>
    /// 差分データのアセットバンドルをダウンロード
    /// </summary>
    /// <param name="diffList"></param>
    /// <param name="EndAction"></param>
    /// <param name="OnProgress"></param>
    public void UpdateAllResource(MonoBehaviour mono, List<CIUserResource> diffList, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        Debug.Log("UpdateAllResource");
        // The tutorial state is read here, on the caller's thread, and passed into the background
        // coroutine as an int.
        int state= (int)TutorialManager.instance.NowState();
        mono.StartCoroutineAsync(IeUpdateAllResource(mono,state,diffList, EndAction, OnProgress));
    }

    /// <summary>
    /// Builds the update list from the server diff, then adds album bundles that are missing
    /// locally or named in the diff.
    /// </summary>
    IEnumerator IeUpdateAllResource(MonoBehaviour mono,int scenarioState,List<CIUserResource> diffList, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        yield return 0;

        List<string> dataList = new List<string>();
        string unityDir = StartCore.main.dataPath;

        //マスタデータの差分をDLするリストに格納
        foreach (var data in diffList)
        {
			if (string.IsNullOrEmpty (data.file_name)) 
			{
				continue;
			}

			// Entries with load_flag 0 are never downloaded here, and tutorial entries (load_flag
			// 2) wait until the tutorial state is above 3.
			if (data.load_flag == 0)
			{
				continue;
			}

            //チュートリアルの場合
            if (data.load_flag == 2 && scenarioState <= 3)
            {
                continue;
            }

            dataList.Add(data.file_name);
        }


        List<string> userList = new List<string>();
        bool loop = true;
        CAlbum alubum = new CAlbum();
        alubum.getAllAlbums(this, ((List<CIUserAlbum> result) =>
        {
            if (result == null)
            {
                result = new List<CIUserAlbum>();
            }
            foreach (CIUserAlbum data in result)
            {
                userList.Add(data.id + ".unity3d");
            }
            loop = false;

        }));

        while (loop)
        {
            yield return 0;
        }

        //ユーザーが持っているファイル確認
        foreach (var data in userList)
        {
			if (string.IsNullOrEmpty (data)) 
			{
				continue;
			}
            //ローカルファイルの確認
            string URL = unityDir + data;
            URL = URL.Replace("\\", "/");

            // dlflag starts true, so a missing or zero-length file is downloaded, while a missing
            // zip is skipped when zipGetFlg is set. A listing in diffList forces the download
            // regardless: a present, non-empty 1001.unity3d that appears in the diff is fetched
            // again.
            bool dlflag = true;
            if (File.Exists(URL))
            {
                FileInfo info = new FileInfo(URL);
                if (info.Length != 0)
                {
                    //フラグ 0=最初から容量ある 1=ダウンロード
                    dlflag = false;
                }
            }
            else if (zipGetFlg && Path.GetExtension(data) == ".zip")
            {
                dlflag = false;
            }

            //Diffチェック持ってるリストにない
            if (diffList.Exists(a => a.file_name == data))
            {
                dlflag = true;
            }

            if (dlflag)
            {
                string name = data;
                //二重DL防止
                if (dataList.Find(a => a == name) != null)
                {
                    continue;
                }
                dataList.Add(name);
            }

        }

        yield return Ninja.JumpToUnity;


        if (dataList.Count > 0)
        {
            mono.StartCoroutine(DownloadResource(dataList, EndAction, OnProgress));
        }
        else
        {
            if (EndAction != null)
            {
                EndAction();
            }
        }

        yield return Ninja.JumpBack;
    }

    /// <summary>
    /// Cancels every tracked batch and forgets it. Finished batches have already removed
    /// themselves, and single downloads from RequestSrvResource are not affected.
    /// </summary>
    public void DownloadCancel()
    {
        dlmList.ForEach(a => {
            a.Cancel();
        });

        dlmList.Clear();
    }

    /// <summary>
    /// Starts one DownloadManager for all the names and returns without waiting for it. EndAction
    /// runs from the manager's completion callback, or immediately when names is empty.
    /// </summary>
    IEnumerator DownloadResource(List<string> names, System.Action EndAction = null, System.Action<int, int, float> OnProgress = null)
    {
        yield return Ninja.JumpToUnity;

        if (names.Count > 0)
        {
            DownloadManager dlm=new DownloadManager();
            foreach (var data in names)
            {
                string servName = string.Empty;
                if (Path.GetExtension(data) == ".unity3d" || Path.GetExtension(data) == ".zip")
                {
                    servName = Utiles.ConvertToAssetBundleName(data);
                }
                else
                {
                    servName = data;
                }

                string url=string.Empty;

                // The host choice matches RequestSrvResource in the iOS case, but otherwise passes
                // -1 instead of env_id.
                if (Utiles.getIOSApplicationFlag() == 1 && Utiles.env_id == 0)
                {
                    url = Utiles.getPetitionImgUrl() + "/" + servName;
                }
                else
                {
                    url = Utiles.getImageHostUrl(-1) + "/" + servName; //env_id = -1 は常に本番URLにアクセスする
                }

                dlm.Add(new DownloadManager.DownloadData(
                data,
                url
                ));
            }

            // OnProgress receives the manager's current index, the batch size and the overall
            // progress value.
            dlm.OnProgressHandle += (allProg, nowprog) =>
            {
                if (OnProgress != null)
                {
                    OnProgress(dlm.index, names.Count, allProg);
                }
            };

            //バックアップ
            dlmList.Add(dlm);

            // The manager leaves dlmList before EndAction runs, so a DownloadCancel made inside
            // EndAction no longer sees this batch.
            dlm.Start(() => {
                dlmList.Remove(dlm);
                if (EndAction != null)
                {
                    EndAction();
                }

            });
        }
        else
        {
            if (EndAction != null)
            {
                EndAction();
            }
        }

        yield return Ninja.JumpBack;
    }

    /// <summary>
    /// ここで落としたzipはサーバーから取ってきて展開したデータ
    /// </summary>
    public void unZip()
    {
        // Decompresses each master zip into dataPath itself, synchronously on the caller's thread.
        // The archive is deleted only when decompress_File returns 1; otherwise it stays on disk.
        List<CIMstResource> zipList = GetZipMstDatas();

        foreach (var data in zipList)
        {
            Debug.Log("URL = " + StartCore.main.dataPath + data.file_name);
            int result = 0;
            int res = lzip.decompress_File(StartCore.main.dataPath + data.file_name, StartCore.main.dataPath, ref result);
            if (res == 1)
            {
                File.Delete(StartCore.main.dataPath + data.file_name);
            }
        }
    }

    #endregion
}
