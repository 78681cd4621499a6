/*
 * Base for event scene managers that load their display texts from a text asset; subclasses call
 * InitText before indexing m_TextList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventSceneManagerBase : MonoBehaviour
{
	public TextAsset _text_asset;

	protected List<EventTextResource.EventSceneText> m_TextList;


	/// <summary>
	/// テキストデータの初期化
	/// </summary>
	public void InitText()
	{
		m_TextList = new List<EventTextResource.EventSceneText>();
		m_TextList = EventTextResource.GetEventText( _text_asset );
		if ( m_TextList == null || m_TextList.Count <= 0 )
		{
			Debug.LogError( "テキストがありません" );
		}
	}
}
