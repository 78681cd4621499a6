/*
 * Drives the use of one item from the item list. OnclickButton runs through
 * ItemListManager.MainAction. OnClick then picks a cap by effect type and calls DialPopMake, which
 * builds the confirmation popup with a count dial and hands the chosen count to an item_btn_use on
 * DummyBase. For effect type 4 outside a talk mission, OnClick first builds a character list.
 * WaitMakePop waits for its icons, opens it, and uses SetFriendly to copy this button's state into
 * each row's own item_btn_select, so OnClickFriendly can open the dial for that character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.EventSystems;

public class item_btn_select : MonoBehaviour , IPointerDownHandler , IPointerUpHandler
{
	/// <summary>
	/// アイテムの最大使用数
	/// </summary>
	private const int UseItemCountLimit = 99;
	private string Statusword = string.Empty;
	private string Doword = string.Empty;
	private string Name = string.Empty;

	public UseItemUI SelectItemUIPrefab;
	public UseItemUI UseItemUIPrefab;
	public UseItemUI FriendlyItemPrefab;
	private CIUserItem ItemStatus;
	/// <summary>
	/// Current value of the stat the item raises. DialPopMake overwrites it with a character's talk
	/// points when it is given a nonzero Id.
	/// </summary>
	private int Status;
	private int StoryVitality;
	private int GameVitality;
	private int TalkVitality;
	public GameObject DummyBase;
	/// <summary>
	/// Held count, taken from ItemStatus.value in OnClick or passed in by SetFriendly. It caps the
	/// dial.
	/// </summary>
	private int Have = 0;
	private ItemListManager ItemListM;
	/// <summary>
	/// Set when the main character's talk mission still needs points. It switches the dial popup to
	/// the character layout and sets its height to 700.
	/// </summary>
	private bool MissionModeFlg;
	void Start()
	{
		// ItemListM is found here only in this scene. Elsewhere it comes from OnClick's argument
		// or from SetFriendly.
		if (Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().name == ("07_Item"))
		{
			ItemListM = GameObject.Find ("ScrollBase").GetComponent<ItemListManager> ();
		}
	}

	public void OnclickButton()
	{
		ItemListM.MainAction(()=>{
			// Type 8 items check the monthly ticket first. A true result shows the notice instead
			// of the dial.
			if(ItemStatus.effect_type == 8)
			{
				Core.Base.MonoSingleton<PurchaseManager>.instance.CheckMonthlyFee(store_type.MONTHLY_FEE_TICKET, (result)=>
				{
				   if (result)//結果OK==決済は日付切り替えorモンスリー解約で解除となる
				   {
						MessageStoryFree();
					}
					else
					{
						OnClick();
					}
				});
			}
			else
			{
				OnClick();
			}
		});
	}
	/// <summary>
	/// 本編ストーリーチケットFREEコースの購入の場合は警告表示を行い、
	/// OKならアイテムを使用せず、ストーリーを進める
	/// NGなら何もしない
	/// </summary>
	private void MessageStoryFree()
	{
		UIPopupWindow w = UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CLOSE, "アイテム使用エラー", "『本編ストーリーチケットFREEコース』購入中のため、ストーリーチケットは使用せずストーリーを読み進めることができます。");
		/// Okボタン押下時の処理
		w.OnOpenAction += ()=>{
			ItemListM.ActionOk();
		};
	}


	/// <summary>
	/// The ending check comes first and returns before Name, Have or ItemListM change. A non-null
	/// ItemList replaces ItemListM before any branch uses it.
	/// </summary>
	public void OnClick(ItemListManager ItemList = null)
	{
		// ラブ度増加アイテムをクリアしたストーリーに使おうとした場合の警告表示
		if(ItemStatus.effect_type == 3 && Core.Base.MonoSingleton<EpisodeManager>.instance.IsEnding(0))
		{
			UIPopupWindow.OpenTemplate( UIPopupWindow.Type.CLOSE, "ラブ度Upアイテム", "ラブ度Upアイテムはエンディング後に使用することは出来ません。");
			return;
		}

		Name = ItemStatus.name;
		Have = ItemStatus.value;

		if ( ItemList != null )	ItemListM = ItemList;

		// Type 4 goes straight to the dial for the main character while that character's mission
		// still needs points. Otherwise it lists every character's talk points so the user can
		// pick one.
		if ( ItemStatus.effect_type == 4 )
		{
			if ( ItemListM.CheckTalkMission () && ItemListM.GetPointToClear () > 0 )
			{
				MissionModeFlg = true;
				FriendlyId = ItemListM.MainCharacter;
				DialPopMake ( ItemListM , Have , ItemListM.MainCharacter );
			}
			else
			{
				Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.ShowConnecting();
				//ダミー削除
				if ( DummyBase.transform.childCount > 0 )
				{
					// DestroyImmediate removes the previous child of DummyBase before the new
					// clone is parented there.
					DestroyImmediate( DummyBase.transform.GetChild( 0 ).gameObject );
				}
				UseItemUI FriendlyItem = Instantiate( FriendlyItemPrefab ) as UseItemUI;
				FriendlyItem.transform.SetParent(DummyBase.transform, false);
				FriendlyItem.transform.FindChild ( "Text" ).gameObject.SetActive ( false );


				RectTransform StatusBase = FriendlyItem.transform.FindChild ( "StatusBase" ).GetComponent<RectTransform>();
				// This local shadows the Status field. It is a template row, cloned once per
				// TalkPointList entry and destroyed after the loop so only the clones remain.
				GameObject Status = StatusBase.transform.FindChild ( "Status" ).gameObject;

				ItemListM.TalkPointList.ForEach ( (talkPoint) =>
				{
					GameObject StatusobjB = Instantiate ( Status ) as GameObject;
					StatusobjB.transform.FindChild ( "FriendlyPoint" ).GetComponent<Text> ().text = talkPoint.talk_point.ToString ();
					StatusobjB.transform.FindChild ( "Name" ).GetComponent<Text> ().text = ItemListM.CharacterNameList [ talkPoint.character_id ];
					StatusobjB.transform.SetParent( StatusBase, false);
					StatusobjB.transform.FindChild ( "Icon/Mission" ).gameObject.SetActive ( false );
					StatusobjB.transform.FindChild ( "Icon/AttentionMark" ).gameObject.SetActive ( false );

					// Only the main character's row gets the mission icon. The hint text appears
					// only while points remain.
					if ( ItemListM.MainCharacter == talkPoint.character_id && ItemListM.CheckTalkMission())
					{
						StatusobjB.transform.FindChild ( "Icon/Mission" ).gameObject.SetActive ( true );
						int missioncount = ItemListM.GetPointToClear ();
						Debug.Log ( "ToClearPoint : " + missioncount );
						if ( missioncount > 0 )
						{
							FriendlyItem.transform.FindChild ( "Text" ).GetComponent<Text> ().text = string.Format( "ミッションクリアまで{0}ポイントです。", missioncount );
							FriendlyItem.transform.FindChild ( "Text" ).gameObject.SetActive ( true );
						}
					}

					if ( ItemListM.CheckSideStoryId ( talkPoint.character_id ) )
					{
						StatusobjB.transform.FindChild ( "Icon/AttentionMark" ).gameObject.SetActive ( true );
					}

					// Icons are counted by GetIconCount, and WaitMakePop polls that count.
					ItemListM.GetCharacterIcon( StatusobjB.transform.FindChild ( "Icon/Face" ).GetComponent<Image> () , talkPoint.character_id);
				});

				DestroyImmediate ( Status );

				// キャラアイコンがロードされる前にポップアップが開くのを防ぐ
				StartCoroutine( WaitMakePop(FriendlyItem , ItemListM) );
			}
		}
		else if ( ItemStatus.effect_type == 3 )
		{
			// The cap is the room left below LimitLovePoint. For example, a limit of 100 and
			// Status 97 allow 3 before the Have and 99 caps apply. At or over the limit, a limit
			// of 0 takes the cannot-use layout.
			int MaxLove = ItemListM.LimitLovePoint - Status;

			if ( Status >= ItemListM.LimitLovePoint )
			{
				DialPopMake( ItemListM , 0 , 0 );
			}
			else
			{
				DialPopMake( ItemListM , MaxLove );
			}
		}
		else if ( ItemStatus.effect_type == 5 )
		{
			// Same rule as love points, using LimitGamePoint.
			int MaxGame = ItemListM.LimitGamePoint - Status;

			if ( Status >= ItemListM.LimitGamePoint )
			{
				DialPopMake( ItemListM , 0 , 0 );
			}
			else
			{
				DialPopMake( ItemListM , MaxGame );
			}
		}
		else if ( ItemStatus.effect_type == 8 )
		{
			// Vitality items cap at 5 minus the current value, so StoryVitality 2 allows 3. A
			// value of 5 or more gives a limit of 0 or below, which takes the cannot-use branch.
			int MaxVitality = 5 - StoryVitality;

			{
				DialPopMake ( ItemListM , MaxVitality );
			}
		}
		else if ( ItemStatus.effect_type == 2 )
		{
			int MaxVitality = 5 - GameVitality;
			{
				DialPopMake ( ItemListM , MaxVitality );
			}
		}
		else if ( ItemStatus.effect_type == 1 )
		{
			int MaxVitality = 5 - TalkVitality;
			{
				DialPopMake ( ItemListM , MaxVitality );
			}
		}
		else if ( ItemStatus.effect_type == 9 )
		{
			int MaxVitality = 5 - Status;
			{
				DialPopMake ( ItemListM , MaxVitality );
			}
		}
	}

	IEnumerator WaitMakePop( UseItemUI FriendlyItem , ItemListManager ItemList )
	{
		// Waits one frame per pass until every character icon is counted, then hides the
		// connecting indicator and opens the popup.
		while ( ItemList.GetIconCount () < ItemList.TalkPointList.Count )
		{
			yield return null;
		}
		Core.Base.CachedMonoSingleton<Core.Scene.SceneAccessoryManager>.instance.HideConnecting();
		// Cancel runs UpdateAction only when EndAction is also set, then runs EndAction. Returning
		// true closes the popup.
		var content = UIPopupWindow.OpenTemplate ( UIPopupWindow.Type.CANCEL , "アイテム使用確認" , string.Empty , FriendlyItem ,null, new UICommonButton.ButtonAction(()=>{
						if ( ItemListM.EndAction != null )
						{
							if ( ItemListM.UpdateAction != null )	ItemListM.UpdateAction ();
							ItemListM.EndAction ();
						}
			return true;} ) );
			/// Okボタン押下時の処理
			content.OnOpenAction += ()=>{
				ItemListM.ActionOk();
			};
		
		// The path must match the name the FriendlyItem clone has inside the popup, including both
		// clone suffixes.
		Transform StatusBaseContent = content.transform.FindChild ( "ContentRoot/FriendlyItem(Clone)(Clone)/StatusBase" );

		// Child i is taken to be the row built for TalkPointList[i], since the template row was
		// removed with DestroyImmediate.
		for ( int i = 0 ; i < StatusBaseContent.childCount ; i++ )
		{
			Transform UseBtn = StatusBaseContent.GetChild ( i ).FindChild ( "Btn_Use" );
			UseBtn.GetComponent<item_btn_select>().SetFriendly ( SelectItemUIPrefab , Have , Name , ItemList.TalkPointList[i].character_id , ItemStatus , Doword , UseItemUIPrefab , Statusword , ItemListM , DummyBase );
			// Each row's button also closes this list popup.
			UseBtn.GetComponent<Button> ().onClick.AddListener ( () => 
			{
				content.Close ();
			});
		}
	}

	/// <summary>
	/// Builds the count-select popup. A nonzero Id loads that character's talk points into Status.
	/// The limit is then clamped to Have and to 99: a limit of 3 with Have 10 stays 3, and 150 with
	/// Have 200 becomes 99. A limit of 1 or more gives a dial and a use button. A limit of 0 or
	/// less removes the dial and shows the cannot-use message.
	/// </summary>
	public void DialPopMake( ItemListManager ItemList , int Limit , int Id = 0 )
	{
		//フレンドリィポイントがあった場合の処理
		int ToClearPoint = 0;
		if ( Id != 0 )
		{
			// An Id that is not in TalkPointList makes Find return null, and this line then
			// throws.
			Status = ItemList.TalkPointList.Find ( ( Point ) => { return Point.character_id == Id; } ).talk_point;
			// クリアまで何P必要か計算もここでやる
			if ( ItemList.MainCharacter == Id )
			{
				ToClearPoint = ItemList.GetPointToClear ();
			}
		}

		//99を超えた場合の処理
		if ( Have < Limit )	Limit = Have;
		if ( Limit > UseItemCountLimit ) { Limit = UseItemCountLimit; }

		UseItemUI SelectItem = Instantiate ( SelectItemUIPrefab ) as UseItemUI;
		// The template's own Txt_Dial is the first entry, so the clones are labeled from 2 up to
		// Limit.
		int dial_num = 2;
		int dial_addnum = Limit - 1;
		// 600 with a dial and 500 without, unless mission mode sets 700. This is set on the clone
		// before OpenTemplate receives it.
		if ( dial_addnum >= 0 )
		{
			SelectItem.Height = 600;
		}
		else
		{
			SelectItem.Height = 500;
		}
		if ( MissionModeFlg ) SelectItem.Height = 700.0f;
		var content = UIPopupWindow.OpenTemplate ( UIPopupWindow.Type.CANCEL , "アイテム使用確認" , string.Empty , SelectItem ,null, new UICommonButton.ButtonAction(()=>{
			if ( ItemListM.UpdateAction != null	)	ItemListM.UpdateAction ();
			if ( ItemListM.EndAction != null )	ItemListM.EndAction ();
			return true;} ) );

		// The content's name inside the popup. GetDialNum and the cannot-use branch find it across
		// the scene by this name.
		string base_path = "UseItemBase(Clone)(Clone)";

		UseItemUI Select = content.transform.FindChild ( "ContentRoot/"+base_path ).GetComponent<UseItemUI>();
		// SetUseItem must come before AddItemTypeText, which appends rows, and before AddObject,
		// which creates them.
		Select.SetUseItem ( Name , Have , Status , ItemStatus.effect_type , Statusword , ItemStatus.description , ToClearPoint );
		AddItemTypeText ( Select , ItemStatus.effect_type );
		Select.AddObject ();
		
		Destroy ( SelectItem.gameObject );

		/// Okボタン押下時の処理
		content.OnOpenAction += ()=>{
				ItemListM.ActionOk();
		};
		//ボタンがある場合の処理      
		Destroy ( SelectItem.gameObject );

		if ( dial_addnum >= 0 )
		{
			DialRect rect = content.transform.FindChild (
				"ContentRoot/" + base_path + "/Dial/Dial" ).GetComponent<DialRect>();

			rect.OnHorizontalChange += () =>
			{
				Core.Base.MonoSingleton<Core.Sound.SoundManager>.instance.sePlay(SEID.touch_move);
				// HorizontalId starts at zero. Values giving a count below 1 or above Limit+1 are
				// ignored.
				int select_num = rect.HorizontalId + 1;
				int item_num = ItemStatus.value;
				if ( select_num <= 0 || Limit + 1 < select_num )
				{
					return;
				}
				// Both calls write into the dial row. The second, based on the dial index,
				// supplies the text that remains.
				content.transform.FindChild( "ContentRoot/"+base_path ).GetComponent<UseItemUI>().TextUpdate ( ListUpdate( GetDialNum( Limit ) , ItemStatus) );
				content.transform.FindChild( "ContentRoot/"+base_path ).GetComponent<UseItemUI>().TextUpdate ( ListUpdate( select_num , ItemStatus) );
			};

			if ( MissionModeFlg )
			{
				content.transform.FindChild ( "ContentRoot/" + base_path + "/IconBase" ).gameObject.SetActive ( false );
				content.transform.FindChild ( "ContentRoot/" + base_path + "/CharaBase" ).gameObject.SetActive ( true );
				content.transform.FindChild ( "ContentRoot/" + base_path + "/CharaBase/CharaIcon" ).GetComponent<UnityEngine.UI.Image>().sprite = ItemListM.GetCharaImage ();
				content.transform.FindChild ( "ContentRoot/" + base_path + "/CharaBase/Txt_Message1" ).GetComponent<Text> ().text = ItemListM.CharacterNameList[ItemListM.MainCharacter] + "の親密度が上昇します。";
			}
			else
			{
				content.transform.FindChild ( "ContentRoot/" + base_path + "/IconBase" ).gameObject.SetActive ( true );
				content.transform.FindChild ( "ContentRoot/" + base_path + "/CharaBase" ).gameObject.SetActive ( false );
				ItemListM.GetSprite ( content.transform.FindChild ( "ContentRoot/" + base_path + "/IconBase/ItemIcon" ).GetComponent<UnityEngine.UI.Image> () , ItemStatus.id , ItemStatus.effect_type );
			}
			// The use itself goes through the item_btn_use on DummyBase, which is given the item,
			// the message and the result popup prefab.
			item_btn_use UseItemAdd = DummyBase.gameObject.GetComponent<item_btn_use>();

			if ( ItemStatus.effect_type == 4 )
			{
				// Builds the result message from the master character record whose id matches Id.
				CIMstCharacter chara = DataControllerBase.GetMasterCharacter( this, null ).Find( ( character ) => { return character.id == Id; } );
				string CharaName = chara.last_name + chara.first_name;
				Doword = CharaName + "との親密度が上昇しました";
			}

			UseItemAdd.SetStatus ( ItemStatus , Doword , UseItemUIPrefab , ItemListM );

			GameObject DialBase = content.transform.FindChild (
				"ContentRoot/" + base_path + "/Dial/Dial/Content/Txt_Dial" ).gameObject;
			GameObject Dialobj = DialBase.transform.parent.gameObject;
			
			for( int i = 0 ; i < dial_addnum ; i ++ )
			{
				GameObject Contentobj = Instantiate ( DialBase ) as GameObject;
				Contentobj.transform.SetParent(Dialobj.transform);;
				Contentobj.transform.GetComponent<UnityEngine.UI.Text>().text = dial_num.ToString();
				Contentobj.transform.localScale = Vector2.one;
				Contentobj.transform.localPosition = Vector2.zero;
				dial_num += 1;
			}

			content.addButton ( "使用する", Core.Atlas.AtlasTable._Common.ecommon.common_btn_m_red, 0, 0, 
				new UICommonButton.ButtonAction(()=>{
				// The count used is read back from the dial's scroll position by GetDialNum, not
				// taken from the last HorizontalId.
				UseItemAdd.OnClick (Id , GetDialNum ( Limit ) ,Statusword, Status  );
				/// Okボタン押下時の処理
				return true; // return trueでPOPUPが閉じる
			} ));
		}
		else
		{

			// Found by name across the scene. If several match, whichever one Find returns is
			// used.
			GameObject UseItemObj = GameObject.Find ( base_path );
			Transform DialBase = UseItemObj.transform.FindChild ( "Dial" );
			// Removing the dial at once keeps it out of the height sum below.
			DestroyImmediate ( DialBase.gameObject );

			Text MessageText = UseItemObj.transform.FindChild ( "Txt_Message2" ).GetComponent<UnityEngine.UI.Text> ();
			MessageText.text = "このアイテムを使用することはできません";
			ItemList.GetSprite ( content.transform.FindChild ( "ContentRoot/" + base_path + "/IconBase/ItemIcon" ).GetComponent<UnityEngine.UI.Image> () , ItemStatus.id , ItemStatus.effect_type );
		}

		float addpos = 0;

		// Height becomes the sum of the min heights of the active direct children. Each active
		// child needs a LayoutElement.
		for ( int obj_num = 0 ; obj_num < Select.transform.childCount ; obj_num++ )
		{
			if ( Select.transform.GetChild ( obj_num ).gameObject.activeSelf )	addpos += Select.transform.GetChild ( obj_num ).GetComponent<LayoutElement> ().minHeight;
		}
		Select.Height = addpos;
	}

	
	/// <summary>
	/// Converts the dial content's x offset into a count, using 60 per entry and a 30 offset. For
	/// example, x = -150 gives (-180)/60 = -3, so the count is 4. The result is clamped to Limit,
	/// or else to the held value, or else raised to 1; only one clamp applies per call.
	/// </summary>
	int GetDialNum( int Limit )
	{
		string base_path = "UseItemBase(Clone)(Clone)";
		GameObject PopObj = GameObject.Find( base_path );
		GameObject DialBase = PopObj.transform.FindChild ( "Dial/Dial/Content" ).gameObject;
		RectTransform RectC = DialBase.transform.GetComponent<RectTransform>();
		float StartPos = RectC.anchoredPosition.x;
		int CurrentId = ( (int)StartPos - 30 ) / 60;
		int dialNum = CurrentId * -1 + 1;
		if ( dialNum > Limit ) dialNum = Limit;
		else if ( dialNum > ItemStatus.value )	dialNum = ItemStatus.value;
		else if ( dialNum <= 0 ) dialNum = 1;
		return dialNum;
	}

	/// <summary>
	/// Only CHARA_POINT adds rows: the side-story requirement when one applies, the mission
	/// requirement in mission mode, and the after-use value for one item, flagged as the dial row.
	/// </summary>
	void AddItemTypeText( UseItemUI popup , int effect_type )
	{
		int point = 0;
		string title = string.Empty;
		switch ( effect_type )
		{
			case ( int )ITEM_TYPE.STORY_VITA:
			break;
			case ( int )ITEM_TYPE.GAME_VITA:
			break;
			case ( int )ITEM_TYPE.LOVE_POINT:
			break;
			case ( int )ITEM_TYPE.CHARA_POINT:
				point = 0;
				title = string.Empty;
				// 必要な親密度
				if ( ItemListM.CheckSideStoryId ( FriendlyId ) )
				{
					point = ItemListM.GetRestSideStoryPoint ( FriendlyId );
					title = "カレ目線ストーリーに\n必要な親密度".Replace ( "\n" , string.Empty );
					popup.AddParam ( title , point.ToString () );
				}
				if ( MissionModeFlg )
				{
					title = string.Format ( "Missionに必要な{0}" , "親密度" );
					point = ItemListM.GetPointTalkMission ();
					popup.AddParam ( title , point.ToString () );
				}
				// 使用後の親密度
				title = string.Format ( "使用後の{0}" , "親密度" );
				point = ItemStatus.effect_value + Status;
				popup.AddParam ( title , point.ToString () ,true ,  true);
			break;
			case ( int )ITEM_TYPE.CHOCO:
			break;
			case ( int )ITEM_TYPE.EPISODE:
			break;
			case ( int )ITEM_TYPE.BIRTH_DAY_LEVEL:
			break;
			case ( int )ITEM_TYPE.ALL_AP:
			break;
			case ( int )ITEM_TYPE.ALL_VITA:
			break;
		}
	}


	/// <summary>
	/// For CHARA_POINT returns Status plus Limit times effect_value, so 40 + 3×5 gives "55". Other
	/// types return an empty string.
	/// </summary>
	string ListUpdate( int Limit , CIUserItem item )
	{
		string ItemRetType = string.Empty;
		switch ( item.effect_type )
		{
			case ( int )ITEM_TYPE.STORY_VITA:
			break;
			case ( int )ITEM_TYPE.GAME_VITA:
			break;
			case ( int )ITEM_TYPE.LOVE_POINT:
			break;
			case ( int )ITEM_TYPE.CHARA_POINT:
				int pointAfterUse = GetDialNum ( Limit );
				pointAfterUse = Status + ( Limit * item.effect_value );
				ItemRetType = pointAfterUse.ToString ();
			break;
			case ( int )ITEM_TYPE.CHOCO:
			break;
			case ( int )ITEM_TYPE.EPISODE:
			break;
			case ( int )ITEM_TYPE.BIRTH_DAY_LEVEL:
			break;
			case ( int )ITEM_TYPE.ALL_AP:
			break;
			case ( int )ITEM_TYPE.ALL_VITA:
			break;
		}
		return ItemRetType;
	}

	/// <summary>
	/// Runs on a character row's own copy, so it uses the Have, ItemListM and FriendlyId stored by
	/// SetFriendly. Have is passed as the limit.
	/// </summary>
	public void OnClickFriendly()
	{
		Debug.Log ( "OnClickFriendly : " + FriendlyId );
		DialPopMake ( ItemListM , Have , FriendlyId );
	}

	int FriendlyId;
	/// <summary>
	/// Copies the list popup's state into a row button. Status and the vitality fields are not
	/// copied; DialPopMake refills Status from FriendlyId.
	/// </summary>
	public void SetFriendly( UseItemUI SelectItemUIPrefab , int Have , string Name , int CharacterId , CIUserItem ItemStatus , string Doword , UseItemUI UseItemUIPrefab , string Statusword , ItemListManager ItemListM , GameObject DummyBase)
	{
		this.SelectItemUIPrefab = SelectItemUIPrefab;
		this.Have = Have;
		this.Name = Name;
		FriendlyId = CharacterId;
		this.ItemStatus = ItemStatus;
		this.Doword = Doword;
		this.UseItemUIPrefab = UseItemUIPrefab;
		this.Statusword = Statusword;
		this.ItemListM = ItemListM;
		this.DummyBase = DummyBase;
		Debug.Log ( "FriendlyId : " + FriendlyId );
	}

	/// <summary>
	/// Must run before OnClick, which reads ItemStatus and the stat fields set here.
	/// </summary>
	public void SetStatus(CIUserItem ItemStatus, int Status, string Statusword, string Doword, int StoryVitality, int GameVitality, int TalkVitality, GameObject DummyBase)
	{
		this.Status = Status;
		this.ItemStatus = ItemStatus;
		this.Statusword = Statusword;
		this.Doword = Doword;
		this.StoryVitality = StoryVitality;
		this.GameVitality = GameVitality;
		this.TalkVitality = TalkVitality;
		this.DummyBase = DummyBase;
	}


	/// <summary>
	/// Empty handlers. Implementing these interfaces makes the object receive pointer down and up
	/// events.
	/// </summary>
	public void OnPointerDown(PointerEventData eventData) 
	{
	}

	public void OnPointerUp(PointerEventData eventData) 
	{
	}
}
