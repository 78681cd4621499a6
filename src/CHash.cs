/**
 * CHash
 * システム系情報の保持
 */

using UnityEngine;
using System;
using LitJson;

public static class CHash{
	/// <summary>
	/// Replaced by a fresh ModSystemHash at the start of every public method, so it only ever holds
	/// the most recent lookup or write and carries nothing from one call to the next.
	/// </summary>
	private static ModSystemHash mSysHash;


	/// <summary>
	/// Only entries whose type column is "int" or "string" are converted; a missing key or any
	/// other type returns default(T). The (T) cast unboxes, so T must match the stored type
	/// exactly: Get&lt;int&gt; on an "int" entry works, but Get&lt;string&gt; on it throws
	/// InvalidCastException, and int.Parse throws if an "int" entry's value is not numeric.
	/// </summary>
	public static T Get<T>( string key ){
		T ret = default( T );
		object tmpValue = new object();

		// 汎用的なデータ取得
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key ) ){
			if( mSysHash.Type == "int" ){
				tmpValue = int.Parse( mSysHash.Value );
				ret = (T)tmpValue;
			}else if( mSysHash.Type == "string" ){
				tmpValue = mSysHash.Value;
				ret = (T)tmpValue;
			}
		}

		return ret;
	}

	/// <summary>
	/// Reads the value text whatever its stored type and never throws on bad data: "12" gives 12,
	/// while a missing key, an empty value or "abc" all give 0.
	/// </summary>
	public static int GetAsInt( string key ){
		object tmpValue = new object();
		
		// DBからデータを取得
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key ) ){
			string strVal = mSysHash.Value.ToString();
			strVal.Trim();
			if( string.IsNullOrEmpty( strVal ) ){ tmpValue = "0"; }else{ tmpValue = strVal; }
		}

		// data型で値が不正の場合から値を０に設定
		int ret = 0;
		if( int.TryParse( tmpValue.ToString(), out ret ) ){ return ret; }
		
		return 0;
	}
	
	/// <summary>
	/// Returns the stored value text whatever its type column says, without checking it against
	/// string.
	/// </summary>
	public static string GetAsString( string key ){
		object tmpValue = string.Empty;
		
		// DBからデータを取得
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key ) ){
			tmpValue = mSysHash.Value;
		}

		string ret = tmpValue.ToString();
		
		return ret;
	}
		

	/// <summary>
	/// These two overloads write the only two type names, "string" and "int", that Get&lt;T&gt; can
	/// read back; the int overload stores the number as decimal text.
	/// </summary>
	public static void Add( string key, string val ){
		mSysHash = new ModSystemHash();
		mSysHash.Key = key;
		mSysHash.Type = "string";
		mSysHash.Value = val;
		mSysHash.Add();
	}
	public static void Add( string key, int val ){
		mSysHash = new ModSystemHash();
		mSysHash.Key = key;
		mSysHash.Type = "int";
		mSysHash.Value = val.ToString();
		mSysHash.Add();
	}
	/// <summary>
	/// Delete is only reached after Find confirms the key exists.
	/// </summary>
	public static void Del( string key ){
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key ) ){
			mSysHash.Delete( key );
		}
	}

	public static bool isExistKey( string key ){
		mSysHash = new ModSystemHash();
		return mSysHash.Find( key );
	}


	/// <summary>
	/// The enum overloads use the member name from ToString() as the key, so
	/// Get&lt;int&gt;(chash_key.X) and Get&lt;int&gt;("X") read the same entry.
	/// </summary>
	public static T Get<T>( chash_key key ){
		T ret = default( T );
		object tmpValue = new object();
		
		// 汎用的なデータ取得
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key.ToString() ) ){
			if( mSysHash.Type == "int" ){
				tmpValue = int.Parse( mSysHash.Value );
				ret = (T)tmpValue;
			}else if( mSysHash.Type == "string" ){
				tmpValue = mSysHash.Value;
				ret = (T)tmpValue;
			}
		}
		
		return ret;
	}


	public static void Add( chash_key key, string val ){
		mSysHash = new ModSystemHash();
		mSysHash.Key = key.ToString();
		mSysHash.Type = "string";
		mSysHash.Value = val;
		mSysHash.Add();
	}
	public static void Add( chash_key key, int val ){
		mSysHash = new ModSystemHash();
		mSysHash.Key = key.ToString();
		mSysHash.Type = "int";
		mSysHash.Value = val.ToString();
		mSysHash.Add();
	}
	public static void Del( chash_key key ){
		mSysHash = new ModSystemHash();
		if( mSysHash.Find( key.ToString() ) ){
			mSysHash.Delete( key.ToString() );
		}
	}
	
	public static bool isExistKey( chash_key key ){
		mSysHash = new ModSystemHash();
		return mSysHash.Find( key.ToString() );
	}
}
