/*
 * Static holder for a shared Hashtable and a name string that starts null.
 */
using System.Collections;
using UnityEngine;
using Core.Base;
/// <summary>
/// マイページで、流したガチャボイス回数を管理するクラス
/// </summary>
public  class MyPageVoiceManager{

	public static Hashtable voicePlayTimeHashtable = new Hashtable();
	public static string voicePlayTimeHashtablename =null ;
}
