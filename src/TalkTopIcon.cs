/*
 * Sets up one talk icon: point counters, an attention mark and name balloon for a side story, and
 * a click handler that forwards to TalkTopManager. The side-story check runs inside the
 * getMainCharacter callback, so the mark and balloon can change after SetUp returns. IconUpdate
 * later hides them once the album is shown. ChaeckSideStoryActive reports whether the callback
 * turned them on.
 */
using UnityEngine;
using Core;
using Core.Base;
using UnityEngine.UI;
using System.Collections.Generic;

public class TalkTopIcon : MonoBehaviour {
	public Button uiButton;
	public Image FaceImage;
	private CIMstTalkDetail talkDetail;
	public GameObject MissionObject;
	public GameObject AttentionMark;

	/// <summary>
	/// Entry 0 is used when MissionObject is visible; entry 1 otherwise.
	/// </summary>
	private readonly Vector3[] m_balloon_pos = new Vector3[]
	{
		new Vector3(-25, 160, 0),
		new Vector3(-25, 135, 0)
	};

	public Image _Balloon;
	public Text _BalloonText;
	public UITalkNumberManager Counter;
	public UITalkNumberManager missionCounter;
	bool SideStoryFlg = false;
	UserStandResource.UserStandResourceData m_Data;
	
	public void SetUp( CIMstTalkDetail detail, int mission_point, int nowPoint, bool TalkTutorialFlg = false )
	{
		talkDetail = detail;
		Counter.SetCount( nowPoint );
		
		// The counter shows the points still needed, e.g. 10 - 7 = 3; at zero or below, the
		// counter and mission object are hidden.
		if( mission_point - nowPoint > 0 )
		{
			missionCounter.SetCount( mission_point - nowPoint );
			missionCounter.transform.parent.gameObject.SetActive( true );
			MissionObject.SetActive( true );
		}
		else
		{
			missionCounter.transform.parent.gameObject.SetActive( false );
			MissionObject.SetActive( false );
		}

        if (talkDetail.side_episode_id != 0)
        {
            CUser user = new CUser();
            user.getMainCharacter(this, (CIUserCharacter mainChara) =>
            {
                bool SideFlgChg = false;
                // The mark is shown when CheckSideStory is false and the album is not shown; the
                // tutorial flag forces it on for any side episode.
                if (!MonoSingleton<EpisodeManager>.instance.CheckSideStory(mainChara.id, talkDetail.side_episode_id))
				{
					if (!MonoSingleton<EpisodeManager>.instance.GetAlbumShow(talkDetail.side_episode_id))
						SideFlgChg = true;
				}

				if( TalkTutorialFlg )
				{
					if( detail.side_episode_id != 0 )
					{
						SideFlgChg = true;
					}
				}

				if( SideFlgChg )
				{
					AttentionMark.SetActive( true );
					SideStoryFlg = true;
					iTween.RotateTo (AttentionMark, iTween.Hash ("z", -10, "islocal", true, "EaseType", iTween.EaseType.easeInOutSine, "LoopType", iTween.LoopType.pingPong));
				
					// This replaces the mission count with the points still needed for the side
					// episode, and may reveal the counter that was hidden above.
					if( talkDetail.side_episode_point - nowPoint > 0 )
					{
						missionCounter.SetCount( talkDetail.side_episode_point - nowPoint );
						missionCounter.transform.parent.gameObject.SetActive( true );
					}
		
					_Balloon.gameObject.SetActive( true );

					m_Data = UserStandResource.GetUserStandData();
					// list[0] below assumes at least one side-story entry has this episode id.
					List<UserStandResource.UserStandResourceData.SideStory> list = m_Data.sidestory.FindAll(( UserStandResource.UserStandResourceData.SideStory a)
					                                                                                        =>
					                                                                                        {
						return ( a.episode_id == talkDetail.side_episode_id.ToString() );
					});

					if (MissionObject.activeInHierarchy)
					{
						_Balloon.transform.localPosition = m_balloon_pos[0];
					}
					else
					{
						_Balloon.transform.localPosition = m_balloon_pos[1];
					}

					// The balloon shows at most the first five characters of the name.
					_BalloonText.text =  list[0].name.Length > 5 ? list[0].name.Substring(0,5) : list[0].name;
				}else
				{
					_Balloon.gameObject.SetActive( false );
					AttentionMark.SetActive( false );
				}
			});
		}else
		{
			_Balloon.gameObject.SetActive( false );
			AttentionMark.SetActive( false );
		}
		// The listener captures this call's detail and point values.
		uiButton.onClick.AddListener (() => {
			MonoSingleton<TalkTopManager>.instance.OnClick (talkDetail,mission_point,nowPoint);
		});
	}


	/// <summary>
	/// 強制的にYESに変える.
	/// </summary>
	public void IconUpdate()
	{
		// This only hides the mark and balloon; it never shows them again.
		if( talkDetail.side_episode_id != 0 )
		{
			if (MonoSingleton<EpisodeManager>.instance.GetAlbumShow(talkDetail.side_episode_id))
			{
				_Balloon.gameObject.SetActive( false );
				AttentionMark.SetActive( false );
			}
		}
	}


	public bool ChaeckSideStoryActive()
	{
		return SideStoryFlg;
	}
}
