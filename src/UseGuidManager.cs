/*
 * Plays one-time guide episodes and remembers which guides have run by storing a flag per guide in
 * CHash. GetCHashKey builds the keys and IsGuidEnd reads them, so StartGuid refuses to play a
 * guide twice. For ordinary guides, StartGuid looks up the episode in the list loaded at
 * initialization and asks the server to mark it cleared. Only then does it set the flag and start
 * the episode. Gacha guides set the flag and play at once. AllOpenFlag and AllDeleteFlag set or
 * remove the flags in bulk.
 */
using System.Collections.Generic; 
using Core.Extension;
using Core.Base;

public class UseGuidManager : MonoSingleton<UseGuidManager>
{
	private const string FLAG_NAME = "USER_GUID_{0}";
    public enum eGuidId
    {
        Talk        = 1,
        Game        = 2,
        AvaterMission = 3,
        Room        = 4,
        Still       = 5,
        Loginbonus  = 6,
        closet      = 7,
        Album       = 8,
        MessageBox  = 9,
        Shop        = 10,
        Item        = 11,
        Gacha       = 12,

    }

    
    /// <summary>
    /// Copied from the stand resource data in OnInitialize; StartGuid searches it by guide_id.
    /// </summary>
    List<UserStandResource.UserStandResourceData.GuideEpisodeId> episodeData;


	protected override void OnInitialize()
	{
        UserStandResource.UserStandResourceData userStandResourceData = UserStandResource.GetUserStandData();
        episodeData				= new List<UserStandResource.UserStandResourceData.GuideEpisodeId>( userStandResourceData.guide_episode_id );
	}

	/// <summary>
	/// Guidが終了しているか
	/// </summary>
	public bool IsGuidEnd( eGuidId guidId, int gachaId = -1 )
	{
		// A missing key and a stored 0 both count as not finished; SetHashKey always writes 1.
		if( CHash.isExistKey( GetCHashKey( guidId , gachaId )) == false || CHash.Get<int>( GetCHashKey( guidId , gachaId ) ) == 0 )
		{
			return false;
		}
		return true;
	}

	public string GetCHashKey( eGuidId guidId, int gachaId = -1 )
	{
		// Example: Gacha with gachaId 5 gives USER_GUID_12_5. Gacha without an id, and every other
		// guide, gives just USER_GUID_ plus the guide number.
		string key	= string.Format( FLAG_NAME, (int)guidId );
		if( guidId == eGuidId.Gacha ) {
			if( gachaId != -1 ) {
				key		+= "_" + gachaId;
			}
		}

		return key;
	}

    private void SetHashKey( eGuidId guidId, int gachaId = -1 )
    {
        CHash.Add( GetCHashKey( guidId , gachaId ) , 1);
    }


    /// <summary>
    /// Guidで指定エピソードを再生
    /// </summary>
    /// <param name="guidId">指定チュートリアルID</param>
    /// <param name="gatchaEpisodeId">ガチャのチュートリアル再生するエピソードID</param>
    /// <returns></returns>
    public bool StartGuid( eGuidId guidId, int gachaId = -1, string gatchaEpisodeId = "", bool waitSceneEffect = true)
    {
        if ( IsGuidEnd( guidId , gachaId ) )
        {
            return false;
        }

        //ガチャチュートリアル
        if( guidId == eGuidId.Gacha ) {
	        // A gacha guide needs a numeric episode id string; Convert.ToInt32 throws on a
	        // non-numeric one.
	        if( string.IsNullOrEmpty( gatchaEpisodeId ) ) {
		        return false;
	        }
	        // For gacha guides the flag is set before playback starts, not after a server reply as
	        // for the other guides.
	        SetHashKey(guidId, gachaId);
            Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum( System.Convert.ToInt32( gatchaEpisodeId ), SceneList.eScene._Gacha, 0, waitSceneEffect );
            return true;
        }


        // guide_id is compared after conversion to int. When no entry matches, StartGuid returns
        // false.
        UserStandResource.UserStandResourceData.GuideEpisodeId data	= episodeData.Find(a => System.Convert.ToInt32(a.guide_id) == (int)guidId );
        if (data != null)
        {
            SceneList.eScene nextScene = SceneList.eScene._MyPage;
            switch ((UseGuidManager.eGuidId)System.Convert.ToInt32(guidId))
            {
                case eGuidId.Talk:
                    nextScene = SceneList.eScene._StoryMission;
                    break;
                case eGuidId.Game:
                    nextScene = SceneList.eScene._MiniGame_Top;
                    break;
                case eGuidId.AvaterMission:
                    nextScene = SceneList.eScene._StoryMission;
                    break;
                case eGuidId.Room:
                    nextScene = SceneList.eScene._Room;
                    break;
                case eGuidId.Still:
                    nextScene = SceneList.eScene._MyPage;
                    break;
                case eGuidId.Loginbonus:
                    // The login bonus guide returns to the event My Page when the last scene was
                    // an event.
                    if (Core.Base.CachedMonoSingleton<EventManager>.instance.IsLastSceneEvent())
					{
                        nextScene = SceneList.eScene._EventMyPage;
					}
					else
					{
                        nextScene = SceneList.eScene._MyPage;
					}
                    break;
                case UseGuidManager.eGuidId.closet:
                    nextScene = SceneList.eScene._closet;
                    break;
                case UseGuidManager.eGuidId.Album:
                    nextScene = SceneList.eScene._Album;
                    break;
                case eGuidId.MessageBox:
                    nextScene = SceneList.eScene._Present;
                    break;
                case eGuidId.Shop:
                    nextScene = SceneList.eScene._Shop;
                    break;
				case eGuidId.Item:
	                nextScene = SceneList.eScene._Item;
	                break;
                default:
                    nextScene = SceneList.eScene._MyPage;
                    break;
            }

            // 全部読むとチュートリアル終わり
            CUser user			= new CUser();
            // The server call is asynchronous, so StartGuid returns true at once. The flag and
            // playback happen only if setResult is true, so a failed call leaves the guide
            // replayable.
            user.setGuideClear( this, System.Convert.ToInt32( data.episode_id ), (setResult) => 
            {
               	if ( setResult ) {
    	            SetHashKey(guidId);
                   	MonoSingleton<EpisodeManager>.instance.StartAlbum( System.Convert.ToInt32( data.episode_id ), nextScene, 0, waitSceneEffect );
               	}
            });
            return true;
        }
        return false;
    }
    /// <summary>
    /// 指定エピソードを開始する(チュートリアルの場合ユーザーからチュートリアルはじまり消す)
    /// </summary>
    public void StartGuidFromId(int EpisodeId,SceneList.eScene NextScene ,int EventId = 0)
    {
        CAlbum cAlbum = new CAlbum();
        // If AlbumResult is true the episode starts at once. Otherwise the guide is first marked
        // cleared on the server and starts only if that succeeds.
        cAlbum.CheckUserAlbum(this, 4, EpisodeId, delegate(bool AlbumResult) {
            if (AlbumResult)
            {
				Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum( EpisodeId, NextScene, EventId);
            }else{

                CUser player = new CUser();
                player.setGuideClear(this, EpisodeId, (setResult) =>
                {
					if ( setResult ) {
						Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum( EpisodeId, NextScene, EventId);
					}
				});
            }
        });
    }

    

    /// <summary>
    /// 強制的にすべてのチュートリアルを開放
    /// </summary>
    public void AllOpenFlag()
    {
        
        int typeNum		= EnumExtension.GetEnumNum<eGuidId>();

        for ( int i=0; i<typeNum; i++)
        {
            // Visits indices 1 up to the number of eGuidId members. Keys use gachaId -1, so
            // per-gacha keys such as USER_GUID_12_5 are neither set here nor removed by
            // AllDeleteFlag.
            SetHashKey( EnumExtension.IndexToEnum<eGuidId>( i + 1 ) );
        }
    }
    /// <summary>
    /// すべてのチュートリアルをリセット
    /// </summary>
    public void AllDeleteFlag()
    {
        

        int typeNum		= EnumExtension.GetEnumNum<eGuidId>();

        for( int i=0; i<typeNum; i++)
        {
            CHash.Del( GetCHashKey( EnumExtension.IndexToEnum<eGuidId>( i + 1 ) ) );
        }
    }
}
