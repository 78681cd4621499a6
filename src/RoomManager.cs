/*
 * Sets up and runs a room scene: loads the player's two avatars one after another, fetches the
 * saved furniture list, builds floor tiles, both wall sprites and each interior object, then lets
 * Update finish setup once every load flag is true. Later, Update turns taps into long-press
 * coroutines that move between the states held in RoomMode and EditMode, while StartSetup,
 * EditFloor, EditWall and SetupExit switch the matching UI panels. Any change sets SaveFlg, and
 * SaveInterior sends positions, directions and chosen walls and floor to the server, clearing
 * SaveEndFlg until the reply arrives. SaleAll waits on SaveEndFlg, and ZSortInterior recomputes
 * the depth of floor-standing interiors after load and after each edit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using NetworkTemplate;
using Core.Base;
using Core.Scene;
using Core.Sound;
/// <summary>
/// ルーム管理クラス
/// </summary>

public class RoomManager : CachedMonoSingleton<RoomManager> {

	/// <summary>
	/// CHash key: if it exists and the previous scene was "_ShopInterior", LastBuyFlg is set so
	/// Update opens edit mode directly, and Update then deletes the key.
	/// </summary>
	private const string HashKeyShopInterior = "SHOP_BUY_INTERIOR";
	/// <summary>
	/// Width that one floor tile unit covers; SetFloor divides the loaded sprite's width by it to
	/// get the scale factor buff.
	/// </summary>
	public const float _FLOOR_ONCE_WIDTH = 120f;
	public const float _FLOOR_ONCE_HEIGHT = 60f;
	public const float _WALL_ONCE_WIDTH = 60f;
	public const float _WALL_ONCE_HEIGHT = 102.0f;
	public const float _FLOOR_IMAGE_WIDTH = 600f;
	public const float _FLOOR_IMAGE_HEIGHT = 300f;

	/// <summary>
	/// Tile grid extent on each axis, divided by buff to get the tile count per axis; with a
	/// 600-wide sprite buff is 5 and w runs 0..4 (5 columns), with a 240-wide sprite buff is 2,
	/// 25/2 is 12.5 and w runs 0..12 (13 columns), so fractions round up.
	/// </summary>
	public const float _FLOOR_SIZE_W = 25.0f;
	public const float _FLOOR_SIZE_H = 25.0f;

	/// <summary>
	/// Seconds the pointer must stay down before CheckLongPress runs its action.
	/// </summary>
	public const float TapWaitTime = 0.7f;

	/// <summary>
	/// Filled at the start of LoadRoomScene; MakeRoom reads its default furniture ids and AddFriend
	/// its default clothing, so both need LoadRoomScene to have run first.
	/// </summary>
	private UserStandResource.UserStandResourceData standData;

	/// <summary>
	/// Parent for the avatars; edit and setup modes hide it so the avatars don't cover the
	/// furniture.
	/// </summary>
	public GameObject PlayerLayer;
	public GameObject FloorLayer;
	public GameObject InteriorLayer;
	public GameObject FloorIntLayer;
	public GameObject WallIntLayer;

	/// <summary>
	/// Wall sprites replaced by SetWall and swapped by ClickChangeWall.
	/// </summary>
	public SpriteRenderer WallImgR;
	public SpriteRenderer WallImgL;

	/// <summary>
	/// Set by SetupExit to the editor target it is releasing; BackItem reads its InteriorObject, so
	/// BackItem needs an earlier SetupExit with a non-null target.
	/// </summary>
	public Transform LastTarget;
	public RoomEditorCtrl InteriorEditor;

	/// <summary>
	/// Update only reacts to interior and floor taps in Edit and Setup; EditFloor, EditWall and
	/// ChangeWall all set WallRem.
	/// </summary>
	public eRoomMode RoomMode;
	public eEditMode EditMode;
	/// <summary>
	/// Update ignores every click unless this is true.
	/// </summary>
	public bool IsUIDown;//UIの上のタッチ

	public bool IsMoveInterior;

	/// <summary>
	/// Of these, the code here assigns Normal, Edit, Setup, Sale and WallRem.
	/// </summary>
	public enum eRoomMode {
		Normal,
		Edit,
		Setup,
		Friend,
		Sale,
		WallRem, //壁変更
		FloorRem, //床変更
		TapWait, // 確認中
	}

	/// <summary>
	/// Also read from InteriorObject.Type to choose the parent layer of a loaded interior.
	/// </summary>
	public enum eEditMode {
		Normal,
		Floor,
		Wall,
		Interior,
		WallInterior,
	};
	/// <summary>
	/// Chooses which edit overlay ActiveEditMask shows: none, the floor one, or one wall side.
	/// </summary>
	private enum EditMask
	{
		NONE,
		FLOOR,
		WALL,
	};

	/// <summary>
	/// Serialized group of scene references assigned in the inspector.
	/// </summary>
	[System.Serializable]
	private class GameObjects
	{
		public GameObject UIRoomTop;
		public GameObject UIRoomEdit;
		public GameObject UIRoomSetup;
		public GameObject Room;

		public GameObject FloorEdit;
		public GameObject WallEditR;// 右側編集オブジェクト
		public GameObject WallEditL;// 左側編集オブジェクト
		public GameObject WallChangeButton;

		public GameObject FloorObject;

		public GameObject BtnToBag;
	}
	[SerializeField]
	private GameObjects objects;
	/// <summary>
	/// Every loaded interior object (floor and walls are not in it); SaveInterior, ZSortInterior
	/// and LookInterior walk it, and AddInterior, RemoveInterior and InteriorAdd keep it current.
	/// </summary>
	public List<GameObject> m_Interiors = new List<GameObject>();

	/// <summary>
	/// CheckSetInteriorPop sets this popup's text before opening the confirmation dialog with it.
	/// </summary>
	public CommonPopUp Pop_up;

	/// <summary>
	/// Set at the end of LoadRoomScene; required before Update finishes setup.
	/// </summary>
	public bool IsInit;
	/// <summary>
	/// Set by each change; SaleAll saves only while it is true, while EditComplete always saves and
	/// then clears it.
	/// </summary>
	public bool SaveFlg;
	/// <summary>
	/// False while a setFurnitures request is pending; starts true so SaleAll does not wait when
	/// nothing has been saved.
	/// </summary>
	public bool SaveEndFlg = true;

	/// <summary>
	/// Each init flag becomes true when its part of the room first finishes loading; Update waits
	/// for all of them.
	/// </summary>
	private bool RWallInitFlg;
	private bool LWallInitFlg;
	private bool FloorInitFlg;
	private bool InteriorInitFlg;
	/// <summary>
	/// Set true by LoadRoomScene and on every exit path of AddFriend's callbacks.
	/// </summary>
	private bool FriendFlg; // 訪ねてきてるか

	private Vector3 m_StartDownPos;

	/// <summary>
	/// The room is built only after AppManager's system initialization calls back.
	/// </summary>
	void Start () {
		AppManager.instance.SystemInitialize(() => {StartCoroutine(LoadRoomScene());});
	}
	/// <summary>
	/// 初期化
	/// </summary>
	/// <returns>The room scene.</returns>
	private IEnumerator LoadRoomScene(){
        standData = UserStandResource.GetUserStandData();

        // Shared with the avatar callbacks: a callback clears it and the while loop below polls it
        // once per frame, so the loads run one after another.
        bool loop = true;
		// Opening after a purchase in the interior shop makes Update enter edit mode right away.
		if (CHash.isExistKey(HashKeyShopInterior)) {
			if (CHash.Get<string> (chash_key.PREV_SCENE) == "_ShopInterior") {
				LastBuyFlg = true;
			}
		}

		//マネージャー格納
		FloorManager = objects.FloorObject.GetComponent<FloorManager>();
		// Both managers must be assigned before MakeRoom, which calls SetFloorFirst and
		// SetWallFirst on them.
		WallManager = objects.WallChangeButton.GetComponent<WallManager>();

		//AssetBundleでプレハブ読み込みのため、モデルの生成が終わるまで待つ
		List<int> RemoveType = new List<int>();

        // Each type string is parsed with int.Parse, so a non-numeric type throws here.
        standData.remove_avatar_type.ForEach(obj =>
        {
            RemoveType.Add(int.Parse(obj.type));
        });
		// An empty list is passed on as null.
		if(RemoveType.Count == 0)
		{
			RemoveType = null;
		}

		//女アバター
		AvatarManager.instance.MyAvatarCoordinate((obj) => {
			// The player's avatar goes under PlayerLayer with SetZet -3; the second avatar uses -2
			// and a visiting friend -1.
			obj.transform.SetParent(PlayerLayer.transform);
			obj.transform.localScale = Vector3.one;
			FemalePlayer aPlayer = obj.AddComponent<FemalePlayer>();
			aPlayer.SetZet = -3f;
			obj.transform.localPosition = new Vector3(4.3f,-6.5f,0);
			obj.transform.localRotation = Quaternion.identity;
			// Releases the wait loop below; ResetLoadingTimer is called after each asset arrives.
			loop = false;
			ChangeSceneManager.instance.ResetLoadingTimer();
		},null,RemoveType);
		while(loop){ yield return 0; };

		// Rearms the wait flag for the second avatar.
		loop = true;
		// Found by object name and assigned before IsInit becomes true, which Update's
		// short-circuit check needs before it reads ItemManager.InitEndFlg.
		ItemManager = GameObject.Find("ItemManager").GetComponent<UserItemManager>();
		//男アバター
		AvatarManager.instance.MainAvatarCoordinate((obj2) => {
			obj2.transform.SetParent(PlayerLayer.transform);
			obj2.transform.localScale = Vector3.one;
			MalePlayer aPlayer = obj2.AddComponent<MalePlayer>();
			aPlayer.SetZet = -2f;
			obj2.transform.localPosition = new Vector3(6.8f,-6.6f,0);
			obj2.transform.localRotation = Quaternion.identity;
			loop = false;
			ChangeSceneManager.instance.ResetLoadingTimer();
		});
		while(loop){ yield return 0; };


		loop = true;

		//インテリアの生成
		CRoom Croom = new CRoom();
		List<CIUserFurniture> InteriorStatusList =  new List<CIUserFurniture>();
		// The callback starts MakeRoom, and this method does not wait for it; IsInit may turn true
		// first, while the floor, wall and interior flags keep Update waiting.
		Croom.getFunitures(this,1,(int)CIFurniture.TypeEnum.FLOOR,0,2,(List<CIUserFurniture> result) =>
		{

			InteriorStatusList = result;
			StartCoroutine(MakeRoom(InteriorStatusList));
		});
		yield return 0;

		// AddFriend returns early while this is still null.
		mRoomScene = CachedMonoSingleton<SceneManager>.instance.getNowScene().GetComponent<RoomScene>();

		IsInit = true;
		FriendFlg = true;

		yield return 0;
	}

	/// <summary>
	/// In-memory floor record built from DefaultFloorId, which MakeRoom sets; no uid is assigned,
	/// and before MakeRoom runs the id is 0.
	/// </summary>
	public CIUserFurniture CreateDefaultFloor()
	{
		CIUserFurniture userItem = new CIUserFurniture();
		userItem.furniture_id           = DefaultFloorId;
		userItem.type                   = (int)CIFurniture.TypeEnum.FLOOR;
		userItem.status                 = (int)MISC.FUNITURE_STATUS.RUNNING;

		return userItem;
	}

	/// <summary>
	/// Direction 1 marks the right wall and 0 the left, the same encoding SaveInterior writes.
	/// </summary>
	public CIUserFurniture CreateDefaultWall(WallManager.Walltype wallType)
	{
		CIUserFurniture userItem = new CIUserFurniture();
		userItem.furniture_id           = DefaultWallid;
		userItem.type                   = (int)CIFurniture.TypeEnum.WALL;
		userItem.status                 = (int)MISC.FUNITURE_STATUS.RUNNING;
		userItem.direction              = wallType == WallManager.Walltype.right ? 1 : 0;

		return userItem;
	}

	//男女部屋以外生成
	private IEnumerator MakeRoom(List<CIUserFurniture> InteriorStatusList)
	{

		//インテリアを生成
		bool loop = true;
		// Counts every entry that is neither floor nor wall, whatever its status; InteriorInitFlg
		// is set when MakeInteriorCount reaches it.
		int InteriorCount = 0;
		int MakeInteriorCount = 0;

		// Find returns null if default_furniture has no entry of that type, and reading .id then
		// throws.
		DefaultFloorId = standData.default_furniture.Find(a => a.type == ((int)CIFurniture.TypeEnum.FLOOR).ToString()).id;
		DefaultWallid  = standData.default_furniture.Find(a => a.type == ((int)CIFurniture.TypeEnum.WALL).ToString()).id;

		// Adds a default floor and default left and right walls where missing, so the floor and
		// both wall init flags get set.
		if (InteriorStatusList.Find(item => item.type == (int)CIFurniture.TypeEnum.FLOOR) == null) {
			InteriorStatusList.Add(CreateDefaultFloor());
		}
		if (InteriorStatusList.Find(item => item.type == (int)CIFurniture.TypeEnum.WALL && item.direction == (int)WallManager.Walltype.left) == null) {
			InteriorStatusList.Add(CreateDefaultWall(WallManager.Walltype.left));
		}
		if (InteriorStatusList.Find(item => item.type == (int)CIFurniture.TypeEnum.WALL && item.direction == (int)WallManager.Walltype.right) == null) {
			InteriorStatusList.Add(CreateDefaultWall(WallManager.Walltype.right));
		}

		InteriorCount = InteriorStatusList.FindAll(item => item.type != (int)CIFurniture.TypeEnum.WALL && item.type != (int)CIFurniture.TypeEnum.FLOOR).Count;
		// With no interiors nothing would ever set the flag, so it is set here.
		if(InteriorCount == 0){
			InteriorInitFlg = true;
		}
		// Runs as a coroutine so interiors load one at a time: each iteration waits for its load
		// callback before starting the next.
		foreach(var data in InteriorStatusList){
			if (data.status == (int)MISC.FUNITURE_STATUS.RUNNING) {
				if (data.type == (int)CIFurniture.TypeEnum.FLOOR) {
					// The manager records the starting floor before SetFloor builds the tiles.
					FloorManager.SetFloorFirst (data);
					SetFloor (data.furniture_id);
				} else if (data.type == (int)CIFurniture.TypeEnum.WALL) {
					WallManager.SetWallFirst (data);
					// The stored direction is cast straight to Walltype to pick the side.
					SetWall (data.furniture_id, (WallManager.Walltype)data.direction);
				}
				else {
					CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomInterior (data.furniture_id.ToString (), (int)data.type, (obj) => {
						// The InteriorObject type chooses the parent layer; any other type leaves
						// the object unparented.
						switch (obj.GetComponent<InteriorObject> ().Type) {
						case eEditMode.WallInterior:
							obj.transform.SetParent (WallIntLayer.transform);
							break;
						case eEditMode.Interior:
							obj.transform.SetParent (InteriorLayer.transform);
							break;
						case eEditMode.Floor:
							obj.transform.SetParent (FloorIntLayer.transform);
							break;
						}
						ChangeSceneManager.instance.ResetLoadingTimer ();
						// Releases the wait loop below for this interior.
						loop = false;
						m_Interiors.Add (obj);

						// Restores the saved position; z stays 0 until ZSortInterior sets depth.
						obj.transform.localPosition = new Vector3 (data.pos_x, data.pos_y, 0);
						// Direction 1 mirrors the object on x; SaveInterior turns a negative x
						// scale back into direction 1.
						if (data.direction == 1) {
							Vector3 scale = obj.transform.localScale;
							scale.x *= -1f;
							obj.transform.localScale = scale;
						}
						InteriorObject interior = obj.GetComponent<InteriorObject> ();
						interior.InteriorStatus = data;
						interior.uid = data.uid;

						MakeInteriorCount++;
						// The last interior to load sets the flag.
						if (InteriorCount == MakeInteriorCount) {
							InteriorInitFlg = true;
						}

					});
					while (loop) {
						yield return 0;
					}
					loop = true;
				}
			}
		}

		// Depth is sorted once after every RUNNING entry has been handled.
		ZSortInterior();
	}

	/// <summary>
	/// 外部テクスチャ格納
	/// </summary>
	public Sprite floorSprite;

	/// <summary>
	/// Wall sprites saved by EditWall and ChangeWall; ClickChangeWall restores the side being left
	/// from them.
	/// </summary>
	private Sprite BackUpLWallSprite;
	private Sprite BackUpRWallSprite;

	/// <summary>
	/// One-shot guard so Update's completion block runs once.
	/// </summary>
	public bool SetCompleteFlg;

	/// <summary>
	/// Collider last put into setup; in Setup mode a tap on the same collider does not start
	/// another selection.
	/// </summary>
	private Collider2D LastTransform;
	private RoomScene mRoomScene;

	/// <summary>
	/// Looked up in Update's completion block; ChangeFloor, SetOk and BackItem calls on it need
	/// that to have run.
	/// </summary>
	RItemManager RItem;

	public int DefaultFloorId;
	public int DefaultWallid;

	/// <summary>
	/// Record of the item most recently placed through InteriorAdd; cleared after SetOk, BackItem
	/// or a matching cancel.
	/// </summary>
	CIUserFurniture LastSetItem;

	private UserItemManager ItemManager;
	/// <summary>
	/// 床マネージャー
	/// </summary>
	public FloorManager FloorManager;
	/// <summary>
	/// 壁マネージャー
	/// </summary>
	public WallManager WallManager;

	/// <summary>
	/// Set when InteriorAdd places an item taken from the bag; the OK paths then call RItem.SetOk
	/// with LastSetItem.
	/// </summary>
	private bool isSetFlg;
	private bool LastBuyFlg;
	private UIBottom UiBottom;

	void Update () {

		// Finishes setup once: needs IsInit, the item manager's init, floor, both walls, all
		// interiors and FriendFlg.
		if (SetCompleteFlg == false && IsInit == true && ItemManager.InitEndFlg && FloorInitFlg && LWallInitFlg && RWallInitFlg && InteriorInitFlg && FriendFlg ) {

			SetCompleteFlg = true;

			// The edit panel's item list is found by this child path.
			RItem = objects.UIRoomEdit.transform.FindChild("ItemBase/ItemBase(Clone)").GetComponent<RItemManager>();

			// Opens edit mode after a shop purchase and removes the hash key so it happens once.
			if (LastBuyFlg) {
				TopEditButtonDown ();
				CHash.Del (HashKeyShopInterior);
			}
			CachedMonoSingleton<SceneManager>.instance.EndScreenEffect();
			MonoSingleton<UseGuidManager>.instance.StartGuid(UseGuidManager.eGuidId.Room);

		}

		// Only a fresh press starts anything; holds are timed in CheckLongPress.
		if (Input.GetMouseButtonDown(0) == true) {
			if (IsUIDown == true) {
				//画面のタッチ部分
				var col = GetCurrentHitCollider();
				// A press on nothing does nothing.
				if (col != null) {
					// A collider tagged InteriorCollider is a child, so setup targets its parent
					// transform.
					if (col.transform.tag == "InteriorCollider") {
						// In Edit mode a long press selects the interior only when the editor has
						// no target yet.
						if (RoomMode == eRoomMode.Edit) {
							//調整モード
							if (InteriorEditor.target == null) {
								// Room position when the press began; the action is dropped if the
								// room has moved more than 0.5 units since, meaning the press
								// became a drag.
								var roomPos = objects.Room.transform.localPosition;
								var pushTarget = col.transform;
								// The action runs only if the button stays down for TapWaitTime
								// seconds.
								IEnumerator ie = CheckLongPress(TapWaitTime,
									() => {
										if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f)
										{
											var trans = GetCurrentHitCollider();
											// The press must still be over the same collider it
											// started on.
											if (trans != null && pushTarget == trans.transform)
											{
												ItemManager.RoomAction(
													() =>
													{
														StartSetup(col.transform.parent);
														LastTransform = col;
														ItemManager.ActionOk();
													}
												);
											}
										}
									});
								StartCoroutine(ie);
							}
						}
						else if (RoomMode == eRoomMode.Setup) {
							// Base and floor colliders are ignored during setup.
							if (col.name == "FloorBase" || col.name == "WallBase" || col.name == "floor") {
								//なにもしない
							} else {
								// Only a tap on a different collider switches the selection.
								if (col != LastTransform) {
									//選択の切り替わり
									bool checkTargetFlg = InteriorEditor.BtnOk (false);
									// BtnOk(false) reports whether the current target may be
									// released; if not, the tap is ignored.
									if (checkTargetFlg) {
										var roomPos = objects.Room.transform.localPosition;
										var pushTarget = col.transform;

										// Turning off the wall edit colliders lets the hit test
										// reach the interior beneath, so col is looked up again.
										ResetColider ();
										// The lambda captures col, so StartSetup uses this
										// re-queried collider.
										col = GetCurrentHitCollider ();
										IEnumerator ie = CheckLongPress(TapWaitTime, () => {
											if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f)
											{

												var trans = GetCurrentHitCollider();
												// Re-enables the wall edit colliders and hides all
												// edit masks before the selection changes.
												ReStartColider ();
												if (trans != null && pushTarget == trans.transform)
												{
													ItemManager.RoomAction(
														() =>
														{
															StartSetup(col.transform.parent);
															LastTransform = col;
															// Depth is re-sorted because the released target may
															// have moved.
															ZSortInterior();
															ItemManager.ActionOk();
														}
													);
												}
											}
										});
										StartCoroutine(ie);
									}
								}
							}
						}
					} else if (col.transform.tag == "Interior" || col.transform.tag == "Wall"  || col.transform.tag == "Floor") {
							// A long press on the floor base in Edit mode opens floor replacement.
							if (col.name == "FloorBase"  && RoomMode == eRoomMode.Edit) {
							    var roomPos = objects.Room.transform.localPosition;
							    var pushTarget = col.transform;
							    IEnumerator ie = CheckLongPress(TapWaitTime,
								    () => {
								     //押してるラインが変わっていないか
								    if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
									    //押してる箇所がFloorBaseか
										var trans = GetCurrentHitCollider();
										if (trans != null && pushTarget == trans.transform)
										{
											ItemManager.RoomAction( () => 
											{
												EditFloor();
												ItemManager.ActionOk();
											});
										}
									    }
								    });
							    StartCoroutine(ie);
							}
						else if(col.name == "WallBaseRight" || col.name == "WallBaseLeft") {
								//壁大
								if (RoomMode == eRoomMode.Edit) {
									// A long press on either wall base in Edit mode opens wall
									// replacement for that side.
									var roomPos = objects.Room.transform.localPosition;
									var pushTarget = col.transform;
									IEnumerator ie = CheckLongPress (TapWaitTime,
										                () => {
										                    //押してるラインが変わっていないか
										                    if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
											                    //押してる箇所が WallBaseRight か WallBaseLeftか
											                    var trans = GetCurrentHitCollider();
											                    if (trans != null && pushTarget == trans.transform)
											                    {
												                    ItemManager.RoomAction( () => {
													                    // The collider name picks the side.
													                    EditWall (col.gameObject.name);
													                    ItemManager.ActionOk();
												                    }); 
											                    }
										                    }
									                    });
									StartCoroutine (ie);
								}
							}
							else if (RoomMode == eRoomMode.Edit) {
								//調整モード
								if (InteriorEditor.target == null) {
									// Directly tagged Interior, Wall or Floor colliders are edited
									// as themselves, not through their parent.
									var roomPos = objects.Room.transform.localPosition;
									var pushTarget = col.transform;
									IEnumerator ie = CheckLongPress(TapWaitTime,
										() => {
											if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
												var trans = GetCurrentHitCollider();
												if (trans != null && pushTarget == trans.transform)
												{
													ItemManager.RoomAction(() => {
														StartSetup(col.transform);
														LastTransform = col;
														ItemManager.ActionOk();
													});
												}
											}
										});
									StartCoroutine(ie);
								}
							} else if (RoomMode == eRoomMode.Setup) {
								// Same selection switch as for InteriorCollider, but targeting the
								// collider's own transform.
								if (col.name == "FloorBase" || col.name == "WallBase" || col.name == "floor") {
									//なにもしない
								} else {
									if (col != LastTransform) {
										//選択の切り替わり
										bool checkTargetFlg = InteriorEditor.BtnOk (false);
										if (checkTargetFlg) {
											var roomPos = objects.Room.transform.localPosition;
											var pushTarget = col.transform;

											ResetColider ();
											col = GetCurrentHitCollider ();
											IEnumerator ie = CheckLongPress(TapWaitTime, () => {
												if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
													var trans = GetCurrentHitCollider();
													ReStartColider ();
													if (trans != null && pushTarget == trans.transform)
													{
														ItemManager.RoomAction(
															() =>
															{
																StartSetup(col.transform);
																LastTransform = col;
																ZSortInterior();
																ItemManager.ActionOk();
															}
														);
													}
												}
											});
											StartCoroutine (ie);
										}
									}
								}
							}
					}
					//マルチボタン
					else if (col.name == "room_btn_ok") {
						// OK button: if the target may be released, a bag item placed this session
						// is confirmed through RItem.SetOk; otherwise only ActionOk runs.
						ItemManager.RoomAction(() => {
							bool checkTargetFlg = InteriorEditor.BtnOk (true);
							if (checkTargetFlg) {
								if (isSetFlg) {
									RItem.SetOk(LastSetItem);
									LastSetItem = null;
								} else {
									ItemManager.ActionOk();
								}
								isSetFlg = false;
							}
							else
							{
								ItemManager.ActionOk();
							}
						});

					}
					else if (col.name == "room_btn_back") {
						// インテリア戻し
						ItemManager.RoomAction(() => {
							// Back undoes the editor change and returns the item through BackItem.
							InteriorEditor.BtnBack ();
							BackItem ();
							isSetFlg = false;
						});
					}
					else if (col.name == "room_btn_cancel") {
						ItemManager.RoomAction(() => {
							// With no freshly placed item, cancel just ends editing.
							if (LastSetItem == null) {
							    InteriorEditor.BtnCancel ();
									ItemManager.ActionOk();
							} else {
								// If the target is the item just placed, cancelling returns it to
								// the bag instead of leaving it in the room.
								if(InteriorEditor.target.GetComponent<InteriorObject>().InteriorStatus.uid == LastSetItem.uid)
								{
									InteriorEditor.BtnBack ();
									BackItem ();
									LastSetItem = null;
								}
								else
								{
									InteriorEditor.BtnCancel ();
									ItemManager.ActionOk();
								}
							}
							isSetFlg = false;
						});
					}
					else if (col.name == "room_btn_turn") {
						// Turn button mirrors the current target through the editor.
						ItemManager.RoomAction(() => {
							InteriorEditor.BtnTurn ();
							ItemManager.ActionOk();
						});
					}
				}
			}
		}
	}


	//長押しチェック
	private IEnumerator CheckLongPress(float timeOut = 1f, System.Action pressAction = null)
	{
		// Ends without running the action if the button is released before timeOut seconds have
		// passed; with 0.7 seconds at 60 frames per second that is about 42 frames.
		while (true)
		{
			if (!Input.GetMouseButton(0))
			{
				break;
			}

			// The button is checked before time is subtracted, so a release on any frame cancels
			// the action.
			timeOut = timeOut - Time.deltaTime;
			if (timeOut <= 0f)
			{
				if (pressAction != null)
				{
					pressAction.Invoke();
				}
				break;
			}

			yield return 0;
		}
		// One more frame passes before the coroutine ends.
		yield return 0;
	}

	/// <summary>
	/// あたり判定チェック
	/// </summary>
	private Collider2D GetCurrentHitCollider()
	{
		// Converts the pointer to world space; OverlapPoint only checks that something is under
		// it.
		Vector2 cursor = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
		var overlapedCollider = Physics2D.OverlapPoint(cursor);
		if (overlapedCollider != null)
		{
			//タップした時、カーソル位置からRayを飛ばす
			RaycastHit2D hit2D = Physics2D.Raycast(cursor, -Vector2.up);
			if(hit2D.collider != null)
			{
				return hit2D.collider;
			}
		}
		return null;
	}



	/// <summary>
	/// 訪ねてきた人を追加する
	/// </summary>
	public void AddFriend()
	{
		// Does nothing until LoadRoomScene has found the scene, or while that scene is not
		// current.
		if(mRoomScene == null)
		{
			return;
		}
		if(mRoomScene.CheckScene() == false)
		{
			return;
		}

		NonBasePopUp vPopUp = new NonBasePopUp();
		CUser cgi_user = new CUser();
		CCloset cgi_closet = new CCloset();
		// With no guest or an empty user id, FriendFlg is set and nothing is shown.
		cgi_user.getGuestInfo(this, (CIGuestInfo result)=>{
			//訪ねてきた人がいなかったら終わり
			if(result == null)
			{
				FriendFlg = true;
				return;
			}
			if (string.IsNullOrEmpty (result.user_id)) {
				FriendFlg = true;
				return;
			}

			List<string> avatarList = new List<string> ();
            // Starts from the default female clothing, skipping entries whose type is "2".
            standData.default_clothing.FindAll(a => a.sex == "female" && a.type != 2.ToString()).ForEach(obj => {
                avatarList.Add(obj.id.ToString());

            });
            // Each guest item is looked up and added only if its group_id is below 51.
            result.avatar_list.ForEach (obj => {
				cgi_closet.FindById (this, obj.id, (CIUserClothing ClothingData) => {
					if (ClothingData != null) {
						if (ClothingData.group_id < 51) {
							avatarList.Add (obj.id.ToString ());
						}
					}
				});
			});

			ChangeSceneManager.instance.ResetLoadingTimer();
			// Loads the guest's avatar from the collected id list; a null result still sets
			// FriendFlg so Update can finish.
			AvatarManager.instance.LoadAvatarCoordinate(AvatarManager.eBaseType.female,avatarList,(obj) =>
				{
					ChangeSceneManager.instance.ResetLoadingTimer();
					if(obj == null)
					{
						FriendFlg = true;
						return;
					}

					// The avatar is placed only if the room scene is still current when the load
					// completes.
					if(mRoomScene != null && mRoomScene.CheckScene())
					{
						obj.transform.SetParent(PlayerLayer.transform);
						obj.transform.localScale = Vector3.one;
						FemalePlayer aPlayer = obj.AddComponent<FemalePlayer>();
						aPlayer.SetZet = -1f;
						// Starting spot of the guest avatar, away from the player avatars.
						obj.transform.localPosition = new Vector3(-30,-30,0);
						obj.transform.localRotation = Quaternion.identity;
						FriendFlg = true;
					}
				});
		}, vPopUp);
	}

	//ルームのトップ部分を編集モードにする
	public void TopEditButtonDown()
	{
		// Enters edit mode: the edit panel is moved to anchored zero, and EditComplete moves it
		// back to y -2000.
		objects.UIRoomTop.SetActive (false);
        objects.UIRoomEdit.transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
		PlayerLayer.SetActive (false);
		RoomMode = eRoomMode.Edit;

		// The bottom bar is reloaded with the edit mode message; other modes destroy it.
		UiBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
		UiBottom.SetText (BottomTextList.eBottomMesId.RoomEditMode);
	}

	public void GoGacha()
	{
		// Scene change runs inside MainAction, with ActionOk called before the fade starts.
		ItemManager.MainAction(() => {
			ItemManager.ActionOk();
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Gacha_Top,ChangeSceneManager.eChangeType.Fade
				, SceneManager.ChangeType.CurrentNoStack, true, 0);
		});
	}

	public void GoShop()
	{
		ItemManager.MainAction(() => {
			ItemManager.ActionOk();
			CachedMonoSingleton<SceneManager>.instance.ChangeScene(SceneList.eScene._Shop ,ChangeSceneManager.eChangeType.Fade
				, SceneManager.ChangeType.CurrentNoStack, true, 0);
		});
	}

	/// <summary>
	/// 編集完了
	/// </summary>
	public void EditComplete()
	{
		// Leaves edit mode, restores the top UI and avatars, and always saves.
		ItemManager.MainAction(() => {
			objects.UIRoomTop.SetActive (true);
            objects.UIRoomEdit.transform.GetComponent<RectTransform> ().anchoredPosition = new Vector2(0, -2000);
			PlayerLayer.SetActive (true);
			objects.UIRoomSetup.SetActive (false);
			RoomMode = eRoomMode.Normal;
			CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom ,true);

			SaveInterior();
			SaveFlg = false;

			ItemManager.ActionOk();
		});
	}

	/// <summary>
	/// 売却
	/// </summary>
	public void SaleAll()
	{
		// SaveEndFlg is forced true first, so the wait below only blocks when a save was actually
		// started here.
		ItemManager.MainAction(() => {
			RoomMode = eRoomMode.Sale;
			SaveEndFlg = true;
			if(SaveFlg)
			{
				SceneAccessoryManager.instance.ShowConnecting();
				SaveFlg = false;
				SaveInterior();
			}
			StartCoroutine(WaitChangeSceneSaleAll());
		});
	}
	/// <summary>
	/// 操作が終わるまで待つ
	/// </summary>
	/// <returns>The change scene sale all.</returns>
	private IEnumerator WaitChangeSceneSaleAll()
	{
		// Waits for any pending save, then reloads the user's interior items.
		while(SaveEndFlg == false)
		{
			yield return null;
		}
		StartCoroutine(ItemManager.InitInterior());
		// The sale panel is found by name and child path.
		var RoomSale = GameObject.Find("room_sale");
		var TabBase  = RoomSale.transform.Find("TabBase/TabBaseSale(Clone)").gameObject;
		var UserTabManager = TabBase.transform.GetComponent<UserTabManager>();

		var SaleItemManager = RoomSale.transform.GetComponentInChildren<RoomSaleItemManager>();
		UserTabManager.ResetPosition();

		SaleItemManager.ChangeSceneFlg = true;
		SaleItemManager.SkipFlg = false;
		RItem.SkipFlg = true;

		// Also waits for the sale list's own coroutine before switching the bottom bar.
		while(SaveEndFlg == false || SaleItemManager.CoroutineFlg == true)
		{
			yield return null;
		}

		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom ,true);
		UiBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
		UiBottom.SetText (BottomTextList.eBottomMesId.RoomSaleMode);
		// The sale manager calls this later; it pins the sale panel to the bottom edge and moves
		// the edit panel off screen.
		SaleItemManager.MainChange = delegate {
			RoomSale.transform.GetComponent<RectTransform> ().anchorMin = new Vector2(0f, 0f);
			RoomSale.transform.GetComponent<RectTransform> ().anchorMax = new Vector2(1f, 0f);
			RoomSale.transform.GetComponent<RectTransform> ().pivot = new Vector2(0.5f, 0f);
			RoomSale.transform.GetComponent<RectTransform> ().anchoredPosition = Vector2.zero;
            objects.UIRoomEdit.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -2000);
			ItemManager.ActionOk();
			SceneAccessoryManager.instance.HideConnecting();
		};
	}


	/// <summary>
	/// 対象部屋見せる
	/// </summary>
	public void LookRoom(float posX,float posY)
	{
		var pos = objects.Room.transform.localPosition;
		// Scrolls the room opposite to the given point, scaled by 0.01; posX 300 moves the room to
		// x -3.
		pos.x = posX * -0.01f;
		pos.y = posY * -0.01f;
		objects.Room.transform.localPosition = pos;
	}

	/// <summary>
	/// 対象にしているインテリアを見せる
	/// </summary>
	public void LookInterior(int furnitureId, int index = 0)
	{
		GameObject target;
		// Centres on the index-th interior with this furniture id: index 1 skips the first match
		// and stops at the second; if none matches, the room stays put.
		foreach (var item in m_Interiors) {
			target = item;
			var status = target.GetComponent<InteriorObject> ().InteriorStatus;
			if (status.furniture_id == furnitureId) {
				if (index <= 0) {
					// The room moves to the negated object position, with y raised by 1 and z
					// kept.
					var pos = -target.transform.localPosition;
					pos.z = objects.Room.transform.localPosition.z;
					pos.y = pos.y + 1;
					objects.Room.transform.localPosition = pos;
					break;
				} else {
					index--;
				}
			}
		}
	}

	/// <summary>
	/// 編集状態にする
	/// </summary>
	/// <param name="editTrans">Edit trans.</param>
	public void StartSetup(Transform editTrans)
	{
		// Gives the editor this target and switches to the setup panel and Setup mode.
		InteriorEditor.gameObject.SetActive (true);
		InteriorEditor.SetTarget (editTrans);
		objects.UIRoomTop.SetActive (false);
		objects.UIRoomEdit.SetActive (false);
		objects.UIRoomSetup.SetActive (true);
		PlayerLayer.SetActive (false);
		RoomMode = eRoomMode.Setup;

		//モード切り替え
		if (editTrans.tag == "Wall") {
			EditMode = eEditMode.WallInterior;

			if(editTrans.localScale.x < 0f)
			{
				ActiveEditMask(EditMask.WALL,WallManager.Walltype.right);
			}
			else
			{
				ActiveEditMask(EditMask.WALL,WallManager.Walltype.left);
			}
		} else if (editTrans.tag == "Interior") {
			EditMode = eEditMode.Interior;
			ActiveEditMask(EditMask.FLOOR);
		} else if (editTrans.tag == "Floor") {
			EditMode = eEditMode.Floor;
			ActiveEditMask(EditMask.FLOOR);
		} else {
			Debug.LogError ("Interior Tag Error.");
		}

		// The bottom bar is removed during setup; SetupExit loads it again.
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom ,true);
	}

	//コライダーの削除
	public void ResetColider()
	{
		// Disables wall edit polygon colliders so Update's hit test can reach interiors behind
		// them.
		if (objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D> () != null) {
			objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D> ().enabled = false;
		}
		if (objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D> () != null) {
			objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D> ().enabled = false;
		}
	}
	//コライダーの再開
	public void ReStartColider()
	{
		// Also hides every edit mask, not just the colliders.
		ActiveEditMask(EditMask.NONE);

		if (objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D> () != null) {
			objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D> ().enabled = true;
		}
		if (objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D> () != null) {
			objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D> ().enabled = true;
		}
	}


	/// <summary>
	/// 右と左チェック
	/// </summary>
	/// <param name="editTrans">Edit trans.</param>
	public void CheckWallRL(Transform editTrans)
	{
		// Updates the wall mask side from the target's x scale, only in wall editing modes.
		if(EditMode != eEditMode.Wall && EditMode != eEditMode.WallInterior)
		{
			return;
		}

		if(editTrans.localScale.x < 0f)
		{
			ActiveEditMask(EditMask.WALL,WallManager.Walltype.right);
		}
		else
		{
			ActiveEditMask(EditMask.WALL,WallManager.Walltype.left);
		}

	}

	/// <summary>
	/// 壁のための情報チェック
	/// </summary>
	/// <param name="editTrans">Edit trans.</param>
	public bool IsCheckWall(Transform editTrans)
	{
		// True only in Wall mode with a target, when both transforms have x scales of the same
		// sign; a zero scale gives false.
		if(EditMode != eEditMode.Wall)
		{
			return false;
		}
		if(InteriorEditor.target == null)
		{
			return false;
		}
		if(editTrans.localScale.x < 0f && InteriorEditor.target.localScale.x < 0f)
		{
			return true;
		}
		else if(editTrans.localScale.x > 0f && InteriorEditor.target.localScale.x > 0f)
		{
			return true;
		}
		return false;
	}



	/// <summary>
	/// インテリアの保存
	/// </summary>
	public void SaveInterior()
	{
		// Cleared until the server replies; SaleAll waits on it.
		SaveEndFlg = false;
		var SaveDataList = new List<CIUserFurniture>();
		var SaveDataTest  = new CIUserFurniture();
		// Only RUNNING interiors are sent, each with its current position and direction taken from
		// the sign of its x scale.
		foreach (var item in m_Interiors) {
			var interior = item.GetComponent<InteriorObject> ().InteriorStatus;
			if (interior.status == (int)MISC.FUNITURE_STATUS.RUNNING)
			{
				SaveDataTest = new CIUserFurniture ();
				// The interior's own status record is reused, so the position written here also
				// updates that object's InteriorStatus.
				SaveDataTest = interior;
				SaveDataTest.pos_x = item.transform.localPosition.x;
				SaveDataTest.pos_y = item.transform.localPosition.y;
				SaveDataTest.direction = 0;
				if (item.transform.localScale.x < 0f)
				{
					SaveDataTest.direction = 1;
				}
				SaveDataList.Add (SaveDataTest);
			}
		}
		var CurrentWallLeft = WallManager.CurrentWallLeft;
		// Walls and floor are sent only when they are not the default id, as uid, value and
		// direction with zero position; the right wall uses direction 1.
		if (CurrentWallLeft != null && CurrentWallLeft.furniture_id != DefaultWallid) {
			SaveDataTest = new CIUserFurniture ();
			SaveDataTest.uid       = CurrentWallLeft.uid;
			SaveDataTest.pos_x     = 0;
			SaveDataTest.pos_y     = 0;
			SaveDataTest.direction = 0;
            SaveDataTest.value     = CurrentWallLeft.value;
			SaveDataList.Add (SaveDataTest);
		}
		var CurrentWallRight = WallManager.CurrentWallRight;
		if (CurrentWallRight != null && CurrentWallRight.furniture_id != DefaultWallid) {
			SaveDataTest = new CIUserFurniture ();
			SaveDataTest.uid       = CurrentWallRight.uid;
			SaveDataTest.pos_x     = 0;
			SaveDataTest.pos_y     = 0;
			SaveDataTest.direction = 1;
            SaveDataTest.value     = CurrentWallRight.value;
			SaveDataList.Add (SaveDataTest);
		}
		var CurrentFloor = FloorManager.CurrentFloor;
		if (CurrentFloor != null && CurrentFloor.furniture_id != DefaultFloorId) {
			SaveDataTest = new CIUserFurniture ();
			SaveDataTest.uid       = CurrentFloor.uid;
			SaveDataTest.pos_x     = 0;
			SaveDataTest.pos_y     = 0;
			SaveDataTest.direction = 0;
			SaveDataTest.direction = 0;
			SaveDataTest.value = CurrentFloor.value;
			SaveDataList.Add (SaveDataTest);
		}
        

        CRoom cgi = new CRoom ();
		// Both outcomes set SaveEndFlg; success reloads the item list and failure shows an error
		// popup.
		cgi.setFurnitures (this, SaveDataList, (bool result) => {
			if(result)
			{
				StartCoroutine(ItemManager.InitInterior());
				SaveEndFlg = true;
			}
			else{
				SaveEndFlg = true;
				UIPopupWindow.Open("save error!!!!");
			}

			SceneAccessoryManager.instance.HideConnecting();

		});
	}

	/// <summary>
	/// インテリアを削除
	/// </summary>
	/// <param name="obj">Object.</param>
	public void RemoveInterior(GameObject obj) {
		m_Interiors.Remove(obj);
	}
	/// <summary>
	/// インテリアを追加
	/// </summary>
	/// <param name="obj">Object.</param>
	public void AddInterior(GameObject obj) {
		m_Interiors.Add(obj);
	}



	/// <summary>
	/// インテリアの生成
	/// </summary>
	/// <param name="Id">Identifier.</param>
	public void InteriorAdd(string Id, CIUserFurniture UserFurniture = null,bool HaveItemFlg = false, System.Action EndAction = null) {

		// UserFurniture.type is read at once, so callers must pass a record despite the null
		// default.
		SaveFlg = true;

		CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomInterior(Id,UserFurniture.type, (obj) => {
			// Parented by type as in MakeRoom, then added to m_Interiors and put straight into
			// setup.
			switch (obj.GetComponent<InteriorObject> ().Type) {
			case eEditMode.WallInterior:
				obj.transform.SetParent (WallIntLayer.transform);
				break;
			case eEditMode.Interior:
				obj.transform.SetParent (InteriorLayer.transform);
				break;
			case eEditMode.Floor:
				obj.transform.SetParent (FloorIntLayer.transform);
				break;
			}
			ChangeSceneManager.instance.ResetLoadingTimer();
			m_Interiors.Add (obj);
			// An item taken from the bag makes the later OK confirm it through RItem.SetOk.
			if(HaveItemFlg)
			{
				isSetFlg = true;
			}
			StartSetup(obj.transform);

			InteriorObject interior = obj.GetComponent<InteriorObject> ();
			interior.InteriorStatus = UserFurniture;
			interior.uid = UserFurniture.uid;
			// Remembered so cancel, back and OK can recognise the item just placed.
			LastSetItem = UserFurniture;
			if (EndAction != null) {
				EndAction.Invoke();
			}
		});
	}

	/// <summary>
	/// 床の変更
	/// </summary>
	/// <param name="furniture">Furniture.</param>
	public void ChangeFloor(CIUserFurniture furniture, System.Action endAction = null)
	{
		// The manager records and completes the change before the tiles are rebuilt.
		SaveFlg = true;
		FloorManager.StartEdit(furniture);
		FloorManager.CompleteEdit(RItem);
		SetFloor(furniture.furniture_id,endAction);
	}

	private void SetFloor(int id,System.Action endAction = null)
	{
		// Rebuilds all floor tiles when the sprite arrives, then sets FloorInitFlg and calls
		// endAction.
		CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomPaper(id.ToString(),(int)CIFurniture.TypeEnum.FLOOR,(spr,spr_x,spr_y) =>
			{
				// Old tiles are destroyed from last to first so child indexes stay valid while
				// removing.
				Transform FloorItem = FloorLayer.transform.FindChild("FloorItem");
				int childCount = FloorItem.childCount;

				//子要素がなくなるまで繰り返す
				for(int i = childCount - 1; i >= 0; i--) 
				{
					Object.Destroy(FloorItem.GetChild(i).gameObject);
				}

				float x;
				float y;

				var spriteRect = spr.textureRect;
				// Ratio of sprite width to one tile unit; wider sprites give fewer tiles.
				float buff = spriteRect.width / _FLOOR_ONCE_WIDTH;


				//max を　floorsizewで割って　誤差があるのできり上げして生成数を指定する
				for (int w = 0 ; w < (_FLOOR_SIZE_W / buff) ;w++) {
					for (int h = 0 ; h < (_FLOOR_SIZE_H / buff) ;h++) {
						// Diamond layout: x = (h - w) * width / 2 and y = offset - (h + w) *
						// height / 2; for a 120x60 sprite at w 1, h 0, x is -60 and y is -30,
						// placed at (-0.6, -0.28).
						x = 0;
						var spriteRect2 = spr.textureRect;
						y =  -(spriteRect2.height / 2.0f) + 30f;
						x += h * (spr.textureRect.width * 0.5f);
						y -= h * (spr.textureRect.height * 0.5f);
						x -= w * (spr.textureRect.width * 0.5f);
						y -= w * (spr.textureRect.height * 0.5f);
						GameObject d = new GameObject ("Floor");
						d.AddComponent<SpriteRenderer> ().sprite = spr;
						d.transform.SetParent (FloorItem);
						d.transform.localPosition = new Vector3 (x * 0.01f,y * 0.01f + 0.02f,-0.1f); //テクスチャがレイヤー重なるのを防ぐため、少し奥に.
						d.transform.localScale = Vector3.one;
					}
				}

				// Set on every rebuild; Update only needs the first.
				FloorInitFlg = true;

				if (endAction != null) {
					endAction.Invoke();
				}
			});
	}

	public void EditFloor()
	{
		// A default floor cannot be edited, so nothing changes.
		if (FloorManager.IsDefaultFloor ())
			return;

		SaveFlg = true;
		FloorManager.StartEdit (null);

		// Floor editing uses the same WallRem room mode as wall editing.
		RoomMode = eRoomMode.WallRem;
		EditMode = eEditMode.Floor;

		objects.FloorEdit.SetActive (true);
		objects.UIRoomTop.SetActive (false);
		objects.UIRoomEdit.SetActive (false);
		objects.UIRoomSetup.SetActive (false);
		PlayerLayer.SetActive (false);
		objects.BtnToBag.SetActive (true);

		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);

		//弄りたいパーツ
		Transform btnObj = objects.BtnToBag.transform;
		var button = btnObj.GetComponent<Button> ();
		// Old listeners are removed first so repeated edits don't stack handlers on the bag
		// button.
		button.onClick.RemoveAllListeners ();
		// The bag button puts the default floor back and leaves setup.
		button.onClick.AddListener (() => {
			
			MonoSingleton<SoundManager>.instance.sePlay (SEID.BUTTON_OK);
			var DefaultData	= CreateDefaultFloor();
			SetFloor(DefaultData.furniture_id);
			FloorManager.StartEdit(DefaultData);
			FloorManager.CompleteEdit(RItem);
			SetupExit ();
		});
		// The wall side switch is hidden while the floor is edited.
		button = btnObj.Find ("wallchange_button").GetComponent<Button> ();
		button.gameObject.SetActive (false);
	}

	/// <summary>
	/// 名前を引数に左右で壁の変更を判断する
	/// </summary>
	/// <param name="Name">Name.</param>
	private void EditWall(string Name) {
		// Names other than the two wall bases are ignored.
		if (Name == "WallBaseRight") {
			EditWall (WallManager.Walltype.right);
		} else if (Name == "WallBaseLeft") {
			EditWall (WallManager.Walltype.left);
		}
	}

	/// <summary>
	/// 現在の壁から編集内容を開始
	/// </summary>
	public void EditWall(WallManager.Walltype wallType)
	{
		// SaveFlg is set even when a default wall makes the method return.
		SaveFlg = true;
		if (WallManager.IsDefaultWall (wallType)) {
			return;
		}

		WallManager.StartEdit(wallType);
		// Current sprites are kept so ClickChangeWall can restore the side it leaves.
		BackUpLWallSprite = WallImgL.sprite;
		BackUpRWallSprite = WallImgR.sprite;


		objects.FloorEdit.SetActive (false);
		objects.UIRoomTop.SetActive (false);
		objects.UIRoomEdit.SetActive (false);
		objects.UIRoomSetup.SetActive (false);
		PlayerLayer.SetActive (false);
		objects.BtnToBag.SetActive (true);
		ActiveEditMask (EditMask.WALL, wallType);

		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);

		//弄りたいパーツ
		Transform btnObj = objects.BtnToBag.transform;
		var button = btnObj.GetComponent<Button> ();
		button.onClick.RemoveAllListeners ();
		// The bag button resets the wall side now being edited to the default wall.
		button.onClick.AddListener (() => {
			MonoSingleton<SoundManager>.instance.sePlay (SEID.BUTTON_OK);
			var walltype = WallManager.EditWalltype;
			var DefaultData	= CreateDefaultWall(walltype);
			SetWall(DefaultData.furniture_id,walltype);
			WallManager.StartEdit(walltype,DefaultData);
			WallManager.CompleteEdit(RItem);
			SetupExit ();
		});

		button = btnObj.Find ("wallchange_button").GetComponent<Button> ();
		button.gameObject.SetActive (true);
		button.onClick.RemoveAllListeners ();
		button.onClick.AddListener (() => {
			MonoSingleton<SoundManager>.instance.sePlay(SEID.BUTTON_OK);
			// The side switch toggles which wall is edited and moves the mask with it.
			ActiveEditMask(EditMask.WALL,WallManager.SwapEditWalltype());
		});

		EditMode = eEditMode.Wall;
		RoomMode = eRoomMode.WallRem;
	}

	public void CanselEditWall()
	{
		SetupExit ();
	}

	private void SetWall(int id, WallManager.Walltype wallType,System.Action endAction = null)
	{
		// The callback writes the chosen side's sprite and sets that side's init flag before
		// endAction.
		System.Action<Sprite,int,int> setSprite;
		if(wallType == WallManager.Walltype.left)
		{
			setSprite = (spr,spr_x,spr_y) =>
				{
					WallImgL.sprite = spr;
					LWallInitFlg = true;
					if (endAction != null) {
						endAction.Invoke();
					}
				};
		}
		else
		{
			setSprite = (spr,spr_x,spr_y) =>
				{
					WallImgR.sprite = spr;
					RWallInitFlg = true;
					if (endAction != null) {
						endAction.Invoke();
					}
				};
		}

		// Id 0 clears the sprite at once without loading anything, still setting the init flag.
		if(id == 0)
		{
			setSprite.Invoke(null,0,0);
		}
		else
		{
			CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomPaper(id.ToString () ,(int)CIFurniture.TypeEnum.WALL, setSprite);
		}
	}

	public void ChangeWall(CIUserFurniture furniture, System.Action endAction = null)
	{
		SaveFlg = true;
		BackUpLWallSprite = WallImgL.sprite;
		BackUpRWallSprite = WallImgR.sprite;
		// Wall changes from the item list always start on the left side.
		var walltype = WallManager.Walltype.left;


		WallManager.StartEdit(walltype,furniture);
		SetWall(furniture.furniture_id,walltype,endAction);
		ActiveEditMask(EditMask.WALL,walltype);

		EditMode = eEditMode.Wall;
		RoomMode = eRoomMode.WallRem;
		objects.FloorEdit.SetActive (false);
		objects.UIRoomTop.SetActive (false);
		objects.UIRoomEdit.SetActive (false);
		PlayerLayer.SetActive (false);
		objects.WallChangeButton.SetActive (true);
		objects.UIRoomSetup.SetActive (true);
		CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts(UIPartsList.eUIParts.UIBottom, true);
	}

	private void ActiveEditMask(EditMask maskType,WallManager.Walltype wallType = WallManager.Walltype.left)
	{
		switch(maskType)
		{
		case EditMask.NONE:
			objects.WallEditL.SetActive (false);
			objects.WallEditR.SetActive (false);
			objects.FloorEdit.SetActive (false);
			break;
		case EditMask.FLOOR:
			objects.WallEditL.SetActive (false);
			objects.WallEditR.SetActive (false);
			objects.FloorEdit.SetActive (true);
			break;
		case EditMask.WALL:
			// Exactly one wall mask is shown, chosen by wallType.
			bool LeftFlg = wallType == WallManager.Walltype.left;
			objects.WallEditL.SetActive(LeftFlg);
			objects.WallEditR.SetActive(!LeftFlg);
			objects.FloorEdit.SetActive (false);
			break;
		}
	}

	/// <summary>
	/// 右側、左側入れ替え
	/// </summary>
	public void ClickChangeWall()
	{
		ItemManager.MainAction(() => {
			// SwapEditWalltype returns the new side: moving to the right, the right wall gets the
			// previewed sprite from the left and the left gets its backup back; the reverse for
			// the left.
			if(WallManager.SwapEditWalltype() == WallManager.Walltype.right)
			{
				WallImgR.sprite = WallImgL.sprite;
				WallImgL.sprite = BackUpLWallSprite;
				ActiveEditMask(EditMask.WALL,WallManager.Walltype.right);
			}
			else
			{
				WallImgL.sprite = WallImgR.sprite;
				WallImgR.sprite = BackUpRWallSprite;
				ActiveEditMask(EditMask.WALL,WallManager.Walltype.left);
			}
			ItemManager.ActionOk();
		});
	}

	/// <summary>
	/// キャンセルボタン
	/// </summary>
	public void CancelChangeWall()
	{
		// Reloads the wall ids the manager holds as current on both sides, dropping any preview.
		SetWall(WallManager.CurrentWallLeft.furniture_id, WallManager.Walltype.left);
		SetWall(WallManager.CurrentWallRight.furniture_id, WallManager.Walltype.right);
		SetupExit ();
	}
		

	/// <summary>
	/// 設置完了ボタンを押した時に
	/// </summary>
	public void OnClickComplete()
	{
		ItemManager.MainAction(() => {
			SetupComplete(true);
		});
	}

	/// <summary>
	/// セットアップ状態完了
	/// </summary>
	public void SetupComplete(bool BtnCompleteFlg = false)
	{
		// 床、壁の場合Interiorが無いので判断をわける
		if (EditMode == eEditMode.Wall) {
			SetupExit ();
			WallManager.CompleteEdit (RItem);
		}
		else if (EditMode == eEditMode.Floor) {
			// With no editor target there is nothing to confirm; ActionOk releases the action.
			if (!InteriorEditor.ChkTarget ()) {
				ItemManager.ActionOk();
				return;
			}
			CheckSetInteriorPop (BtnCompleteFlg);
		}
		else {
			if(!InteriorEditor.ChkTarget())
			{
				ItemManager.ActionOk();
				return;
			}
			CheckSetInteriorPop(BtnCompleteFlg);
		}
	}
	private void CheckSetInteriorPop(bool BtnCompleteFlg = false)
	{
		// Asks for confirmation before placing the current target.
		Pop_up.SetText ("インテリアを\n設置してもよろしいですか？");

		UIPopupWindow.OpenTemplate
		(UIPopupWindow.Type.CANCEL_OK, 
			"インテリア設置確認", string.Empty, Pop_up,
			()=>
			{
				//OKトリガー
				if (isSetFlg) {
					RItem.SetOk(LastSetItem);
					LastSetItem = null;
				}
				else if(BtnCompleteFlg)
				{
					ItemManager.ActionOk();
				}
				SetupExit ();
				isSetFlg = false;

				return true;
			},
			() =>
			{
				//ダメトリガー
				ItemManager.ActionOk();
				return true;
			}
		);
	}

	/// <summary>
	/// 抜ける
	/// </summary>
	public void SetupExit()
	{
		// Sorts depth first, then stores and releases the editor target, so BackItem can still
		// read it.
		ZSortInterior ();
		LastTarget = InteriorEditor.target;
		InteriorEditor.RemoveTarget ();
		InteriorEditor.gameObject.SetActive (false);
		objects.UIRoomTop.SetActive (false);
		objects.UIRoomEdit.SetActive (true);
		PlayerLayer.SetActive (false);
		objects.UIRoomSetup.SetActive (false);
		RoomMode = eRoomMode.Edit;
		EditMode = eEditMode.Normal;
		ActiveEditMask (EditMask.NONE);
		objects.WallChangeButton.SetActive (false);
		objects.BtnToBag.SetActive (false);

		UiBottom = (UIBottom)CachedMonoSingleton<UIPartsManager>.instance.LoadUIParts(UIPartsList.eUIParts.UIBottom, UIPartsManager.GrobalType.Normal, null);
		UiBottom.SetText (BottomTextList.eBottomMesId.RoomEditMode);
		// Leaving setup always marks the room as changed.
		SaveFlg = true;
	}

	/// <summary>
	/// インテリアを一つづつ戻す
	/// </summary>
	public void BackItem()
	{
		// With no freshly placed item, or a different one, the last target goes back to the bag
		// and any other placed item is confirmed; if the target is the placed item itself only
		// ActionOk runs.
		var LastSetStatus = LastTarget.GetComponent<InteriorObject> ().InteriorStatus;
		if (LastSetItem == null) {
			RItem.BackItem (LastSetStatus);
		} else if (LastSetItem.uid != LastSetStatus.uid) {
			RItem.BackItem (LastSetStatus);
			RItem.SetOk(LastSetItem);
		} else {
			ItemManager.ActionOk();
		}
        LastSetItem = null;
	}

	public void ZSortInterior()
	{
		// Only floor-standing Interior objects are sorted; wall interiors keep their depth.
		Queue<InteriorPointClass> BetData        = new Queue<InteriorPointClass>();
		for (int i = 0; i < m_Interiors.Count; i++) {
			if (m_Interiors[i].GetComponent<InteriorObject> ().Type == eEditMode.Interior) {
				BetData.Enqueue(m_Interiors[i].GetComponent<InteriorObject> ().ColZ());
			}
		}
		ZSort Zsort = new ZSort ();
		System.Collections.ArrayList SortData = new System.Collections.ArrayList ();
		while (BetData.Count > 0) {
			var buffData = BetData.Dequeue();
			SortData.Add (new ZSortObjData (buffData.FurnitureId,buffData.CenterPoint.x,buffData.CenterPoint.y,0,(int)buffData.ColliderCountX,(int)buffData.ColliderCountY,buffData.InteriorMgnification));
		}
		// The sorter returns entries carrying a depth posZ, and each is matched to an interior by
		// uid.
		System.Collections.ArrayList rcd = Zsort.setData (SortData);
		GameObject SetInterior;
		for (int cnt = 0; cnt < rcd.Count; cnt++) {
			SetInterior = m_Interiors.Find(item => item.GetComponent<InteriorObject> ().InteriorStatus.uid == ((ZSortObjData)rcd[cnt]).ID);
			if (SetInterior != null) {
				var setpos = SetInterior.transform.localPosition;
				// Depth becomes -posZ * 0.01, so posZ 3 gives z -0.03; an unmatched id is only
				// logged.
				setpos.z = -((ZSortObjData)rcd [cnt]).posZ * 0.01f;
				SetInterior.transform.localPosition = setpos;
				Debug.Log ("Sort Ok \n ID " + ((ZSortObjData)rcd [cnt]).ID +" \n posZ " + ((ZSortObjData)rcd [cnt]).posZ);
			} else {
				Debug.Log ("Id Error!!!! \n ID " + ((ZSortObjData)rcd [cnt]).ID + " \n posZ " + ((ZSortObjData)rcd [cnt]).posZ);
			}
		}
	}

	/// <summary>
	/// Z軸の調整を行う
	/// ソートを行っているためSortZを呼び出す。
	/// </summary>
	public void SetZOld()
	{
		// Lets each interior set its own z, without the shared sort.
		for (int i = 0; i < m_Interiors.Count; i++) {
			m_Interiors [i].GetComponent<InteriorObject> ().SetZ ();
		}
	}


	/// <summary>
	/// Footprint data from InteriorObject.ColZ; ZSortInterior passes the centre, collider counts
	/// truncated to int, and the scale factor to ZSortObjData.
	/// </summary>
	public class InteriorPointClass
	{
		//Itemのid
		public int       FurnitureId;

		//座標の4点
		public Vector2 PointP1;
		public Vector2 PointP2;
		public Vector2 PointP3;
		public Vector2 PointP4;

		//たんに画像の中心
		public Vector2 CenterPoint;

		//画像データから調査したサイズ
		public float ColliderCountX;
		public float ColliderCountY;

		//拡大率
		public float InteriorMgnification;
	}
}
