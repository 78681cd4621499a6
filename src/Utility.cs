/*
 * Writes a byte array to a file, creating it or truncating any existing one; the coroutine version
 * does the same blocking write between two one-frame yields.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// ユーティリティクラス
/// </summary>
public static class Utility {
	/// <summary>
	/// 非同期ファイル書き込み
	/// </summary>
	/// <returns>The write file.</returns>
	/// <param name="path">Path.</param>
	/// <param name="data">Data.</param>
	public static IEnumerator AsyncWriteFile(string path, byte[] data)
	{
		yield return 0;
		
		// The write runs in one step on the thread running the coroutine; only its start is
		// delayed by a frame.
		using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			fs.Write(data, 0, data.Length);
		}
		
		yield return 0;
	}

	/// <summary>
	/// 同期ファイル書き込み
	/// </summary>
	/// <param name="path">Path.</param>
	/// <param name="data">Data.</param>
	public static void SyncWriteFile(string path, byte[] data)
	{
		using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
		{
			fs.Write(data, 0, data.Length);
		}
	}
}
