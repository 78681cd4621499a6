/*
 * Runs a chat-style talk scene and its result popup. StartInit loads the talk's messages and three
 * reply choices from master data, loads the background and face sprites, then shows the first
 * message after a delay. Each character message enables the reply buttons, and AddSendMessage
 * posts and records the player's reply. The next NextMessage call shows that reply's reaction
 * before going on with the script. StartNextMessage paces these steps: it schedules NextMessage
 * for the newest bubble only, after one second or at once after skip. The result button calls
 * TalkResultPopUp, which passes the recorded answers to setTalkResult and builds a popup with
 * side-story, scenario, point-item or stamina-item choices; most exits restore the saved page id
 * and return to the talk top scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using LitJson;
using UniRx;

public class MessageManager : Core.Base.CachedMonoSingleton<MessageManager>
{
		/// <summary>
		/// Seconds between one bubble and the next, used both for the first message in StartInit
		/// and in StartNextMessage unless skip is on.
		/// </summary>
		private const float NEXT_DELAY = 1.0f;
		/// <summary>
		/// Prefab for the character's bubbles, cloned by AddReserveMessage and AddAnswerMessage; it
		/// is also passed as the first argument of the master data queries in StartInit.
		/// </summary>
		public MessageBase ReserveMessage;
		/// <summary>
		/// Prefab for the player's reply bubble, cloned by AddSendMessage; its face icon is set to
		/// the player's avatar in StartInit.
		/// </summary>
		public MessageBase SendMess;
		public RectTransform Content;
		public StoryResultPopup resultPopUp;
		public MonoBehaviour messageBanner;
		public Button SendButton;
		public Button IgnoreButton;
		public Button NoButton;
		public Button ResultButton;
		public Button SkipButton;
		public UseMissionItemUI useMissionItem;
		public Image BGContent;

		/// <summary>
		/// Pending one-shot timer from StartNextMessage; it is disposed before a new one is made
		/// and in OnFinalize, so at most one NextMessage is queued.
		/// </summary>
		private System.IDisposable NextRx;
	
		public GameObject ItemBuyBasePrefab;

		/// <summary>
		/// Index into talkMessageList of the next character message to show; NextMessage raises it
		/// after each script step, but not after a reaction.
		/// </summary>
		private int messageId = 0;
		/// <summary>
		/// response_id of the talk detail row for the current character; it picks the three reply
		/// rows in talkResponseList.
		/// </summary>
		private int responseID = 0;
		/// <summary>
		/// Number of replies the player has sent; once it reaches 3, NextMessage hides the reply
		/// buttons and shows the result button.
		/// </summary>
		private int answerCount;
		/// <summary>
		/// When true, StartNextMessage uses a delay of zero; it is set by OnTabSkipButton.
		/// </summary>
		public bool isSkip;

		private ModUserProfile modProfile;

		/// <summary>
		/// Set by AddSendMessage and cleared by NextMessage when a new character message appears,
		/// so only one reply is taken per message.
		/// </summary>
		private bool m_user_receiveFlag = false;

		private CTalk cTalk;
		private CItem cItem;
		private CUser cUser;
		
		
		private TalkResponseInfo responseInfoClass;
		private List<TalkResponseInfo> talkResponseInfo;


		List<CIMstTalkDetail> talkDetail;
		List<CIMstTalkMessage> talkMessageList;
		
		MessageBase lastMessage;
		
		/// <summary>
		/// First value is compared with 1 in the result popup to decide whether to offer the talk
		/// stamina item; it comes from getTalkCurrentData in StartInit.
		/// </summary>
		private int[] dataTalk = new int[2] /* Talk状態*/;
		List<CIMstTalkResponse> talkResponseList = new List<CIMstTalkResponse>();
		
		/// <summary>
		/// 1-based number of the reply whose reaction the next NextMessage call must show, or -1
		/// when no reaction is waiting.
		/// </summary>
		private int LastAnser = -1;

		/// <summary>
		/// Page id taken from TalkGlobalValue.PAGE_ID in StartInit and written back before each
		/// return to the talk top scene.
		/// </summary>
		private int NowPage = 0;

		/// <summary>
		/// Disposes any queued timer so NextMessage cannot run after this manager is finalized.
		/// </summary>
		protected override void OnFinalize ()
		{
				if (NextRx != null)
						NextRx.Dispose ();
				NextRx = null;
				base.OnFinalize ();
		}

		private UIHeader mUIHeader = null;

		private int character_id = 0;

		/// <summary>
		/// Entry point for the scene. Master data must give at least three response rows for the
		/// chosen response_id, since rows 0 to 2 are read directly. The reply buttons stay disabled
		/// until the first message is shown.
		/// </summary>
		public void StartInit ()
		{
				// ヘッダーを表示する
				mUIHeader = Core.Base.CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts (UIPartsList.eUIParts.UIHeader, UIPartsManager.GrobalType.Normal) as UIHeader;
				// The page id is copied and the global reset to 0, so only the copy in NowPage is
				// restored on leaving.
				NowPage = TalkGlobalValue.PAGE_ID;
				TalkGlobalValue.PAGE_ID = 0;
				ResultButton.gameObject.SetActive (false);

				cTalk = new CTalk ();
				cItem = new CItem ();
				cUser = new CUser ();
				modProfile = new ModUserProfile ();

				talkDetail = new List<CIMstTalkDetail> ();
				talkMessageList = new List<CIMstTalkMessage> ();
				talkResponseInfo = new List<TalkResponseInfo> ();
		
				talkDetail = DataControllerBase.GetMasterTalkDetail (ReserveMessage, "talk_id = " + TalkGlobalValue.TalkDetail.talk_id.ToString ());
				dataTalk = DataCommon.getTalkCurrentData (modProfile.TalkVitality, modProfile.TalkVitalityUpdate);
				
				// If several detail rows match the character, the last one wins; if none match,
				// responseID stays 0.
				for (int i = 0; i < talkDetail.Count; i++) {
					if (talkDetail [i].character_id == TalkGlobalValue.TalkDetail.character_id) {
						responseID = talkDetail [i].response_id;
					}
				}
				talkResponseList = DataControllerBase.GetMasterTalkResponse (ReserveMessage, "response_id = " + responseID.ToString ());
				SetTalkText (talkResponseList [0].response_text, talkResponseList [1].response_text, talkResponseList [2].response_text);
				talkMessageList = DataControllerBase.GetMasterTalkMessage (ReserveMessage, "id = " + TalkGlobalValue.TalkDetail.message_id.ToString ());
		
				// The sprite loads are nested, so the screen effect ends and the buttons appear
				// only after the background, the character face and the player avatar have all
				// been given to their callbacks.
				Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite (TalkGlobalValue.BG_ID.ToString (), (Sprite loadSpr) => {
						BGContent.sprite = loadSpr;
						Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite (string.Format ("img_chara_{0}0101", TalkGlobalValue.TalkDetail.character_id), (Sprite spr) => {
								ReserveMessage.transform.FindChild ("Icon/Black/Face").GetComponent<Image> ().sprite = spr;
								Core.Base.MonoSingleton<AvatarManager>.instance.LoadMyFaceAvatarIcon (AvatarManager.eBaseType.female, (spr2) => {
										SendMess.transform.FindChild ("Icon/Red/Face").GetComponent<Image> ().sprite = spr2;
										// 画面エフェクトを終了する
										Core.Base.CachedMonoSingleton<SceneManager>.instance.EndScreenEffect ();
					
										SendButton.gameObject.SetActive (true);
										IgnoreButton.gameObject.SetActive (true);
										NoButton.gameObject.SetActive (true);
										SkipButton.gameObject.SetActive (true);
										ResultButton.gameObject.SetActive (false);
					
										// Buttons are shown but disabled here; NextMessage enables
										// the reply buttons, and the code below enables skip with
										// the first message.
										SendButton.interactable = false;
										IgnoreButton.interactable = false;
										NoButton.interactable = false;
										SkipButton.interactable = false;
					
										// Without a tutorial the first message follows after
										// NEXT_DELAY; with one, the tutorial manager is handed the
										// same step to run when it decides.
										if (TalkGlobalValue.TUTORIAL_MANAGER == null) {
												//一秒後にメッセージ表示
												StartCoroutine (YieldFunction.WaitYieldFunction (NEXT_DELAY, () => {
														//自動でスキップを押せるようにする
														SkipButton.interactable = true;
														NextMessage ();
													}));
										} else {
												TalkGlobalValue.TUTORIAL_MANAGER.TapToNext ();
												TalkGlobalValue.TUTORIAL_MANAGER.SetTalkAction (() => {
														//自動でスキップを押せるようにする
														SkipButton.interactable = true;
														NextMessage ();
												});
										}
					
								});
						});
				});
		}

		/// <summary>
		/// Handles a reply button, with id 1 to 3 mapping to talkResponseList rows 0 to 2. For
		/// example, after the first message messageId is 1, so replying with button 2 records
		/// talkMsgIndex 1 and talkResponseIndex 2, and the next NextMessage shows row 1's
		/// reaction_text.
		/// </summary>
		public void AddSendMessage (int id = 0)
		{
		// A second tap before the next character message is ignored; NextMessage clears the flag.
		if (m_user_receiveFlag) return;
		m_user_receiveFlag = true;

				MessageBase message = Instantiate (SendMess) as MessageBase;
				message.gameObject.SetActive (true);
				message.transform.SetParent (Content, false);
				message.gameObject.transform.localScale = Vector3.one;
				// A new record object is made for each reply, so each entry added to
				// talkResponseInfo by MessagePoint is a separate instance.
				responseInfoClass = new TalkResponseInfo ();
				if (id == 1) {
						message.SetText (talkResponseList [0].response_text);
						MessagePoint (id);
				} else if (id == 2) {
						message.SetText (talkResponseList [1].response_text);
						MessagePoint (id);
				} else if (id == 3) {
						message.SetText (talkResponseList [2].response_text);
						MessagePoint (id);
				}
				// Remembered so that NextMessage shows this reply's reaction before the next
				// script line.
				LastAnser = id;
				SendButton.interactable = false;
				IgnoreButton.interactable = false;
				NoButton.interactable = false;
				lastMessage = message;
		}
		/// <summary>
		/// Adds a character bubble for a script line after cUser.TextReplace. Text longer than 14
		/// characters gets a line break after every index that is a nonzero multiple of 15 and not
		/// the last one, and the balloon grows 14 in height for each break. For example, a 20
		/// character text breaks after index 15, giving lines of 16 and 4 characters with one 14
		/// unit growth.
		/// </summary>
		private void AddReserveMessage (string message = "")
		{
				MessageBase mess = Instantiate (ReserveMessage) as MessageBase;
				mess.gameObject.SetActive (true);
				mess.gameObject.transform.localScale = Vector3.one;

				//メッセージ文を改行させる処理

				string SentenceMessage = string.Empty;
				string SentenceMessages = cUser.TextReplace (message);
				char[] charText = SentenceMessages.ToCharArray ();

				if (charText.Length > 14) {
						int count = 0;
						for (int i = 0; i < charText.Length; i++) {
								SentenceMessage += charText [i];
								if (i % 15 == 0 && i != 0 && i != charText.Length - 1) {
										count++;
										SentenceMessage += "\n";
										RectTransform rt = mess.transform.FindChild ("balloon").GetComponent<RectTransform> ();
										float rtY = mess.transform.FindChild ("balloon").GetComponent<RectTransform> ().sizeDelta.y;
										// The new size keeps the x value at 0 and adds 14 to the
										// balloon's current height for each inserted break.
										rt.sizeDelta = new Vector2 (0, rtY + 14);
								}
						}
				} else {
						for (int i = 0; i < charText.Length; i++) {
								SentenceMessage += charText [i];
						}
				}

				mess.SetText (SentenceMessage);

				// Parenting with worldPositionStays false keeps the prefab's local layout inside
				// Content; lastMessage marks this bubble as the one allowed to trigger
				// StartNextMessage.
				mess.transform.SetParent (Content, false);
				lastMessage = mess;
		}
		/// <summary>
		/// Same as AddReserveMessage but for a reaction line, and the break is inserted before the
		/// character at each nonzero multiple of 15. For example, 20 characters give lines of 15
		/// and 5, and a break never comes right before the final character.
		/// </summary>
		private void AddAnswerMessage (string message = "")
		{
				MessageBase mess = Instantiate (ReserveMessage) as MessageBase;
				mess.gameObject.SetActive (true);
				mess.gameObject.transform.localScale = Vector3.one;


				//メッセージ文を改行させる処理

				string SentenceMessage = string.Empty;
				string SentenceMessages = cUser.TextReplace (message);
				char[] charText = SentenceMessages.ToCharArray ();

				if (charText.Length > 14) {
						int count = 0;
						for (int i = 0; i < charText.Length; i++) {
								if (i % 15 == 0 && i != 0 && i != charText.Length - 1) {
										count++;
										SentenceMessage += "\n";
										RectTransform rt = mess.transform.FindChild ("balloon").GetComponent<RectTransform> ();
										float rtY = mess.transform.FindChild ("balloon").GetComponent<RectTransform> ().sizeDelta.y;
										rt.sizeDelta = new Vector2 (0, rtY + 14);
								}
								SentenceMessage += charText [i];
						}
				} else {
						for (int i = 0; i < charText.Length; i++) {
								SentenceMessage += charText [i];
						}
				}

				mess.SetText (SentenceMessage);


				mess.transform.SetParent (Content, false);
				lastMessage = mess;
		}

		/*
		 * 次のメッセージを表示開始する
		 */
		public void StartNextMessage (MessageBase now)
		{
				// Only the most recent bubble may advance the conversation; calls made with any
				// older bubble are dropped.
				if (lastMessage != now)
						return;

				// Disposing first replaces any queued step instead of adding a second one.
				if (NextRx != null)
						NextRx.Dispose ();

				float delay = NEXT_DELAY;

				if (isSkip)
						delay = 0;

				// Take(1) with Observable.Timer gives a single NextMessage call, after which the
				// handle is cleared.
				NextRx = Observable.Timer (System.TimeSpan.FromSeconds (delay))
						.Take (1)
						.Subscribe (_ => {
								NextMessage ();
								NextRx = null;
						});
		}

		/// <summary>
		/// Runs one conversation step. A waiting reaction is shown first and does not move
		/// messageId. Otherwise the next script line is shown and replies reopen, or, after three
		/// answers or at the end of the script, the result button takes the place of the reply
		/// buttons.
		/// </summary>
		private void NextMessage ()
		{
				if (LastAnser != -1) {
						// LastAnser is 1-based, so reply 1 reads row 0.
						AddAnswerMessage (talkResponseList [LastAnser - 1].reaction_text);
						LastAnser = -1;
				} else {
						if (messageId < talkMessageList.Count) {
								AddReserveMessage (talkMessageList [messageId].text);
				// Clearing the flag here lets AddSendMessage accept one reply to the line just
				// shown.
				m_user_receiveFlag = false;
								if (answerCount < 3) {
										SendButton.interactable = true;
										IgnoreButton.interactable = true;
										NoButton.interactable = true;
								} else {
										SendButton.gameObject.SetActive (false);
										IgnoreButton.gameObject.SetActive (false);
										NoButton.gameObject.SetActive (false);
										ResultButton.gameObject.SetActive (true);
								}
						} else {
								// All script lines have been shown, so the result button is both
								// shown and made interactable here.
								SendButton.gameObject.SetActive (false);
								IgnoreButton.gameObject.SetActive (false);
								NoButton.gameObject.SetActive (false);
								ResultButton.gameObject.SetActive (true);
								ResultButton.interactable = true;
						}
						// Incremented even on the end branch, so further calls keep landing in
						// that branch.
						messageId++;
				}
		}
		/// <summary>
		/// Switches later steps to zero delay; the button is disabled so skip is tapped only once.
		/// </summary>
		public void OnTabSkipButton ()
		{
				isSkip = true;
				SkipButton.interactable = false;

		}

		/// <summary>
		/// Saves the reply as message index and reply number for setTalkResult and counts it toward
		/// the limit of three.
		/// </summary>
		private void MessagePoint (int id)
		{
				responseInfoClass.talkMsgIndex = messageId;
				responseInfoClass.talkResponseIndex = id;
				talkResponseInfo.Add (responseInfoClass);
				answerCount++;
		}

		//リザルトボタンを押した
		public void OnClicResult ()
		{
				// Ignored while a scene change is in progress; the header icon state is set to
				// false and the result button disabled before the popup flow starts.
				if (!Core.Base.CachedMonoSingleton<SceneManager>.instance.IsChange) {
						mUIHeader.SetIconState (false);
						transform.parent.transform.FindChild ("UI/Canvas/BotPanel/ResultButton").GetComponent<Button> ().interactable = false;
						TalkResultPopUp ();
				}
		}

		/// <summary>
		/// Sends the recorded replies and builds the result popup from the returned points. The
		/// chain runs SetPrevUserMissionCount, then setTalkResult, then getMainCharacter, then the
		/// character sprite load, and the popup is built inside the innermost callback.
		/// </summary>
		private void TalkResultPopUp ()
		{
				// With no replies recorded, a single 0/0 entry is added so setTalkResult is never
				// given an empty list.
				if (talkResponseInfo.Count == 0) {
						responseInfoClass = new TalkResponseInfo ();
						responseInfoClass.talkMsgIndex = 0;
						responseInfoClass.talkResponseIndex = 0;
						talkResponseInfo.Add (responseInfoClass);
				}

				//Talk終了時に、サイドストーリーがアルバムにオープンされているか、しらべる
				CAlbum cAlbum = new CAlbum ();

				bool ChkSideStoryOnAlubum = false;

				if (TalkGlobalValue.TalkDetail.side_episode_id != 0) {
						cAlbum.CheckUserAlbum (this, 4, TalkGlobalValue.TalkDetail.side_episode_id, (resulut) => {
								ChkSideStoryOnAlubum = resulut;
						});
				}
		

				Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.SetPrevUserMissionCount (MISSION_TYPE.TALK_MISSION, () => {
		cTalk.setTalkResult (this, TalkGlobalValue.TALK_KEY, talkResponseInfo, (result) => {

						// The header icon state set to false in OnClicResult is turned back on
						// once setTalkResult has returned.
						mUIHeader.SetIconState (true);

						UIPopupWindow popup = null;

				Debug.Log ("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
				Debug.Log ("side_episode_id : " + result.side_episode_id);
		        Debug.Log ("before_talk_point : " + result.before_talk_point);
                Debug.Log ("after_talk_point : " + result.after_talk_point);
		        Debug.Log ("before_favorability : " + result.before_favorability);
                Debug.Log ("after_favorability : " + result.after_favorability);
		

						cUser.getMainCharacter (this, (mainChara) => {

								CIMstCharacter mainMstData = DataControllerBase.GetMasterCharacter (this, "id = " + mainChara.id) [0];

								Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite (string.Format ("popup_chara_0{0}0101", TalkGlobalValue.TalkDetail.character_id), (CharaImage) => {
										Sprite ImgSprite = null;

										int before_talk_point = result.before_talk_point;
										int after_talk_point = result.after_talk_point;
										int before_favorability = result.before_favorability;
										int after_favorability = result.after_favorability;

										// Love points are rebuilt from the main character's
										// current favorability. For example, before 100, after 130
										// and a main favorability of 500 give a gain of 30, a
										// starting total of 470 and a final total of 500.
										int tap_favorability = after_favorability - before_favorability;

										int get_main_lp = mainChara.favorability;

										int before_total_love_point = get_main_lp - tap_favorability;
										int after_total_love_point = get_main_lp;

										bool UsePointItemFlag = false;
										string fastMessage = string.Empty;
										// This local shadows the lastMessage field; inside these
										// lambdas it holds popup text, not a bubble.
										string lastMessage = string.Empty;
										string sideStoryText = string.Empty;
										string sideStoryValue = string.Empty;

										// Set again in each branch of OpenPopUp before OpenPopup
										// reads it.
										character_id = TalkGlobalValue.TalkDetail.character_id;

										// Opens the result popup with the current captured values
										// once the daily mission check returns, then clears the
										// four text strings so a later redraw does not repeat
										// them. If the mission is complete, the clear notice
										// follows after the manager's wait time.
										System.Action OpenPopup = () => {
											// デイリーミッション判定: 増加前にユーザーから渡されたデータを基に判定
											Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.CheckUserMissionComplete(MISSION_TYPE.TALK_MISSION, (res) => {

												popup = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.NOBUTTON, "Talk結果", string.Empty, resultPopUp, null);
												StoryResultPopup resultFast = (StoryResultPopup)popup.GetContent();
												resultFast.Set(false, true, StoryResultPopup.eChoiceType.None, ImgSprite, before_total_love_point, after_total_love_point, mainMstData.happy_favorability, before_talk_point, after_talk_point, 0, 0, character_id, fastMessage, lastMessage, sideStoryText, sideStoryValue);
												fastMessage = string.Empty;
												lastMessage = string.Empty;
												sideStoryText = string.Empty;
												sideStoryValue = string.Empty;

												// デイリーミッションが達成済みなら、ポップアップを表示する
												StartCoroutine( Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.WaitOpenClearPopup( Core.Base.CachedMonoSingleton<DailyMissionManager>.instance.DefaultWaitTime, () => {
												if (res)
													UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "デイリーミッションクリア!", "報酬はメッセージボックスで、お受け取りください。", null, null);									
												})
												);										
											});
										};

										// Adds a return button to the popup stored in the shared
										// popup variable; it restores the page id and fades back
										// to the talk top scene.
										System.Action AddClose = () => {
												popup.addCloseButton ("Talkに戻る", 0.0f, 0, () => {
														TalkGlobalValue.PAGE_ID = NowPage;
														Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
														return true;
												});
										};

										System.Action OpenPopUp = null;
										System.Action OpenUsePopUp = null;

										//LPに使うアイテム
										OpenUsePopUp += () => {
												cItem = new CItem ();
												CIMstItem MstItem = DataControllerBase.GetMasterItem (this, "effect_type = " + 4) [0];

												cItem.countItem (this, 4, (res) => {
														int countItem = res;
														if (countItem > 0) {
																popup.addOKButton (string.Format ("{0}を\n使用する", MstItem.name), 0f, 0, () => {
																		Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite (string.Format ("thumb_item_000{0}_0000", 4), (spr) => {
																				cItem.getUserItems (this, (items) => {

																						CIUserItem useItem = items.Find (a => a.effect_type == 4);

																						UIPopupWindow PopupObj = UIPopupWindow.Open (string.Format ("{0}を使用する", MstItem.name), useMissionItem);
																						UseMissionItemUI popupContent = PopupObj.GetContent () as UseMissionItemUI;
																						bool useFlag = false;

																						int HaveCount = useItem.value;
																						// Expects the character master list to be ordered so
																						// that character id n sits at index n-1.
																						CIMstCharacter useMstCharacter = DataControllerBase.GetMasterCharacter (this)[TalkGlobalValue.TalkDetail.character_id - 1];

																						// The target shown is the side episode point when
																						// the talk has a side episode, otherwise the talk
																						// story point.
																						popupContent.Set (MstItem.name, spr, after_talk_point, (TalkGlobalValue.TalkDetail.side_episode_id == 0) ? TalkGlobalValue.TALK_STORY_POINT : TalkGlobalValue.TalkDetail.side_episode_point, useItem, MstItem, useMstCharacter, HaveCount);

																						PopupObj.addCloseButton (null, 0, 0, () => {
																								TalkGlobalValue.PAGE_ID = NowPage;
																								Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																								return true;
																						});

																						PopupObj.addOKButton (null, 0, 0, () => {
																								useFlag = true;
																								return true;
																						});

																						// The close value is the chosen count. For example,
																						// after_talk_point 80, effect_value 10 and a count
																						// of 3 give 110. On success the points shift and
																						// OpenPopUp runs again, so the popup is redrawn with
																						// the new totals and may now unlock a story.
																						PopupObj.OnCloseAction += (object value) => {
																								if (useFlag) {
																										//LPに使うアイテム使用処理
																										int AfterPoint = after_talk_point + MstItem.effect_value * (int)value;
																										cItem.useItem (this, MstItem.id, (Constants.ITEM_EFECT_TYPE)MstItem.effect_type, (int)value, TalkGlobalValue.TalkDetail.character_id, (useResult) => {
																												if (!useResult) {
																														UIPopupWindow.OpenTemplate (UIPopupWindow.Type.OK, "エラー", "エラーが発生しました。", null, () => {
																																TalkGlobalValue.PAGE_ID = NowPage;
																																Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																																return true;
																														});
																												} else {
																														before_talk_point = after_talk_point;
																														after_talk_point = AfterPoint;
																														UsePointItemFlag = true;
																														OpenPopUp ();
																												}
																										});
																								}
																						};
																				});
																		});

																		return true;
																}).SetFontSize(18);
														} else {
																popup.addOKButton (string.Format ("{0}を\n購入する", MstItem.name), 0f, 0, () => {
																		GameObject obj = Instantiate (ItemBuyBasePrefab) as GameObject;
																		BuyItemOtherScene itemFlow = obj.GetComponent<BuyItemOtherScene> ();
																		itemFlow.BuyItem (4, () => {

																				//購入　成功
																				TalkGlobalValue.PAGE_ID = NowPage;
																				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

																		}, () => {
																				//購入　失敗
																				TalkGlobalValue.PAGE_ID = NowPage;
																				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																		});


																		return true;
																}).SetFontSize(18);
														}
												});
										};
								
								// Picks the result popup for the current points. First branch: a
								// side episode not yet shown in the album, or a running tutorial.
								// Second branch: a nonzero talk story point. Third branch:
								// neither, which adds a stamina item offer when dataTalk[0] is at
								// most 1.
								OpenPopUp = () => {
										ImgSprite = null;
										bool SkipFlag = false;

										// In the tutorial the unlock branch is always taken and
										// the "not now" button is left out.
										if( TalkGlobalValue.TUTORIAL_MANAGER != null && TalkGlobalValue.TUTORIAL_MANAGER.TutorialFlg == true) {
											SkipFlag = true;
										}


										if ((TalkGlobalValue.TalkDetail.side_episode_id != 0 && Core.Base.MonoSingleton<EpisodeManager>.instance.GetAlbumShow(TalkGlobalValue.TalkDetail.side_episode_id) == false) || SkipFlag == true) {
												//Get album side story. 
												CUser cUser = new CUser ();
												int main_id = 0;
												cUser.getMainCharacter (this, (res) => {
														main_id = res.id;
												});
												// && binds tighter than ||, so the tutorial flag
												// alone unlocks; otherwise the side story must not
												// already be marked and after_talk_point must reach
												// side_episode_point.
												if (Core.Base.MonoSingleton<EpisodeManager>.instance.CheckSideStory (main_id, TalkGlobalValue.TalkDetail.side_episode_id) == false && TalkGlobalValue.TalkDetail.side_episode_point <= after_talk_point || SkipFlag == true) {
														ImgSprite = CharaImage;

														lastMessage = "\nカレ目線ストーリーを解放しました。\n※カレ目線ストーリーはアルバムから\nいつでも読むことが出来ます。";
														character_id = TalkGlobalValue.TalkDetail.character_id;

														OpenPopup ();

														if( SkipFlag == false) {
															popup.addCancelButton ("今は読まない", 0.0f, 0, () => {
																TalkGlobalValue.PAGE_ID = NowPage;
																Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																return true;
														});
														}


														popup.addOKButton ("カレ目線ストーリーを読む", 200.0f, 0, () => {
																TalkGlobalValue.PAGE_ID = NowPage;
																
																if( TalkGlobalValue.TUTORIAL_MANAGER != null && TalkGlobalValue.TUTORIAL_MANAGER.TutorialFlg == true) {
																	TalkGlobalValue.TUTORIAL_MANAGER.TapToNext();
																}

																Core.Base.MonoSingleton<EpisodeManager>.instance.StartAlbum (TalkGlobalValue.TalkDetail.side_episode_id, SceneList.eScene._TalkTop);
																return true;
														}).SetFontSize(18);
												} else {
														// Shows how many points are still missing. For
														// example, side_episode_point 120 with
														// after_talk_point 95 shows あと25; the point item is
														// then offered.
														if (TalkGlobalValue.TalkDetail.side_episode_point > after_talk_point) {
																sideStoryText = "カレ目線ストーリーに\n必要な親密度";
																sideStoryValue = string.Format ("あと{0}", (TalkGlobalValue.TalkDetail.side_episode_point - after_talk_point));
														}

														character_id = TalkGlobalValue.TalkDetail.character_id;

														OpenPopup ();
														AddClose ();
														OpenUsePopUp ();
												}
										} else if (TalkGlobalValue.TALK_STORY_POINT != 0) {

												// Reaching the story point offers the scenario,
												// which goes to the MyPage scene when it ends;
												// falling short shows the shortfall and offers the
												// point item.
												if (TalkGlobalValue.TALK_STORY_POINT <= after_talk_point) {
														character_id = TalkGlobalValue.TalkDetail.character_id;
														OpenPopup ();
														AddClose ();
														popup.addOKButton ("ストーリーを読む", 0.0f, 0, () => {
																Core.Base.MonoSingleton<EpisodeManager>.instance.StartScenario (false,
																		
																		//eposide 終了後　Mypage遷移 Delegate
																		() => {
																				Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._MyPage, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																				return true;
																		});
																return true;
														}).SetFontSize(18);
												} else {
														sideStoryText = "ミッションクリアに\n必要な親密度";
														sideStoryValue = string.Format ("あと{0}", (TalkGlobalValue.TALK_STORY_POINT - after_talk_point));
														character_id = TalkGlobalValue.TalkDetail.character_id;
														OpenPopup ();
														AddClose ();
														OpenUsePopUp ();

												}
										} else {
												character_id = TalkGlobalValue.TalkDetail.character_id;
												OpenPopup ();
												AddClose ();

												// Offers the stamina item (effect_type 1) only when
												// dataTalk[0] is 1 or less, together with the review
												// popup.
												if (dataTalk [0] <= 1) {
														Core.Base.CachedMonoSingleton<AppManager>.instance.CreateReviewPopup(CONFIG.REVIEW_POPUP_TALK_END_ENABLE);
														cItem = new CItem ();
														CIMstItem MstItem = DataControllerBase.GetMasterItem (this, "effect_type = " + 1) [0];

														cItem.countItem (this, 1, (res) => {
																int staminaItemCount = res;
																if (staminaItemCount > 0) {
																		popup.addOKButton (string.Format ("{0}を\n使用する", MstItem.name), 0f, 0, () => {
                                                                                // The count passed to the use popup is one less than
                                                                                // dataTalk[0].
                                                                                int have_value_before_use = dataTalk [0] - 1;
																				Core.Base.MonoSingleton<UseItemManager>.instance.OpenItemUsePopupSimple( "Talk", string.Format("体力が足りません。\n{0}使用しますか？", MstItem.name), Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, staminaItemCount, have_value_before_use,
																					(int itemUseNum) => {
                                                                                        CUser cUser = new CUser();
                                                                                        cUser.getUserProfile(this, (CIUserProfile profile) => {
                                                                                            // When CheckVital returns true, the item is not used
                                                                                            // and an error popup leads back to the talk top
                                                                                            // scene; otherwise the item is used for the main
                                                                                            // character, and only on success does the scene
                                                                                            // change.
                                                                                            if (cItem.CheckVital(Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, false, null, null)) {
                                                                                                // 最大の場合
                                                                                                UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE, "アイテム使用エラー", string.Format("{0}は最大のため、アイテムの使用はできません。", "現在のTalk体力"), null, null)
                                                                                                    .OnCloseAction += (object _) => {
                                                                                                        TalkGlobalValue.PAGE_ID = NowPage;
                                                                                                        Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                                                                                                    };
                                                                                            } else {
                                                                                                // アイテム使用処理
                                                                                                cItem.useItem(this, 1, Constants.ITEM_EFECT_TYPE.RECOVER_TALK_VITALITY, itemUseNum, profile.main_character_id,
                                                                                                  (useItemResult) => {
                                                                                                      // 成功
                                                                                                      if (useItemResult) {
                                                                                                          TalkGlobalValue.PAGE_ID = NowPage;
                                                                                                          Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
                                                                                                      } // default: 失敗時は特に処理なし
                                                                                                  }
                                                                                                );
                                                                                            }
                                                                                        });
                                                                                        return true;
                                                                                    },
																					() => {
																						TalkGlobalValue.PAGE_ID = NowPage;
																						Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																						return true;
																					}
																			);
                                                                                return true;
                                                                        }).SetFontSize(18);
																} else {
																		popup.addOKButton (string.Format ("{0}を\n購入する", MstItem.name), 0f, 0, () => {
																				GameObject obj = Instantiate (ItemBuyBasePrefab) as GameObject;
																				BuyItemOtherScene itemFlow = obj.GetComponent<BuyItemOtherScene> ();

																				itemFlow.BuyItem (1, () => {
																						//購入　成功
																						TalkGlobalValue.PAGE_ID = NowPage;
																						Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);

																				}, () => {
																						//購入　失敗
																						TalkGlobalValue.PAGE_ID = NowPage;
																						Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene (SceneList.eScene._TalkTop, Core.Scene.ChangeSceneManager.eChangeType.Fade, SceneManager.ChangeType.ALLDestory, true);
																				});



																				return true;
																		}).SetFontSize(18);
																}
														});
												}
										}
								};
								
								// Builds the first version of the popup; the point item flow may
								// call OpenPopUp again later.
								OpenPopUp ();

				// The tutorial manager is given whatever the popup variable holds after OpenPopUp
				// returns.
				if( TalkGlobalValue.TUTORIAL_MANAGER != null) {
					TalkGlobalValue.TUTORIAL_MANAGER.SetStoryResultPopUp(popup);
				}


								
						});
				});
				});
				});
		}

		/// <summary>
		/// Writes the three reply texts and the fixed result and skip labels into buttons found by
		/// path under the parent, so those paths must exist when StartInit runs.
		/// </summary>
		private void SetTalkText (string btn_1, string btn_2, string btn_3)
		{
				transform.parent.transform.FindChild ("UI/Canvas/BotPanel/MessageButton_1/Text").GetComponent<Text> ().text = btn_1;
				transform.parent.transform.FindChild ("UI/Canvas/BotPanel/MessageButton_2/Text").GetComponent<Text> ().text = btn_2;
				transform.parent.transform.FindChild ("UI/Canvas/BotPanel/MessageButton_3/Text").GetComponent<Text> ().text = btn_3;
				transform.parent.transform.FindChild ("UI/Canvas/BotPanel/ResultButton/Text").GetComponent<Text> ().text = "Talk結果";
				transform.parent.transform.FindChild ("UI/Canvas/BotPanel/SkipButton/Text").GetComponent<Text> ().text = "スキップ";
		}

}
