/*
 * CDataCtrl
 * データコントローラの親クラス
 * データコントローラークラスで共通な処理をまとめてある
 */

using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using Core;
using VisEncRyption;

/// <summary>
/// Each instance owns one file, dataPath + className + ".dat", and SaveString, LoadString, Exists
/// and Delete all use that path. The virtual data methods return false or null, or do nothing,
/// unless a subclass overrides them.
/// </summary>
public abstract class CDataCtrl
{
	public enum CheckType{
		NON_DOWNLOAD,	// ダウンロードしない
		NON_CHECK,		// 同期しない
		BOOT_CHECK,		// 起動時に同期
		DAILY_CHECK,	// 日替わりで同期
		REFER_CHECK,	// 参照時に同期
	}

	public string className;
	public int version;
	public CheckType versionCheckType;
	
	/** データコントローラオブジェクト初期化 */
	public CDataCtrl( string _name ){
		this.className = _name;
	}
	public void SetVersion( int _version ){ this.version = _version; }
	
	/* データ関連 */
	/** Json文字列をオブジェクトに展開 */
	public virtual bool SetJson( string jsontext ){	return false; }
	/* 保存 */
	/** オブジェクトをデータ化 */
	public virtual bool Save(){	return false; }
	/** データを保存 */
	public bool SaveString( string str, string key1 = null, string key2 = null ){
		// When a key is null it falls back to a built-in default, so saving and loading must both
		// pass the same keys, or both omit them, for LoadString to get the saved text back.
		if ( key1 == null ){ key1 = "<DATA_KEY_1>"; }
		if ( key2 == null ){ key2 = "<DATA_KEY_2>"; }

		try{
			string enc = AESEncryption.AES_encrypt( key1, key2, str );
			using( StreamWriter sw = new StreamWriter( StartCore.main.dataPath + className + ".dat" ) ){
				sw.Write( enc );
			}
		}catch( Exception ex ){
			ex.ToString();
			return false;
		}
		return true;
	}
	
	/* 読み込み */
	/** オブジェクトを定義 */
	public virtual bool Load() { return false; }
	/** データを読み込み */
	public string LoadString( string key1 = null, string key2 = null ){
		if ( key1 == null ){ key1 = "<DATA_KEY_1>"; }
		if ( key2 == null ){ key2 = "<DATA_KEY_2>"; }

		String text = null;
		String dec = null;
		// A missing file and any read or decrypt error both return null, so callers cannot tell
		// those cases apart.
		if( File.Exists( StartCore.main.dataPath + className + ".dat" ) ){
			try{
				using( StreamReader sr = new StreamReader( StartCore.main.dataPath + className + ".dat" ) ){
					text = sr.ReadToEnd();
				}
				dec = AESEncryption.AES_decrypt( key1, key2, text );
			}catch( Exception ex ){
				ex.ToString();
				return null;			
			}
		} else{
			return null;
		}
		return dec;
	}
	
	/* ユーティリティ */
	/** 保存済みか？ */
	public bool Exists(){
		if( File.Exists( StartCore.main.dataPath + className + ".dat"  ) ){
			return true;
		}
		return false;
	}
	/** オブジェクトをプリント */
	public virtual string GetJson() { return null; }
	
	/* クリア */
	/** 変数の初期化 */
	public virtual void Clear(){}
	/** データの削除 */
	public void Delete(){ File.Delete( StartCore.main.dataPath + className + ".dat" ); }

	/// <summary>
	/// Deletes every .dat file in dataPath except CMResourceCtrl.dat.
	/// </summary>
	public static void dataAllClear(){
		string[] arr = Directory.GetFiles( StartCore.main.dataPath, "*.dat" );
		foreach( string s in arr ){
			if ( s == StartCore.main.dataPath + "CMResourceCtrl.dat" ){ continue; }
			File.Delete( s );
		}
	}

	public static void dataMstClear(){
		// Only files matching CM*Ctrl.dat are removed here, again sparing CMResourceCtrl.dat;
		// CStoneCtrl.dat does not match that pattern, so it is deleted by name below, and
		// File.Delete does not throw when that file is absent.
		string[] arr = Directory.GetFiles( StartCore.main.dataPath, "CM*Ctrl.dat" );
		foreach( string s in arr ){
			if ( s == StartCore.main.dataPath + "CMResourceCtrl.dat" ){ continue; }
			File.Delete( s );
		}
		File.Delete( StartCore.main.dataPath + "CStoneCtrl.dat" );
	}

}
