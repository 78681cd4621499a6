/*
 * Turns server error codes into error popups. OnInitialize copies the fixed code table into a
 * list, and Check then looks up any nonzero code in that list. For a few codes, Check switches the
 * popup to a cancel/OK pair or attaches an OK action that changes scene, and for one code it hands
 * off to EventManager and shows nothing. When a table entry has an empty message, the text the
 * server sent is shown instead. Codes that are not in the table get a generic communication error
 * that includes the code.
 */
using UnityEngine;
using Core;
using Core.Base;
using Core.Scene;
using System;
using System.Collections.Generic;

/// <summary>
/// エラーメッセージを管理する。
/// </summary>
public class ControllerErrorFunction : MonoSingleton<ControllerErrorFunction> {

	#region メンバー変数

	/// <summary>
	/// One row of the table; an empty ErrorMessage means Check shows the server's message for that
	/// code.
	/// </summary>
	public class ErrorData
	{
		public int ErrorCode;
		public string ErrorMessage;

		
		public ErrorData( int code, string message  )
		{
			ErrorCode = code;
			ErrorMessage = message;
		}
	}
	
	/// <summary>
	/// エラーリスト
	/// </summary>
	private ErrorData[] ErrorTable = {
			// ユーザー系
			new ErrorData(30001,"無効な招待コードです。"),
			new ErrorData(30002,"既に登録済み招待コードです。"),
			new ErrorData(30003,"無効なシリアルコードです。"),
			new ErrorData(30004,"既に登録済みのシリアルコードです。"),
			new ErrorData(30005,"使用制限回数を超えたシリアルコードです。"),
			new ErrorData(30006,"連続誤入力のため、入力制限が発生しています。1時間ほどお待ちいただいた後、再入力をお願いします。"),
			new ErrorData(30007,"既に完了したチュートリアルです。"),
			new ErrorData(30008,"無効な引き継ぎコードです。"),
			new ErrorData(30009,"NGワードが含まれています。"),
			new ErrorData(30010,"既に完了した初期選択です。"),
			new ErrorData(30011,"不正日付形式です。"),
			new ErrorData(30012,"存在しない初期アバターIDです。"),
			new ErrorData(30013,"空の名前は使用出来ません。"),
			new ErrorData(30015,"存在しないユーザーIDです。"),
			//マスタ系
			new ErrorData(30500,"存在しないキャラクターIDです。"),
			//ガチャ系
			new ErrorData(31001,"存在しないガチャIDです。"),
			new ErrorData(31002,"不正なガチャ回数です。"),
			new ErrorData(31003,"スターが不足しています。\nミニゲームへ行きますか？"),
			new ErrorData(31004,"ジュエルが不足しています。\nショップへ行きますか？"),
			new ErrorData(31005,"終了したガチャキャンペーンです。"),
			// 衣装系
			new ErrorData(32001,"存在しないアバターIDです。"),
			new ErrorData(32002,"無効なアバター個数です。"),
			new ErrorData(32003,"既に装着したアバターです。"),

			// インテリア系
			new ErrorData(33001,"存在しないインテリアIDです。"),
			new ErrorData(33002,"無効なインテリア個数です。"),
			new ErrorData(33003,"既に配置したインテリアです。"),

			// アイテム系
			new ErrorData(34001,"存在しないアイテムIDです。"),
			new ErrorData(34002,"無効なアイテム個数です。"),

			// 課金系
			new ErrorData(35001,"スターが不足しています。\nミニゲームへ行きますか？"),
			new ErrorData(35002,"無効なユーザ署名です。\t"),
			new ErrorData(35003,"無効な課金ステータスです。"),
			new ErrorData(35004,"レシート検証に失敗しました。"),
			new ErrorData(35005,"重複した注文IDです。"),
			new ErrorData(35006,"無効なプロダクトIDです。"),
			new ErrorData(35007,"共有キー作成に失敗しました。"),
			new ErrorData(35008,"無効なレシート署名です。"),
			new ErrorData(35009,"APP STOREのレシート検証通信エラーが発生しました。"),
			// ストーリ系
			new ErrorData(36001,"無効なシナリオーIDです。"),
			new ErrorData(36002,"ストーリチケットが不足しています。"),
			new ErrorData(36003,"完結したシナリオです。"),
			new ErrorData(36004,"ストーリミッションが未クリアーです。"),
			new ErrorData(36005,"ストーリアバターミッションが未クリアーです。"),
			new ErrorData(36006,"ストーリゲームミッションが未クリアーです。"),
			new ErrorData(36007,"ストーリトークミッションが未クリアーです。"),
			// トーク系
			new ErrorData(37001,"無効なトークIDです。"),
			new ErrorData(37002,"無効なトーク対象(キャラクター)IDです。"),
			new ErrorData(37003,"トーク体力が不足しています。"),
			
			//アルバム系
			new ErrorData(38001,"存在しないアルバムIDです"),
			// ゲーム系
			new ErrorData(39001,"ゲーム体力が不足しています。"),
			// プレゼント系
			new ErrorData(39501,"無効なプレゼントIDです。"),
			// イベント系
			new ErrorData(39602,""),
			// ヘルプ系
			new ErrorData(40001,""),
			// その他(参照系)
			new ErrorData(50001,"エラーが発生しました。"),
			new ErrorData(60001,"エラーが発生しました。"),
			new ErrorData(60002,"エラーが発生しました。"),
			new ErrorData(70001,"リソース更新をしてください"),
			new ErrorData(80001,"エラーが発生しました。"),
			new ErrorData(80002,"エラーが発生しました。"),
			new ErrorData(80003,"エラーが発生しました。"),
			new ErrorData(80004,"エラーが発生しました。"),
			new ErrorData(80005,"エラーが発生しました。"),
			new ErrorData(90000,"")
		};

	/// <summary>
	/// Filled only by OnInitialize, so it must run before Check is called.
	/// </summary>
	List<ErrorData> ErrorLists;

	#endregion
	#region 本体処理
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void OnInitialize()
	{
		ErrorLists = new List<ErrorData>(ErrorTable);
	}
	
	
	/// <summary>
	/// エラーをチェックして、エラーコード違いであればリストからメッセージを発信する。
	/// </summary>
	public void Check( int errorCode, string errorMessage ) {

		//エラーコードのチェック
		if ( errorCode != 0 ) {
			// Find returns null when no entry has this code, which selects the generic popup
			// below; each code appears once in the table, so the first match is the only one.
			var errors = ErrorLists.Find( (ErrorData a) => {  
				return a.ErrorCode==errorCode;
			});
			
			if ( errors != null ) {
				UIPopupWindow.Type tempType = UIPopupWindow.Type.OK;
				UICommonButton.ButtonAction OKButtonAction = null;
				// Both codes carry the same "go to the mini game" question, so both get a
				// cancel/OK popup whose OK changes to the mini game top and tears down the current
				// scenes.
				if( errorCode == 31003 || errorCode == 35001 ) {
					tempType = UIPopupWindow.Type.CANCEL_OK;
					OKButtonAction = 
						() => {
						SceneManager.instance.ChangeScene( SceneList.eScene._MiniGame_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, 0 );
						return true;
					};
				} else if( errorCode == 31004 ) {
					tempType = UIPopupWindow.Type.CANCEL_OK;
					OKButtonAction = 
						() => {
						SceneManager.instance.ChangeScene( SceneList.eScene._ShopJewel, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, 0 );
						return true;
					};
				} else if( errorCode == 31005 ) {
					tempType = UIPopupWindow.Type.OK;
					OKButtonAction = 
						() => {
						SceneManager.instance.ChangeScene( SceneList.eScene._Gacha_Top, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, false, 0 );
						return true;
					};
				} else if( errorCode == 39602 ) {
					EventManager.instance.CheckEventPeriod( null );
					return;
				}
				string message = errors.ErrorMessage;
				
				// For example, 40001 and 90000 have empty table text, so the errorMessage that was
				// passed in is shown for them.
				if( string.IsNullOrEmpty( message ) ) {
					message = errorMessage;
				}
				
				UIPopupWindow.OpenTemplate( tempType, "エラー",
				                            message,
				                            null, OKButtonAction, null );
			} else {
				
				// An unknown code such as 12345 shows the fixed communication error text followed
				// by "ErrorCode:12345".
				UIPopupWindow.OpenTemplate( UIPopupWindow.Type.OK, "エラー",
				                      "通信エラーが発生しました。\n\nErrorCode:" + errorCode, null, null, null );
			}
		}
	}
	
	#endregion
}
