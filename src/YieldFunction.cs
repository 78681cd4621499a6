/*
 * Coroutine helpers that run a callback after a delay or after another coroutine finishes; each
 * must itself be started with StartCoroutine.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class YieldFunction : object
{
    public YieldFunction() : base()
    {
    }
    
    /// <summary>
    /// 指定時間後に任意関数を実行
    /// </summary>
    /// <returns>The yield function.</returns>
    /// <param name="waittime">Waittime.</param>
    /// <param name="action">Action.</param>
    public static IEnumerator WaitYieldFunction(float waittime, Action action){
        // WaitForSeconds follows Time.timeScale, so the delay stretches under slow motion and does
        // not end while timeScale is 0.
        yield return new WaitForSeconds (waittime);
		action();
		yield return 0;
    }

	/// <summary>
	/// コルーチン終了後に任意関数を実行
	/// </summary>
	/// <returns>The coroutine and end act.</returns>
	/// <param name="mono">Mono.</param>
	/// <param name="coroutine">Coroutine.</param>
	/// <param name="endAct">End act.</param>
	public static IEnumerator StartCoroutineAndEndAct(MonoBehaviour mono, IEnumerator coroutine, Action endAct)
	{
		// Yielding the Coroutine handle suspends until the inner coroutine completes, so endAct
		// runs only after it.
		yield return mono.StartCoroutine (coroutine);
		endAct ();
		yield return 0;
	}
}
