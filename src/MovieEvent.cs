/*
 * Routes movie-type events through the event opening scene. A play call checks the event's date
 * range, stores a PlayInfo as a scene parameter under MovieEvent, and switches to the opening
 * scene. That scene reads the parameter with GetMovieEventData, and ChangeNextScene pops it when
 * the movie ends. The highest movie id played is kept in CHash, so CheckPlayMovie only plays newer
 * ones.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Base;
using Core.Scene;

public static class MovieEvent {
    // EventOPのシーン
    const string SCENE_PARAM_NAME = "MovieEvent";

	// ムービー再生イベントの種別
	const int EVENT_TYPE_MOVIE = 29;

	//OPの動画再生フラグをリセット
	public static void ResetPlayFlag( )
	{
		CHash.Del( chash_key.TITLE_MOVIE_EVENTID );
	}

	/// <summary>
	/// 開始指定イベントより前のムービーを再生
	/// </summary>
	public static bool CheckPlayMovie( Action endAction = null ) {
		int lastId = CHash.Get<int>( chash_key.TITLE_MOVIE_EVENTID );
		List<CIMstEvent> events = DataControllerBase.GetMasterEvent( null, null );
		// The first in-range movie event with an id above the recorded one is played; events
		// outside their dates are skipped and the search continues.
		foreach( CIMstEvent eventData in events ) {
			if( eventData.type == EVENT_TYPE_MOVIE && eventData.id > lastId ) {
				if( PlayMovieSub( eventData, endAction ) ) {
					return true;
				}
			}
		}
		return false;
	}

    /// <summary>
    /// 指定イベント指定IDのムービーを再生
    /// </summary>
    /// <param name="eventId"></param>
	public static bool PlayMovie( int eventId, Action endAction = null ) {
        // Ids are compared modulo 10000, so a request for 120005 matches an event with id 30005,
        // since both give 5.
        eventId = eventId % 10000;
		List<CIMstEvent> events = DataControllerBase.GetMasterEvent( null, null );
		foreach( CIMstEvent eventData in events ) {
			if( eventData.type == EVENT_TYPE_MOVIE && ( eventData.id % 10000 ) == eventId ) {
				return PlayMovieSub( eventData, endAction );
			}
		}
		return false;
	}

	private static bool PlayMovieSub( CIMstEvent eventData, Action endAction ) {
		if( Drasavio.Mathematics.CheckDate( eventData.date_from, eventData.date_to ) == false ) {
			return false;
		}
		PlayInfo playInfo = new PlayInfo();
		playInfo.eventData = eventData;
		playInfo.endAction = endAction;
		// Without an end action, the scene the player can go back to is recorded so
		// ChangeNextScene can return there.
		if( endAction == null ) {
			playInfo.backScene = CachedMonoSingleton<SceneManager>.instance.GetBackableScene( CachedMonoSingleton<SceneManager>.instance.getNowScene().mSceneName );
		}
		CachedMonoSingleton<SceneManager>.instance.AddChangeSceneParam( SCENE_PARAM_NAME, playInfo );
		CachedMonoSingleton<SceneManager>.instance.ChangeScene( SceneList.eScene._EventOP, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0 );
		return true;
	}
	public static CIMstEvent GetMovieEventData() {
		PlayInfo param = null;
		if (!CachedMonoSingleton<SceneManager>.instance.GetChangeSceneParam<PlayInfo>(MovieEvent.SCENE_PARAM_NAME, ref param)) {
            return null;
        }
        return param.eventData;
    }
    public static void ClearMovieEventData() {
		CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam(MovieEvent.SCENE_PARAM_NAME);
    }

    public static bool ChangeNextScene() {
		PlayInfo playInfo = null;
		// Returns false when no movie is pending, letting callers fall back to their own
		// transition.
		if (!CachedMonoSingleton<SceneManager>.instance.PopChangeSceneParam<PlayInfo>(MovieEvent.SCENE_PARAM_NAME, ref playInfo)) {
            return false;
        }

		int lastId = CHash.Get<int>( chash_key.TITLE_MOVIE_EVENTID );
		// The recorded id only moves upward.
		if( playInfo.eventData.id > lastId ) {
			CHash.Del( chash_key.TITLE_MOVIE_EVENTID );
			CHash.Add( chash_key.TITLE_MOVIE_EVENTID, playInfo.eventData.id );
		}

		if( playInfo.endAction != null ) {
			playInfo.endAction();
		}
		else {
			CachedMonoSingleton<SceneManager>.instance.ChangeScene( playInfo.backScene, ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true, 0 );
		}
		return true;
	}

	private class PlayInfo {
		public CIMstEvent eventData;
		public Action endAction;
		public string backScene;
	}
}
