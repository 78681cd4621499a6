/*
 * Queues asset bundle loads from the data folder and processes them one at a time in a coroutine
 * that restarts itself after each entry, keeping each loaded bundle in a list ordered by most
 * recent use. Callers pass a routine that receives the bundle; the sprite, sound, BGM and SE
 * loaders build such routines to pull assets out and hand them to a callback. Each run of the
 * queue is tied to the scene that was current when it started, and a scene change or StopLoad
 * drops pending requests and clears the whole cache. Cache trimming and unloading wait for a frame
 * with no bundle mid-load, and a shared flag keeps a second clear from starting and pauses new
 * loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;
using UniRx;
using Core;
using Core.Base;
using Core.Sound;

public class LoadAssetBundle : CachedMonoSingleton<LoadAssetBundle>
{
	// キャッシュの最大保存数
	private const int DEFAULT_MAX_CACHE_COUNT = 5;
	/// <summary>
	/// Set to 300 on initialize. checkCache trims once the cache reaches this count, and a value of
	/// zero or below turns trimming off.
	/// </summary>
	public int MaxCacheCount { get; private set; }

	// 最小のキャッシュ保存数(5)
	private const int MIN_CACHE_COUNT = 5;

	/// <summary>
	/// Counts cached bundles only, not requests still waiting in the queue.
	/// </summary>
	public int LoadedCount
	{
		get { return abCache.Count; }
	}

	/// <summary>
	/// Name holds the full path used to load the bundle, which is the key for cache hits;
	/// unload-by-name and CheckAssetBundleLoad compare only its file name without extension.
	/// </summary>
	private class AssetBundleCache
	{
		public String Name;
		public AssetBundle assetbundle;
	}

	/// <summary>
	/// Set by StopLoad only while an entry is being processed; the worker checks it once the bundle
	/// is obtained, then resets it.
	/// </summary>
	private bool StopFlag = false;
	public bool IsStop
	{
		get { return StopFlag; }
	}

	/// <summary>
	/// Non-null while the queue is being worked; each step replaces it with the next started
	/// instance, or null once the queue is empty, so enqueuing never starts a second worker.
	/// </summary>
	private Coroutine loadCoroutine = null;
	/// <summary>
	/// True while one entry is being processed; the clear and unload methods poll it every frame
	/// and do their work on the first frame it is false.
	/// </summary>
	private bool isAssetBundleLoading = false;
	/// <summary>
	/// Debug log, capped at 100 lines by AddLog.
	/// </summary>
	private List<string> log = new List<string>();
	public string LoadingSceneName = string.Empty;

	protected override void OnInitialize()
	{
		ResetMaxCacheCount();
		base.OnInitialize();
	}

	public void SetMaxCacheCount(int maxCache)
	{
		MaxCacheCount = maxCache;
	}

	public void ResetMaxCacheCount()
	{
		MaxCacheCount = 300;
	}

	//########################################################################################
	//		画像,サウンド,コメントアセットの読み込み
	//########################################################################################
	public void LoadSprite(string name, Action<Sprite> action)
	{
		// Each asset lives in its own bundle named after it, e.g. name "bg01" loads
		// "<root>bg01.unity3d" and then the Sprite "bg01" inside it. The routine runs inside the
		// worker, so the callback fires before the next queued bundle starts.
		LoadAssetBundle.instance.AsyncLoadAssetBundle(String.Format("{0}{1}.unity3d", GetRootPath(), name),
													  (ab) => AsyncLoadBGImage(name, ab, action));
	}
	private IEnumerator AsyncLoadBGImage(string name, AssetBundle ab, Action<Sprite> action)
	{
		// アセットバンドル内のファイルを非同期で読み込み
		var abr = ab.LoadAsync(name, typeof(Sprite));
		yield return abr;
		// 読み込んだテクスチャを取得
		var texture = abr.asset as Sprite;
		DebugCommon.ASSERT(texture != null);
		if (action != null)
		{
			action(texture);
		}
		yield return 0;
	}
	//----------------------------------------------------------------------
	// サウンドクリップの読み込み
	public void LoadSound(string name, Action<AudioClip> action)
	{
		AsyncLoadAssetBundle(String.Format("{0}{1}.unity3d", GetRootPath(), name),
							 (ab) => AsyncLoadSound(name, ab, action));
	}
	private IEnumerator AsyncLoadSound(string name, AssetBundle ab, Action<AudioClip> action)
	{
		// アセットバンドル内のファイルを非同期で読み込み
		var abr = ab.LoadAsync(name, typeof(AudioClip));
		yield return abr;
		// 読み込んだクリップを取得
		var clip = abr.asset as AudioClip;
		DebugCommon.ASSERT(clip != null);
		if (action != null)
		{
			action(clip);
		}
		yield return 0;
	}
	//----------------------------------------------------------------------
	// BGMInfoの読み込み
	public void LoadBGMInfo(string name, Action<BgmInfo> action)
	{
		AsyncLoadAssetBundle(String.Format("{0}{1}.unity3d", GetRootPath(), name),
							 (ab) => AsyncLoadBGMInfo(name, ab, action));
	}
	IEnumerator AsyncLoadBGMInfo(string name, AssetBundle ab, Action<BgmInfo> action)
	{
		// テーブルを非同期で読み込み
		var abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;

		// 読み込んだテーブルを取得し、テーブルをもとに、必要なファイルパスを作成する
		var table = abrText.asset as TextAsset;

		// The bundle carries a "table" TextAsset whose JSON maps to BgmInfo and gives the intro
		// and loop clip paths; an empty path leaves that clip unset.
		var info = JsonMapper.ToObject<BgmInfo>(table.text);
		// アセットバンドル内のファイルを非同期で読み込み
		if (!string.IsNullOrEmpty(info.pathIntro))
		{
			var abr = ab.LoadAsync(info.pathIntro, typeof(AudioClip));
			yield return abr;
			info.clipIntro = (AudioClip)abr.asset;

		}
		// アセットバンドル内のファイルを非同期で読み込み
		if (!string.IsNullOrEmpty(info.pathLoop))
		{
			var abr = ab.LoadAsync(info.pathLoop, typeof(AudioClip));
			yield return abr;
			info.clipLoop = (AudioClip)abr.asset;
		}

		// The bundle is kept on the info object alongside the clips taken from it.
		info.ab = ab;
		if (action != null)
		{
			action(info);
		}
		yield return 0;
	}
	//----------------------------------------------------------------------
	// SEInfoの読み込み
	public void LoadSEInfo(String name, Action<SeInfo> action)
	{
		AsyncLoadAssetBundle(String.Format("{0}{1}.unity3d", GetRootPath(), name),
							 (ab) => AsyncLoadSEInfo(name, ab, action));
	}
	IEnumerator AsyncLoadSEInfo(String name, AssetBundle ab, Action<SeInfo> action)
	{
		// テーブルを非同期で読み込み
		var abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;

		// 読み込んだテーブルを取得し、テーブルをもとに、必要なファイルパスを作成する
		var table = abrText.asset as TextAsset;

		var info = JsonMapper.ToObject<SeInfo>(table.text);

		// アセットバンドル内のファイルを非同期で読み込み
		if (!string.IsNullOrEmpty(info.clipPath))
		{
			var abr = ab.LoadAsync(info.clipPath, typeof(AudioClip));
			yield return abr;
			info.clip = (AudioClip)abr.asset;
		}
		else
		{
			Debug.LogError("clipPath Error.");
		}

		// Marks the effect as coming from a bundle rather than another source.
		info.group = SEGROUP.ASSETBUNDLE;
		info.ab = ab;
		if (action != null)
		{
			action(info);
		}
		yield return 0;
	}

	//########################################################################################
	//		AssetBundleを非同期でロードしていく
	//########################################################################################
	public static string GetRootPath()
	{
		return StartCore.main.dataPath.Replace("\\", "/");
	}
	/// <summary>
	/// Adds the request to the queue; if a worker is already running it just waits its turn. With
	/// no current scene the request is taken back out and this method is called again after 0.1 s,
	/// putting it at the end of the queue.
	/// </summary>
	public void AsyncLoadAssetBundle(string URL, routine action)
	{
		LoadAbData newLoadData = new LoadAbData() { url = URL, action = action };
		abLoadList.Add(newLoadData);
		if (loadCoroutine != null) { return; }

		if (SceneManager.instance.getNowScene() == null)
		{
			abLoadList.Remove(newLoadData);
			StartCoroutine(YieldFunction.WaitYieldFunction(0.1f, () => { AsyncLoadAssetBundle(newLoadData.url, newLoadData.action); }));
			return;
		}
		LoadingSceneName = SceneManager.instance.getNowScene().mSceneName;
		loadCoroutine = StartCoroutine("AssetBundleLoad");
	}

	//AssetBundle辞書にキャッシュしておくだけ
	public void PreloadAssetBundle(string name)
	{
		// The routine does nothing, so the bundle is only loaded and left in the cache.
		AsyncLoadAssetBundle(String.Format("{0}{1}.unity3d", GetRootPath(), name),
			bundle => PreLoad());
	}
	private IEnumerator PreLoad()
	{
		yield return 0;
	}

	public bool IsLoadingAssetBundle
	{
		get
		{
			return loadCoroutine != null;
		}
	}
	/// <summary>
	/// Handles only the head of the queue, then starts a fresh instance of itself and ends; the
	/// queue is walked by this restart, not by a loop.
	/// </summary>
	private IEnumerator AssetBundleLoad()
	{
		//読み込みの前に最大数を超えてないかチェック
		checkCache();

		// checkCache may have started ClearCache, which sets this flag, so the load waits until
		// the trim finishes.
		while (isClearAssetBundleCache)
		{
			yield return new WaitForSeconds(0.1f);
		}
		//スレッドがブロックされていたら読み込み処理を中断
		while (DataControllerBase.ThreadBlocker)
		{
			yield return new WaitForSeconds(0.1f);
		}

		// An empty queue ends the worker and nulls loadCoroutine, letting the next request start a
		// new one.
		if (abLoadList.Count <= 0)
		{
			isAssetBundleLoading = false;
			loadCoroutine = null;
			yield break;
		}

		LoadAbData abData = abLoadList[0];
		isAssetBundleLoading = true;

		string abName = Path.GetFileName(abData.url);
		AddLog("LoadStart:" + abName);
		// A bundle not yet present locally is requested from the server, and the worker polls each
		// frame until its callback runs. A name that is only an extension is dropped instead.
		if (!ResourceManager.instance.CheckResource(abName))
		{
			//ファイル名がないときは無視する
			if (string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(abName)))
			{
				Debug.LogWarning("AssetBundle LoadError.");
				abLoadList.Remove(abData);
				isAssetBundleLoading = false;
				loadCoroutine = StartCoroutine("AssetBundleLoad");
				yield break;
			}

			bool loop = true;
			ResourceManager.instance.RequestSrvResource(abName, () =>
			{
				loop = false;
			});
			while (loop) { yield return 0; }
		}

		string fileName = abData.url;
		var cacheAb = abCache.Find(a => a.Name == fileName);
		if (cacheAb == null)
		{
			AddLog("LoadAssetBundle at File [" + Path.GetFileNameWithoutExtension(abName) + "]");
			var www = new WWW("file://" + abData.url);
			yield return www;
			if (www.error != null)
			{
				if (Utiles.debug)
				{
					Debug.LogError(www.error);
				}
				www.Dispose();
				abLoadList.Remove(abData);
				isAssetBundleLoading = false;
				loadCoroutine = StartCoroutine("AssetBundleLoad");
				yield break;
			}
			// A bundle that loads as null leaves cacheAb null, so the request is removed without
			// running its routine.
			cacheAb = new AssetBundleCache();
			cacheAb.Name = fileName;
			var bundle = www.assetBundle;
			if (bundle != null)
			{
				cacheAb.assetbundle = bundle;
			}
			else
			{
				cacheAb = null;
			}
			www.Dispose();
		}
		else
		{
			AddLog("LoadAssetBundle at Cache [" + Path.GetFileNameWithoutExtension(abName) + "]");
		}

		// シーン名が変わったら中断して読み込みも中断
		bool exit = false;
		// Loads are tied to LoadingSceneName; no scene or a different one ends this run.
		if (SceneManager.instance.getNowScene() != null)
		{
			if (LoadingSceneName != SceneManager.instance.getNowScene().mSceneName)
			{
				exit = true;
			}
		}
		else
		{
			exit = true;
		}

		if (exit || StopFlag)
		{
			AddLog("Exit");
			// The bundle just obtained is moved to the front of the cache so ClearAllCache below
			// unloads it along with the others.
			if (cacheAb != null)
			{
				//リストにいたら最後に移動する(最終的にクリアを通った時に一番最後になる)
				int index = abCache.IndexOf(cacheAb);
				if (index != -1)
				{
					abCache.RemoveAt(index);
				}
				abCache.Insert(0, cacheAb);
			}
			StopFlag = false;
			LoadingSceneName = string.Empty;
			abLoadList.Clear();

			// 強制終了したときにキャッシュクリアをかけておかないと
			// キャッシュクリアが永遠にかからなくなるので注意
			ClearAllCache();

			isAssetBundleLoading = false;

			loadCoroutine = null;
			yield break;
		}

		if (cacheAb != null)
		{
			AddLog("StartAction:" + abName);
			// The caller's routine must finish before the entry is removed, so routines run
			// strictly in queue order.
			yield return StartCoroutine(abData.action(cacheAb.assetbundle));

			//リストにいたら最後に移動する(最終的にクリアを通った時に一番最後になる)
			int index = abCache.IndexOf(cacheAb);
			if (index != -1)
			{
				abCache.RemoveAt(index);
			}
			abCache.Insert(0, cacheAb);
		}

		abLoadList.Remove(abData);
		isAssetBundleLoading = false;
		loadCoroutine = StartCoroutine("AssetBundleLoad");
		yield break;
	}
	/// <summary>
	/// Always empties the queue; only when an entry is mid-load does it also set the flag, making
	/// the worker drop that result and clear the whole cache.
	/// </summary>
	public void StopLoad()
	{
		AddLog("StopLoad");
		if (isAssetBundleLoading)
		{
			StopFlag = true;
		}
		abLoadList.Clear();
	}
	private void checkCache()
	{
		// キャッシュの最大保存数なら保存値を割る
		if (MaxCacheCount > 0 && abCache.Count >= MaxCacheCount)
		{
			ClearCache(false);
		}
	}

	/// <summary>
	/// Set by each clear method before it starts and reset only at the end of
	/// procClearAssetBundleCache; while set, other clear requests return at once and the worker
	/// holds new loads.
	/// </summary>
	public bool isClearAssetBundleCache { get; private set; }
	/// <summary>
	/// Waits a frame, releases unused assets and runs a garbage collection; counts are logged only
	/// when either is nonzero.
	/// </summary>
	private IEnumerator procClearAssetBundleCache(int BeforeCacheCount = 0, int AfterCacheCount = 0)
	{
		yield return 0;
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		if ((BeforeCacheCount != 0) || (AfterCacheCount != 0))
		{
			Debug.Log(string.Format("Unload Not Used AssetBundle:{0}=>{1}", BeforeCacheCount, AfterCacheCount));
			AddLog(string.Format("Unload Not Used AssetBundle:{0}=>{1}", BeforeCacheCount, AfterCacheCount));
		}
		else
		{
			AddLog("procClearAssetBundleCache");
		}
		isClearAssetBundleCache = false;
	}
	//未使用のリソース破棄のみを行う。テクスチャ遷移以外で使われてはならない
	public void DestoryDustData()
	{
		if (isClearAssetBundleCache) { return; }
		isClearAssetBundleCache = true;
		AddLog("DestoryDustData");
		StartCoroutine(procClearAssetBundleCache());
	}
	/// <summary>
	/// Unload(true) also destroys objects already taken from the bundles, unlike the Unload(false)
	/// in ClearCache. ignoreList entries are matched against file names without extension. When a
	/// clear is already running this returns at once and EndAction is not called.
	/// </summary>
	public void ClearAllCache(Action EndAction = null, List<string> ignoreList = null)
	{
		if (isClearAssetBundleCache) { return; }

		if (ignoreList == null)
		{
			ignoreList = new List<string> { };
		}
		isClearAssetBundleCache = true;
		AddLog("ClearAllCache");

		Observable.EveryUpdate()
			.Where(_ => !isAssetBundleLoading).Take(1)
			.Subscribe(
			_ =>
			{
				int BeforeCacheCount = abCache.Count;
				// Walks backwards so RemoveAt never shifts an entry still to be visited.
				for (int i = abCache.Count - 1; i >= 0; i--)
				{
					if (!ignoreList.Exists(ignore => ignore == Path.GetFileNameWithoutExtension(abCache[i].Name)))
					{
						AddLog("UnLoad:" + Path.GetFileNameWithoutExtension(abCache[i].Name));
						if (abCache[i].assetbundle != null)
						{
							abCache[i].assetbundle.Unload(true);
						}
						abCache.RemoveAt(i);
					}
				}
				int AfteracheCount = abCache.Count;
				Observable.FromCoroutine(() => procClearAssetBundleCache(BeforeCacheCount, AfteracheCount))
					.Subscribe(__ => { if (EndAction != null) { EndAction(); } });
			});
	}
	public IEnumerator ClearAllCacheAsCoroutine()
	{
		bool loop = true;
		LoadAssetBundle.instance.ClearAllCache(() => loop = false);
		while (loop)
		{
			yield return 0;
		}
		yield break;
	}
	/// <summary>
	/// allDelete true unloads every cached bundle; false keeps the five most recently used.
	/// </summary>
	public void ClearCache(bool allDelete = false)
	{
		if (isClearAssetBundleCache) { return; }
		isClearAssetBundleCache = true;
		AddLog("ClearCache");

		Observable.EveryUpdate()
			.Where(_ => !isAssetBundleLoading).Take(1)
			.Subscribe(
			_ =>
			{
				int BeforeCacheCount = abCache.Count;
				int DELETE_ALL_COUNT = 0;
				int DELETE_REMAIN_COUNT = MIN_CACHE_COUNT;
				int DELETE_COUNT = (allDelete) ? DELETE_ALL_COUNT : DELETE_REMAIN_COUNT;
				for (int i = abCache.Count - 1; i >= DELETE_COUNT; i--)
				{
					AddLog("UnLoad:" + Path.GetFileNameWithoutExtension(abCache[i].Name));
					if (abCache[i].assetbundle != null)
					{
						abCache[i].assetbundle.Unload(false);
					}
					abCache.RemoveAt(i);
				}
				int AfteracheCount = abCache.Count;
				StartCoroutine(procClearAssetBundleCache(BeforeCacheCount, AfteracheCount));
			});
	}

	/// <summary>
	/// Only the first cached entry holding this bundle is removed; the cleanup coroutine runs even
	/// when none matches.
	/// </summary>
	public void UnloadAssetBundle(AssetBundle ab, bool unload = true)
	{
		Observable.EveryUpdate()
			.Where(_ => !isAssetBundleLoading).Take(1)
			.Subscribe(
			__ =>
			{
				int BeforeCacheCount = abCache.Count;

				var cacheAb = abCache.Find(a => a.assetbundle == ab);
				if (cacheAb != null)
				{
					AddLog("UnloadAssetBundle:" + Path.GetFileNameWithoutExtension(cacheAb.Name));
					if (cacheAb.assetbundle != null)
					{
						cacheAb.assetbundle.Unload(unload);
					}
					abCache.Remove(cacheAb);
				}

				int AfteracheCount = abCache.Count;
				StartCoroutine(procClearAssetBundleCache(BeforeCacheCount, AfteracheCount));
			});
	}

	/// <summary>
	/// Matches on file name without extension, so entries loaded from different folders under the
	/// same name are all removed.
	/// </summary>
	public void UnloadAssetBundle(string name, bool unload = true)
	{
		Observable.EveryUpdate()
			.Where(_ => !isAssetBundleLoading).Take(1)
			.Subscribe(
			__ =>
			{
				int BeforeCacheCount = abCache.Count;

				var cacheAbList1 = abCache.FindAll(a => Path.GetFileNameWithoutExtension(a.Name) == name);
				foreach (var cacheAb in cacheAbList1)
				{
					if (cacheAb.assetbundle != null)
					{
						cacheAb.assetbundle.Unload(unload);
					}
					AddLog("UnloadAssetBundle:" + Path.GetFileNameWithoutExtension(cacheAb.Name));
					abCache.Remove(cacheAb);
				}

				int AfteracheCount = abCache.Count;
				StartCoroutine(procClearAssetBundleCache(BeforeCacheCount, AfteracheCount));
			});
	}

	/// ==========================================================================================
	/// アセットバンドルのロード状況確認
	/// ==========================================================================================
	public bool CheckAssetBundleLoad(string name)
	{
		// Only finished, cached loads count; a bundle still queued or mid-load gives false.
		var abs = abCache.FindAll(a => Path.GetFileNameWithoutExtension(a.Name) == name);
		if (abs == null) { return false; }
		if (abs.Count == 0) { return false; }
		return true;
	}

	private void AddLog(string mes)
	{
		if (!Utiles.debug) { return; }
		// Each line is a timestamp, a tab, then the message.
		var text = DataCommon.GetNowDateTime().ToString("yyyy/MM/dd HH:mm:ss") + "\t" + mes;
		log.Add(text);
		while (log.Count > 100)
		{
			log.RemoveAt(0);
		}
	}
	public string GetLog()
	{
		string result = string.Empty;
		foreach (var text in log)
		{
			result += text + "\n";
		}
		return result;
	}

	//########################################################################################
	class LoadAbData
	{
		public string url;
		public routine action;
	}
	List<LoadAbData> abLoadList = new List<LoadAbData>();
	List<AssetBundleCache> abCache = new List<AssetBundleCache>();

	/// <summary>
	/// The worker starts the returned IEnumerator as a coroutine and waits for it to end.
	/// </summary>
	public delegate IEnumerator routine(AssetBundle ab);
}
