/*
 * Holds the three event menu buttons and lets callers attach click actions to them, or show and
 * hide them, chosen by enum value.
 */
using UnityEngine;
using System;

/// <summary>
/// このコンポーネントがアタッチされているTransform配下を
/// イベント用グローバルメニューとして認識して設定を行います
/// </summary>
public class UIEventGrobalMenu : MonoBehaviour
{
  public GameObject EventBtn;

  public UnityEngine.UI.Button EventTop;
  public UnityEngine.UI.Button EventMyPage;
  public UnityEngine.UI.Button Mypage;

  public enum EventBtnType
  {
    EventTop,
    EventMyPage,
    Mypage
  }

  /// <summary>
  /// Each call adds another listener and keeps the earlier ones, so two calls for the same type run
  /// both actions on a single click.
  /// </summary>
  public void SetAction( EventBtnType Type , Action Act )
  {
    switch( Type ) {
      case EventBtnType.EventTop:
        EventTop.onClick.AddListener( () =>{
          Act();
        } );
        break;
      case EventBtnType.EventMyPage:
        EventMyPage.onClick.AddListener( () =>{
          Act();
        } );
        break;
      case EventBtnType.Mypage:
        Mypage.onClick.AddListener( () =>{
          Act();
        } );
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Toggles the button's whole GameObject, so a hidden button also stops taking clicks.
  /// </summary>
  public void ChangeActive( EventBtnType Type , bool Active )
  {
    switch( Type ) {
      case EventBtnType.EventTop:
        EventTop.gameObject.SetActive( Active );
        break;
      case EventBtnType.EventMyPage:
        EventMyPage.gameObject.SetActive( Active );
        break;
      case EventBtnType.Mypage:
        Mypage.gameObject.SetActive( Active );
        break;
      default:
        break;
    }
  }
}
