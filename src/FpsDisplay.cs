/*
 * Builds a debug overlay showing frame rate, memory and asset cache counts, and destroys itself
 * unless Utiles.debug is set. A coroutine rebuilds the text every frame until the overlay is gone,
 * and Update copies the latest text into the assigned Text.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Core.Base;

/// <summary>
/// FPSの表示処理
/// </summary>
public class FpsDisplay : MonoBehaviour
{
	public bool ShowFPS = true;
	public bool ShowMem = true;
	public Text DrawTo = null;

    private string[] rotateTable = new string[]
    {
        "｜",
        "／",
        "―",
        "＼",
    };

    const float INTERVAL = 0.5f;

    private string drawText;
	private int rotateId = 0;

    void Start()
    {
        if(!Utiles.debug)
        {
            Destroy(this.gameObject);
            return;
        }

        AppManager.instance.StartCoroutine(DrawFps());
    }

    void Update()
    {
        if(this.DrawTo != null)
	        this.DrawTo.text = drawText;
    }

    private IEnumerator DrawFps()
    {
        int frame = 0;
        float rate = 0f, time = 0, old_time = 0;
 
        while (this != null)
        {
            ++frame;
            time += Time.deltaTime;

            // A spinner that steps one symbol per frame, so a stalled frame loop is visible at
            // once.
            ++rotateId;
            if (rotateId >= rotateTable.Length)
                rotateId = 0;

            // Frame rate is recalculated about every half second of real time as frames divided by
            // summed deltaTime: 30 frames over 0.5 s gives 60.0.
            if (Time.realtimeSinceStartup - old_time >= INTERVAL)
            {
                rate = frame / time;
                old_time = Time.realtimeSinceStartup;
                frame = 0;
                time = 0;
            }
 
            drawText = string.Empty;

            if (ShowFPS)
                drawText += string.Format("FPS:{0}\t{1}\t", rate.ToString("0.0"), rotateTable[rotateId]);

            if (ShowMem) {
                // Both figures divide bytes by 1048576 to get MB; debug builds read the profiler's
                // heap size, and other builds read the managed GC total.
                if(Debug.isDebugBuild)
                    drawText += string.Format("Mem:{0}MB\t/\t{1}MB\t", (Profiler.usedHeapSize / 1048576f).ToString("0.00"), SystemInfo.systemMemorySize);
                else
                    drawText += string.Format("Mem:{0}MB\t/\t{1}MB\t", (System.GC.GetTotalMemory(false) / 1048576f).ToString("0.00"), SystemInfo.systemMemorySize);
            }

            // The cache line appears only when a cache limit above zero is set.
            if(LoadAssetBundle.instance.MaxCacheCount > 0)
                drawText += string.Format("Cache: {0}\t/ {1}\t", LoadAssetBundle.instance.LoadedCount, LoadAssetBundle.instance.MaxCacheCount);

            yield return null;
        }
    }
}
