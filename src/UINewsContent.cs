/*
 * Renders one entry in a news list on behalf of a UINewsTop owner. Setup fills a full entry's
 * title, date, type icon and optional banner, while SetupBanner only puts a sprite on the board
 * image. A bit mask records which groups the entry belongs to. A tap plays a sound and hands the
 * entry back to the owner to open its detail.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UINewsContent : MonoBehaviour
{
    /// <summary>
    /// Assigned by either setup method; it must be set before GetInformationTypeIcon and
    /// PushContent use it.
    /// </summary>
    private UINewsTop				mNewsTop;			// トップ
	private Transform				mNewIcon;			// 未読アイコン
	private Image					mBanner;			// バナー
	/// <summary>
	/// Holds one bit per group id, with ids reduced to 0..31.
	/// </summary>
	private int						mGroupFlag;			// グループフラグ

	public CIMstInformation NewsInfo {
		get; private set;
	}

	public RectTransform rectTransform {
		get; private set;
	}

    public void Setup( UINewsTop newsTop, CIMstInformation info, Sprite banner = null )
    {
		IsBannerOnly	= false;

		mNewsTop		= newsTop;
		NewsInfo		= info;

		rectTransform	= GetComponent<RectTransform>();

		// ボードセットアップ
		Transform board	= transform.Find( "board" );

		// Any <br> markup in the title becomes a line break in the Text.
		board.Find( "textTitle" ).GetComponent<Text>().text	= NewsInfo.title.Replace( "<br>", "\n" );
		// DateTime.Parse uses the current culture and throws on unparsable input. Only the year,
		// month and day are shown.
		board.Find( "textDate" ).GetComponent<Text>().text	= DateTime.Parse( NewsInfo.date_from ).ToString( "yyyy-MM-dd" );

		board.Find( "icon" ).GetComponent<Image>().sprite	= GetInformationTypeIcon( NewsInfo.type );
		// Can be null if the child is missing; SetNewIcon then does nothing.
		mNewIcon											= board.Find( "icon/new" );

		if( banner != null ) {
			mBanner											= board.Find( "banner" ).GetComponent<Image>();
			if( mBanner != null ) {
				mBanner.sprite								= banner;
				mBanner.gameObject.SetActive( true );

				LayoutElement l								= GetComponent<LayoutElement>();
				// Grows the row to fit the banner; calling Setup again on the same object adds
				// another 144.
				l.minHeight									+= 144;
			}
		}
    }


	public void SetupBanner( UINewsTop newsTop, CIMstInformation info, Sprite banner )
	{
		IsBannerOnly	= true;

		mNewsTop		= newsTop;
		NewsInfo		= info;

		rectTransform	= GetComponent<RectTransform>();

		// In banner-only mode the board image itself is the banner. No new icon is looked up, so
		// SetNewIcon has no effect.
		mBanner			= transform.Find( "board" ).GetComponent<Image>();
		if( mBanner != null ) {
			mBanner.sprite		= banner;
		}
	}


	public bool IsBannerOnly {
		get; private set;
	}


	public Sprite BannerSprite {
		get { return( mBanner != null )? mBanner.sprite : null; }
	}


	/// <summary>
	/// 未読の場合は "NEW" アイコンを表示する
	/// </summary>
	public void SetNewIcon( bool show )
	{
		if( mNewIcon != null ) {
			mNewIcon.gameObject.SetActive( show );
		}
	}

	/// <summary>
	/// 自己のグループを指定する
	/// </summary>
	public void SetGroup( int groupId )
	{
		// Example: groupId 3 sets bit 8 (value 8), and groupId 35 maps to the same bit because of
		// the & 31 mask.
		mGroupFlag	|= ( 1 << ( groupId & 31 ));
	}


	/// <summary>
	/// 指定のグループビットを解除
	/// </summary>
	public void UnsetGroup( int groupId )
	{
		mGroupFlag	&= ~( 1 << ( groupId & 31 ));
	}


	/// <summary>
	/// 指定のグループに所属しているか？
	/// </summary>
	public bool IsGroup( int groupId )
	{
		// C# masks an int shift count to its low five bits, so this matches the & 31 in SetGroup.
		return( ( mGroupFlag & ( 1 << groupId ) ) != 0 );
	}


	public void PushContent()
	{
		Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay( SEID.BUTTON_OK );

		mNewsTop.OpenNewsDetail( this, NewsInfo );
	}


	private Sprite GetInformationTypeIcon( int type )
    {
        // Types outside the switch keep the notice icon; several types share the event icon.
        Core.Atlas.AtlasTable._Common.ecommon typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_oshirase;
        switch( (information_type)type )
        {
            //お知らせ
            case information_type.MESSAGE: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_oshirase; break;
            //ニュース
            case information_type.NEWS: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_oshirase; break;
            //重要
            case information_type.IMPORTANT: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_jyuyou; break;
            //メンテナンス
            case information_type.MAINTENANCE: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_mente; break;
            //ガチャ
            case information_type.GACHA: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_event; break;
            //イベント
            case information_type.EVENT: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_event; break;
            //アップデート
            case information_type.UPDATE: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_update; break;
            //キャンペーン
            case information_type.CAMPAIGN: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_event; break;
            //不具合
            case information_type.BUG: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_fuguai; break;
            //予告
            case information_type.NOTICE: typeIcons = Core.Atlas.AtlasTable._Common.ecommon.news_icon_yokoku; break;
        }

        return mNewsTop.GetCommonSprite( typeIcons );
    }
}
