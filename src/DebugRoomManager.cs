/*
 * Runs a debug room scene where master furniture is browsed by type and placed in the room for
 * editing. Start loads the furniture list, seeds a cursor for each of types 1 to 5 in
 * TypeCountDic, and after system initialization starts LoadRoomScene, which places two avatars one
 * after the other and then tries to add a guest avatar. The next and previous buttons move a
 * type's cursor. SetInterior then loads the item under the cursor as a floor paper, a wall paper
 * or an interior object built from an asset bundle. Update turns a held press on an object into
 * InteriorEditor's target and switches RoomMode from Edit to Setup, and SetupExit switches it
 * back. SetFlg lets only one placement run at a time: SetInterior clears it, and the paper load
 * callbacks or SetupExit set it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using LitJson;

public class DebugRoomManager : Core.Base.CachedMonoSingleton<DebugRoomManager> {

	/// <summary>
	/// One floor tile is 120 by 60 pixels, a 2:1 isometric diamond. SetFloor divides the sprite
	/// width by this width to get how many tiles one sprite covers.
	/// </summary>
	public const float _FLOOR_ONCE_WIDTH  = 120;
	public const float _FLOOR_ONCE_HEIGHT =  60;

	public const float _WALL_ONCE_WIDTH  =  60;
	public const float _WALL_ONCE_HEIGHT = 102;

	public const float _FLOOR_IMAGE_WIDTH  = 600;
	public const float _FLOOR_IMAGE_HEIGHT = 300;

	/// <summary>
	/// Floor extent in tiles along each isometric axis. SetFloor divides it by the per-sprite rate
	/// to get the loop counts.
	/// </summary>
	public const float _FLOOR_SIZE_W = 25;
	public const float _FLOOR_SIZE_H = 25;

	public enum eEditMode
	{
		Floor,
		Wall,
		Interior,
		WallInterior,
	}

	public enum eRoomMode
	{
		Normal,
		Edit,
		Setup,
		Friend,
		Sale,
	}

	public UnityEngine.UI.Text InfoText = null;

	private CShop cShop = null;

	/// <summary>
	/// Master furniture list loaded in Start. Every browse and placement method filters it by type
	/// on each call, so cursors index into that filtered view.
	/// </summary>
	private List<CIMstFurniture> ClothigList = null;


	public GameObject ButtonBase = null;

	public SpriteRenderer RWallSprite = null;
	public SpriteRenderer LWallSprite = null;
	public UnityEngine.UI.Image Icon = null;

	private UserStandResource.UserStandResourceData standData;

	public GameObject    PlayerLayer   = null;
	public GameObject    FloorLayer    = null;
	public GameObject    InteriorLayer = null;
	public GameObject    FloorIntLayer = null;
	public GameObject    WallIntLayer  = null;
	public SpriteRenderer WallImgR     = null;
	public SpriteRenderer WallImgL     = null;
	public Transform LastTarget = null;

	public DebugRoomEditorCtrl InteriorEditor = null;
	public eEditMode EditMode = eEditMode.Interior;
	public List<GameObject> m_Interiors = new List<GameObject>();

	public eRoomMode RoomMode = eRoomMode.Edit;

	public bool IsUIDown      = false;
	public bool IsMoveInterior = false;

	[System.Serializable]
	private class GameObjects{
		public GameObject Room               = null;
		public GameObject FloorEdit          = null;
		public GameObject WallEditR          = null;
		public GameObject WallEditL          = null;
		public GameObject WallChangeButton   = null;
		public GameObject FloorObject        = null;
		public GameObject BtnToBag           = null;
	}
	[SerializeField]
	private GameObjects objects = null;

	public bool IsInit    = false;

	public bool SaveFlg    = false;
    public bool SaveEndFlg = false;

	private bool RWallInitFlg     = false;
	private bool LWallInitFlg     = false;
	private bool FloorInitFlg     = false;
	private bool InteriorInitFlg  = false;
	private bool FriendFlg        = false;
	/// <summary>
	/// Cursor for each furniture type into its filtered list, starting at 0. Only keys 1 to 5 are
	/// seeded, and reading any other type through the indexer throws KeyNotFoundException.
	/// </summary>
	private Dictionary<int, int> TypeCountDic = new Dictionary<int, int>();

	/// <summary>
	/// Placement gate. While false, SetInterior returns at once, so a second item cannot start
	/// loading before the previous one finishes or leaves setup.
	/// </summary>
	private bool SetFlg = true;
	/// <summary>
	/// Set when InteriorAdd is called with HaveItemFlg. The OK button then drops LastSetItem, and
	/// the ok, back and cancel buttons clear this flag.
	/// </summary>
	private bool isSetFlg = false;
	private bool LastBuyFlg = false;

	// 初期位置
	private Vector3 m_StartDownPos = Vector3.zero;
	public Sprite floorSprite = null;
	private RoomScene mRoomScene;
	public int DefaultFloorId;
	public int DefaultWallid;

	/// <summary>
	/// Furniture record of the object InteriorAdd placed most recently. The cancel button compares
	/// its uid with the editor's target to choose between BtnBack and BtnCancel.
	/// </summary>
	private CIUserFurniture LastSetItem = null;

	private bool PlayerFlg = false;
	private bool ButtonDispFlg = false;
	public bool SetCompleteFlg = false;

	/// <summary>
	/// Collider whose long press last started setup. In Setup mode, pressing that same collider
	/// again does nothing.
	/// </summary>
	private Collider2D LastTransform = null;

	/// <summary>
	/// Shows an error popup if the master list is null or empty, but carries on. The room itself
	/// loads only once SystemInitialize calls back.
	/// </summary>
	void Start(){
		cShop = new CShop();
		ClothigList = DataControllerBase.GetMasterFurniture(this, null);
		if(ClothigList == null || ClothigList.Count == 0)
        {
			UIPopupWindow.OpenTemplate(UIPopupWindow.Type.CLOSE,"エラー","アイテムが取得出来ませんでした",null,null,null);
        }

		// リソースシステム初期化
		Core.Base.CachedMonoSingleton<AppManager>.instance.SystemInitialize(() => {
			StartCoroutine(LoadRoomScene());
		});

		PlayerLayer.SetActive(false);

		// Seeds the cursors that SetInterior, ButtonNext and ButtonPrev read, so those lookups do
		// not throw for types 1 to 5.
		TypeCountDic[1] = 0;
		TypeCountDic[2] = 0;
		TypeCountDic[3] = 0;
		TypeCountDic[4] = 0;
		TypeCountDic[5] = 0;
	}

	/// <summary>
	/// Places the item under the cursor for Type. Type 1 goes to SetFloor, type 4 to SetWall, and
	/// any other type to InteriorAdd. For example, with four type-3 items and a cursor of 2,
	/// Result[2] loads and the text shows "3 / 4".
	/// </summary>
	public void SetInterior(int Type){
		if(SetFlg == false)
		{
			return;
		}
		// Closed here and reopened by the load callback for papers, or by SetupExit for interiors.
		// The two else branches below reopen it at once because nothing loads.
		SetFlg = false;
		CIUserFurniture TargetItem = new CIUserFurniture();
		TargetItem.type = Type;

		List<CIMstFurniture> Result = ClothigList.FindAll(item => item.type == Type);

		if(Result.Count != 0)
		{
			if(TypeCountDic[Type] < Result.Count ) 
			{
				int count = TypeCountDic[Type]; 
				InfoText.text = "読み込み中・・・・・・・・";

				int id = (int)Result[count].id;
				SetIcon(id);
				if(Type == 1)
				{
					SetFloor(id.ToString(),TargetItem);
				}
				else if(Type == 4)
				{
					SetWall(id.ToString(),TargetItem);
				}
				else
				{
					InteriorAdd(id.ToString(),TargetItem);
				}
				// Drawn right away, so it replaces the loading message before the asynchronous
				// load has finished.
				SetText(Result[TypeCountDic[Type]],TypeCountDic[Type] + 1 ,Result.Count);
			}
			else
			{
				SetFlg = true;
				InfoText.text = "これ以上ありません。";
			}
		}
		else
		{
			SetFlg = true;
			InfoText.text = "対象アイテムがありません";
		}
	}

	/// <summary>
	/// Reloads this debug scene with a fade, destroying all current scene objects, which also
	/// discards every placed item and cursor.
	/// </summary>
	public void Reset(){
		Core.Base.CachedMonoSingleton<SceneManager>.instance.ChangeScene(
			SceneList.eScene._DebugRoom,
			Core.Scene.ChangeSceneManager.eChangeType.Fade,
			SceneManager.ChangeType.ALLDestory,
			true);
	}

	/// <summary>
	/// PlayerFlg mirrors whether PlayerLayer is active. Start hides the layer, so the first call
	/// shows the avatars.
	/// </summary>
	public void PlayerOnOff()
	{
		if(PlayerFlg == false)
		{
			PlayerLayer.SetActive(true);
			PlayerFlg = true;
		}
		else
		{
			PlayerLayer.SetActive(false);
			PlayerFlg = false;
		}
	}

	/// <summary>
	/// Moves the cursor forward and refreshes only the icon and text; SetInterior does the placing.
	/// With three items and a cursor of 2, the cursor equals Count - 1, so item 3 is shown again
	/// with the end message put in front of it.
	/// </summary>
	public void ButtonNext(int Type)
	{
		InfoText.text = "読み込み中・・・・・・・・";

		List<CIMstFurniture> Result = ClothigList.FindAll(item => item.type == Type);

		// SetText overwrites InfoText first, and the end message is then prepended to that detail
		// text.
		if(Result.Count == 0 || TypeCountDic[Type] == Result.Count - 1)
		{
			if(Result.Count != 0)
			{
				SetText(Result[TypeCountDic[Type]],TypeCountDic[Type] + 1 ,Result.Count);
			}
			InfoText.text = "これ以上有りません。" + "\n" + InfoText.text; 
			return;
		}

		Debug.Log(TypeCountDic[Type]+ " < " + Result.Count);
		if(TypeCountDic[Type] < Result.Count ) 
		{
			TypeCountDic[Type]++;
			SetIcon((int)Result[TypeCountDic[Type]].id);
			SetText(Result[TypeCountDic[Type]],TypeCountDic[Type] + 1 ,Result.Count);
		}
		else
		{
			SetText(Result[TypeCountDic[Type]-1],TypeCountDic[Type] + 1,Result.Count);
		}
		
	}

	/// <summary>
	/// Mirror of ButtonNext. A cursor of 0, or an empty list, shows the end message and leaves the
	/// cursor where it is.
	/// </summary>
	public void ButtonPrev(int Type)
	{
		InfoText.text = "読み込み中・・・・・・・・";

		List<CIMstFurniture> Result = ClothigList.FindAll(item => item.type == Type);

		if(Result.Count == 0 || TypeCountDic[Type] == 0)
		{
			if(Result.Count != 0)
			{
				SetText(Result[TypeCountDic[Type]],TypeCountDic[Type] + 1 ,Result.Count);
			}
			InfoText.text = "これ以上有りません。" + "\n" + InfoText.text; 
			return;
		}

		if(TypeCountDic[Type] > 0 ) 
		{
			TypeCountDic[Type]--;
			SetIcon((int)Result[TypeCountDic[Type]].id);
			SetText(Result[TypeCountDic[Type]],TypeCountDic[Type] + 1 ,Result.Count);
		}
		else
		{
			SetText(Result[TypeCountDic[Type]-1],TypeCountDic[Type] + 1,Result.Count);
		}
	}

	/// <summary>
	/// Lists the item's master fields and its 1-based position, as in "2 / 5".
	/// </summary>
	private void SetText(CIMstFurniture Item ,int nowcount,int max)
	{
		InfoText.text = "id : " + Item.id + "\n"
					+  "type : " + Item.type + "\n"
					+  "rarity : " + Item.rarity + "\n"
					+  "name : " + Item.name + "\n"
					+  "sense : " + Item.sense + "\n"
					+  "price : " + Item.price + "\n"
					+  "size_x : " + Item.size_x + "    " 
					+  "size_y : " + Item.size_y + "\n"
					+  "bonus_type : " + Item.bonus_type + "    "
					+  "bonus_id : " + Item.bonus_id + "\n"
					+  "arrival_date : " + Item.arrival_date + "\n"
					+  "個数 : " + nowcount + " / " + max;
	}

	/// <summary>
	/// ButtonDispFlg is true while the buttons and info text are hidden. Each call flips both
	/// objects together.
	/// </summary>
	public void ButtonDisp()
	{
		if(ButtonDispFlg == false)
		{
			ButtonBase.SetActive(false);
			InfoText.gameObject.SetActive(false);
			ButtonDispFlg = true;
		}
		else
		{
			ButtonBase.SetActive(true);
			InfoText.gameObject.SetActive(true);
			ButtonDispFlg = false;
		}
	}

	/// <summary>
	/// Swaps the sprites of the two wall renderers through a temporary.
	/// </summary>
	public void ChangeWall()
	{
		Sprite Temp = LWallSprite.sprite;
		LWallSprite.sprite = RWallSprite.sprite;
		RWallSprite.sprite = Temp;

	}

	// アイコンを設定で返り値なし
	public void SetIcon(int id)
	{
		// Loads the "thumb_" sprite for the id. Icon changes only when the load callback runs.
		Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.LoadSprite("thumb_"+ id, (Sprite sprite) =>
		{
			Icon.sprite = sprite;
		});
	}

	/// <summary>
	/// Runs only when the current scene is one of the four listed names. The bundle path is the
	/// root path plus name plus ".unity3d". In any other scene it only logs an error, so action is
	/// never invoked.
	/// </summary>
	public void LoadRoomInterior(string name, int type, System.Action<GameObject> action)
	{
		SceneBase _Scene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
		//  ロードしているシーンが部屋シーンか、共通シーンの時に読み込み開始
		if( _Scene.mSceneName == "03_Room"|| _Scene.mSceneName == "99_Test" || _Scene.mSceneName == "08_ShopInterior" || _Scene.mSceneName == "94_DebugRoom")
		{
			Core.Base.CachedMonoSingleton<LoadAssetBundle>.instance.AsyncLoadAssetBundle(string.Format("{0}{1}.unity3d",LoadAssetBundle.GetRootPath(),name),(AssetBundle ab)=>{
				return AsyncLoadRoomInterior(name,type, ab, action);
			});
		}
		else
		{
			Debug.LogError("LoadRoomInterior is RoomScene Only.");
		}
	}
	
	/// <summary>
	/// Loads the texture named name and the "table" text asset from the bundle, and builds a sprite
	/// object with a centred pivot. Its type picks the edit mode and tag: 3 gives Interior, 2 gives
	/// Floor, 5 gives WallInterior with the "Wall" tag. Any other type logs an error and ends
	/// without calling action.
	/// </summary>
	private IEnumerator AsyncLoadRoomInterior(string name,int type,AssetBundle ab, System.Action<GameObject> action)
	{
		// 非同期でアセットを取得
		AssetBundleRequest abr = ab.LoadAsync(name, typeof(Texture2D));
		yield return abr;

		// テキストファイルを読み込む

		AssetBundleRequest abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;
        
		Texture2D tex = abr.asset as Texture2D;

		DebugCommon.ASSERT( tex != null );

		Sprite sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(0.5f, 0.5f));

		// 調度品行列の作成

		GameObject obj = new GameObject(name);
		obj.AddComponent<SpriteRenderer>().sprite = sprite;

		DebugInteriorObject interiaObj = obj.AddComponent<DebugInteriorObject>();

		if(type == 3)
		{
			interiaObj.Type = eEditMode.Interior;
			obj.tag = "Interior";		
		}
		else if(type == 2)
		{
			interiaObj.Type = eEditMode.Floor;
			obj.tag = "Floor";		
		}
		else if(type == 5)
		{
			interiaObj.Type = eEditMode.WallInterior;
			obj.tag = "Wall";		
		}
		else{
			Debug.LogError("LoadRoomInterior Error. 壁紙か床紙は");
			yield break;
		}

		// コライダ作成

		BoxCollider2D col = obj.AddComponent<BoxCollider2D>();
		// Converts pixels to units at 100 pixels per unit, matching the 0.01 factor used for every
		// position below.
		col.size = new Vector2(tex.width * 0.01f, tex.height * 0.01f);

		// table.bytesを取得
		TextAsset table = abrText.asset as TextAsset;

		// The table JSON holds the footprint in cells: data.x and data.y drive the collider grids
		// below.
		InteriorData interiorData = JsonMapper.ToObject<InteriorData>(table.text);

		float Int_X = System.Convert.ToSingle(interiorData.data.x);
		float Int_Y = System.Convert.ToSingle(interiorData.data.y);

		float img_L           = 0f;
		float img_B           = 0f;
		// Floor and interior cells follow the isometric grid. Each x step moves +60,+30 pixels and
		// each y step moves +60,-30 pixels. For a 240x180 texture with Int_Y of 1, the start is
		// (-60,-60), so cell (1,0) lands at (0,-30) pixels, which is (0,-0.3) local.
		if( type==3 || type == 2){
			img_L           = -(tex.width * 0.5f) + 60f;
			img_B           = -(tex.height * 0.5f) + 30f;
			// Each row of depth beyond one raises the start by 30 pixels. With Int_Y of 2, img_B
			// goes up by 30.
			img_B          -= (1f-Int_Y)*30f;
			GameObject ICO  = Resources.Load("Prefab/DebugInteriorCollder") as GameObject;
			for (int x = 0; x < Int_X; x++) {
				for (int y = 0; y < Int_Y; y++) {
					GameObject c_ico = Instantiate(ICO) as GameObject;
					c_ico.transform.SetParent(obj.transform);

					float c_x = img_L;
					float c_y = img_B;

					c_x += y * 60f;
					c_y -= y * 30f;

					c_x += x * 60f;
					c_y += x * 30f;
					
					DebugInteriorCollder interia = c_ico.transform.GetComponent<DebugInteriorCollder>();
					interia.Setup(new Vector3(c_x*0.01f,c_y*0.01f,0.1f));
				}
			}
		}
		else if(type == 5)
		{
			// Wall cells step +60,+30 per x like the floor, but each y step rises 72 pixels
			// straight up. They sit at z 0.9 instead of 0.1.
			img_L           = -(tex.width * 0.5f) + 30f;
			img_B           = -(tex.height * 0.5f) + 51f;
			GameObject ICO  = Resources.Load("Prefab/DebugWallCollder") as GameObject;
			for (int x = 0; x < Int_X; x++) {
				for (int y = 0; y < Int_Y; y++) {
					GameObject c_ico = Instantiate(ICO) as GameObject;
					c_ico.transform.SetParent(obj.transform);

					float c_x = img_L;
					float c_y = img_B;

					c_x += y * 0f;
					c_y += y*72f;

					c_x += x * 60f;
					c_y += x * 30f;
					
					DebugInteriorCollder interia = c_ico.transform.GetComponent<DebugInteriorCollder>();
					interia.Setup(new Vector3(c_x*0.01f,c_y*0.01f,0.9f));
				}
			}
		}
		// The callback gets the object only after all cell colliders exist, so InteriorAdd can
		// parent it and hand it to the editor fully built.
		if(action != null)
		{
			action(obj);
		}
		yield return 0;
	}


	// ゲームシーンの非同期処理
	private IEnumerator LoadRoomScene(){
		// Loads the two avatars in order, each waiting until its callback clears isLoaded. It then
		// caches RoomScene, marks IsInit and calls AddFriend, which needs mRoomScene.
		standData = UserStandResource.GetUserStandData();

		// ローディング終了フラグ
		bool isLoaded = true;

		// isLoaded stays true while loading, and the callback sets it false to release the wait
		// loop below.
		Core.Base.MonoSingleton<AvatarManager>.instance.MyAvatarCoordinate( (GameObject obj) =>
		{
			obj.transform.SetParent(PlayerLayer.transform);
			obj.transform.localScale    = Vector3.one;
			obj.AddComponent<FemalePlayer>();
			obj.transform.localPosition = new Vector3(4.3f,-6.5f,0f);
			obj.transform.localRotation = Quaternion.identity;
			isLoaded                    = false;

			Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
		});
	
		// 待機
		while( isLoaded ){
			yield return 0;
		}

		// ローディング終了フラグ
		isLoaded = true;

		// 5． アバター着せ替え
		Core.Base.MonoSingleton<AvatarManager>.instance.MainAvatarCoordinate((GameObject obj) => {
			obj.transform.SetParent(PlayerLayer.transform);
			obj.transform.localScale    = Vector3.one;
			obj.AddComponent<MalePlayer>();
			obj.transform.localPosition = new Vector3(6.8f,-6.6f, 0f);
			obj.transform.localRotation = Quaternion.identity;
			isLoaded                    = false;

			Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
		});
    
		// 待機
		while( isLoaded ){
			yield return 0;
		}
		isLoaded = true;

		mRoomScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene().GetComponent<RoomScene>();

		IsInit = true;


		AddFriend();
		yield return 0;
	}

	/// <summary>
	/// Acts only on the frame the button goes down while IsUIDown is set. The hit collider's tag
	/// and name pick the action, and most actions wait for a held press through CheckLongPress.
	/// </summary>
	void Update(){

		if(Input.GetMouseButtonDown(0) && IsUIDown) {

			Collider2D col = GetCurrentHitCollider();
			if(col != null) {
					
				switch(col.transform.tag){

				// These are the cell colliders built in AsyncLoadRoomInterior, so their parent is
				// the furniture object handed to StartSetup.
				case "InteriorCollider":
				{
					if(RoomMode == eRoomMode.Edit) {

						if(InteriorEditor.target == null) {

							Vector3 roomPos = objects.Room.transform.localPosition;
							Transform pushTarget = col.transform;

							StartCoroutine(CheckLongPress(0.5f, () => {
								// A press counts only if the room moved no more than 0.5 units
								// during the hold and the same collider is still under the
								// pointer, so a drag that scrolls the room does not start editing.
								if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
									Collider2D col2 = GetCurrentHitCollider();
									if(col2 != null && pushTarget == col2.transform) {
										StartSetup(col.transform.parent);
										LastTransform = col;
									}
								}
							}));
						}
					}else if(RoomMode == eRoomMode.Setup){
						if( col.name == "FloorBase" || col.name == "WallBase" || col.name == "floor"){
							break;
						}

						if( col != LastTransform){
							//	通常壁部屋の設定中にクリックした場合
							bool _ret = InteriorEditor.BtnOk(false);
							if( _ret )
							{
								Vector3 roomPos = objects.Room.transform.localPosition;
								Transform pushTarget = col.transform;

								// Wall edit colliders are turned off so the hit test can reach the
								// object underneath, and ReStartColider turns them back on in the
								// callback. pushTarget keeps the first collider hit for the
								// comparison.
								ResetColider();
								col = GetCurrentHitCollider();

								StartCoroutine(CheckLongPress(0.5f, () => {
									if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
										Collider2D col2 = GetCurrentHitCollider();
										ReStartColider();
										if(col2 != null && pushTarget == col2.transform) {
											StartSetup(col.transform.parent);
											LastTransform = col;
										}
									}
								}));
							}
						}
					}
				} break;
				case "Interior":
				case "Wall":
				// Direct hits on a furniture sprite's own box collider need a 1 second hold
				// instead of 0.5.
				case "Floor":{
					if(col.name == "FloorBase"){
						if(RoomMode == eRoomMode.Edit) {
							Vector3 roomPos = objects.Room.transform.localPosition;
							Transform pushTarget = col.transform;

							StartCoroutine(CheckLongPress(1f, () => {
								if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
									Collider2D col2 = GetCurrentHitCollider();
									if(col2 != null && pushTarget == col2.transform) {
										EditFloor();
									}
								}
							}));
						}
					}else if(col.name == "WallBaseRight" || col.name == "WallBaseLeft"){
						if(RoomMode == eRoomMode.Edit) {
							Vector3 roomPos = objects.Room.transform.localPosition;
							Transform pushTarget = col.transform;

							StartCoroutine(CheckLongPress(1f, () => {
								if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
									Collider2D col2 = GetCurrentHitCollider();
									if(col2 != null && pushTarget == col2.transform) {
										EditWall(col.name);
									}
								}
							}));
						}
					}else{
						if(RoomMode == eRoomMode.Edit) {
							if(InteriorEditor.target == null) {
								Vector3 roomPos = objects.Room.transform.localPosition;
								Transform pushTarget = col.transform;

								StartCoroutine(CheckLongPress(1f, () => {
									if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
										Collider2D col2 = GetCurrentHitCollider();
										if(col2 != null && pushTarget == col2.transform) {
											StartSetup(col.transform);
											LastTransform = col;
										}
									}
								}));
							}
						}else if(RoomMode == eRoomMode.Setup){
							if( col.name == "FloorBase" || col.name == "WallBase" || col.name == "floor"){
								break;
							}
							if( col != LastTransform){
								//	部屋の設定中にクリックした場合
								bool _ret = InteriorEditor.BtnOk(false);
								if( _ret )
								{
									Vector3 roomPos = objects.Room.transform.localPosition;
									Transform pushTarget = col.transform;

									ResetColider();
									col = GetCurrentHitCollider();

									StartCoroutine(CheckLongPress(1f, () => {
										if((objects.Room.transform.localPosition - roomPos).magnitude <= 0.5f) {
											Collider2D col2 = GetCurrentHitCollider();
											ReStartColider();
											if(col2 != null && pushTarget == col2.transform) {
												StartSetup(col.transform);
												LastTransform = col;
											}
										}
									}));
								}
							}
						}
					}
				} break;
				default:{

					// Editor buttons are matched by collider name rather than tag.
					if(col.name == "room_btn_ok"){
						if(InteriorEditor.BtnOk(true)){
							if(isSetFlg == true)
							{
								LastSetItem = null;
							}
							isSetFlg = false;
						}
					}else if(col.name == "room_btn_back"){
						InteriorEditor.BtnBack();
						isSetFlg = false;
					}else if(col.name == "room_btn_cancel"){
						if(LastSetItem == null)
						{
							InteriorEditor.BtnCancel();
						}
						else
						{
							// If the target being cancelled is the item just placed by
							// InteriorAdd, BtnBack is used and the record is dropped. Otherwise
							// BtnCancel is used.
							if(InteriorEditor.target.GetComponent<DebugInteriorObject>().InteriorStatus.uid == LastSetItem.uid)
							{
								InteriorEditor.BtnBack();
							 	LastSetItem = null;
							}
							else
							{
								InteriorEditor.BtnCancel();
							}
						}
						isSetFlg = false;
					}else if(col.name == "room_btn_turn"){
						InteriorEditor.BtnTurn();
					}

				} break;}
			}
		}
	}

	/// <summary>
	/// Counts timeOut down by each frame's delta while the button is held. Releasing first ends
	/// without calling pressAction. At 60 fps, 0.5 seconds is about 30 frames.
	/// </summary>
	IEnumerator CheckLongPress(float timeOut = 1.0f, System.Action pressAction = null) {

		while(true) {
			if(Input.GetMouseButton(0) == false) {
				break;
			}

			timeOut -= Time.deltaTime;
			if(timeOut <= 0f) {
				if(pressAction != null) {
					pressAction();
				}
				break;
			}

			yield return 0;
		}

		yield return 0;
	}

	/// <summary>
	/// OverlapPoint only checks that something lies under the pointer. The collider returned comes
	/// from a downward raycast from that same point.
	/// </summary>
	private Collider2D GetCurrentHitCollider() {
		Vector2 pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

		Collider2D hitCol = Physics2D.OverlapPoint(pos);
		if(hitCol != null) {
			RaycastHit2D hit2D = Physics2D.Raycast(pos, -Vector2.up);
			if(hit2D.collider != null) {
				return hit2D.collider;
			}
		}
		return null;
	}

	/// <summary>
	/// Does nothing until LoadRoomScene has cached a RoomScene that passes CheckScene, or when the
	/// guest has no user_id. The outfit list is the female default clothing excluding type "2",
	/// plus each guest avatar item whose closet lookup gives a group_id below 51.
	/// </summary>
	public void AddFriend()
	{
		if(mRoomScene == null || mRoomScene.CheckScene() == false){
			return;
		}

		CUser Cuser = new CUser();
		CCloset cCloset = new CCloset();

		Cuser.getGuestInfo(this, (CIGuestInfo result) => {
			if(string.IsNullOrEmpty(result.user_id)){
				return;
			}

			List<string> AvatarList = new List<string>();

			standData.default_clothing.FindAll(a => a.sex == "female" && a.type != 2.ToString()).ForEach((obj) => {AvatarList.Add(obj.id.ToString());});

			result.avatar_list.ForEach((obj) => {
				cCloset.FindById(this, obj.id , (CIUserClothing ClothingData) => {
					if(ClothingData != null && ClothingData.group_id < 51)
					{
						AvatarList.Add(obj.id.ToString());
					}
				});
			});

			Debug.Log(result.user_id + " : " + result.avatar_list.Count + "++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++");
			// ファイルの一括ロード開始
            Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();

			// アバター着せ替え
			Core.Base.MonoSingleton<AvatarManager>.instance.LoadAvatarCoordinate(AvatarManager.eBaseType.female, AvatarList,(GameObject obj) => {
				// ロード完了
				Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();
				// The scene is checked again because the avatar loads asynchronously and the room
				// may have gone by then.
				if(mRoomScene != null && mRoomScene.CheckScene())
				{
					obj.transform.SetParent(PlayerLayer.transform);
					obj.transform.localScale    = Vector3.one;
					obj.AddComponent<FemalePlayer>();
					obj.transform.localPosition =new Vector3(-30f,-30f,0f);
					obj.transform.localRotation = Quaternion.identity;
					FriendFlg = true;
				}
			});
		},null);
	}

	public void TopEditButtonDown(){
		RoomMode = eRoomMode.Edit;
	}

	/// <summary>
	/// Tag decides the mode and overlay. A wall with negative x scale, meaning mirrored, uses the
	/// right wall overlay, and otherwise the left. Floor and interior items use the floor overlay.
	/// </summary>
	public void StartSetup(Transform editTrans) {

		InteriorEditor.gameObject.SetActive(true);
		InteriorEditor.SetTarget(editTrans);

		RoomMode = eRoomMode.Setup;

		if(editTrans.tag == "Wall"){
			EditMode = eEditMode.WallInterior;
			objects.FloorEdit.SetActive(false);
			if(editTrans.localScale.x < 0) {
				objects.WallEditR.SetActive(true);
				objects.WallEditL.SetActive(false);
			}else{
				objects.WallEditL.SetActive(true);
				objects.WallEditR.SetActive(false);
			}
		}else if(editTrans.tag == "Interior"){
			EditMode = eEditMode.Interior;

			objects.FloorEdit.SetActive(true);
			objects.WallEditR.SetActive(false);
			objects.WallEditL.SetActive(false);
		}else if(editTrans.tag == "Floor"){
			EditMode = eEditMode.Floor;

			objects.FloorEdit.SetActive(true);
			objects.WallEditR.SetActive(false);
			objects.WallEditL.SetActive(false);
		}else{
			Debug.LogError("Interior Tag Error.");
		}

		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
	}

	/// <summary>
	/// Turns off the polygon colliders inside both wall overlays so presses pass through them. It
	/// leaves the overlays active.
	/// </summary>
	public void ResetColider(){
		if(objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D>() != null){
			objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D>().enabled = false;
		}
		if(objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D>() != null){
			objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D>().enabled = false;
		}
	}
	/// <summary>
	/// Hides every edit overlay, then turns the wall overlay colliders back on for the next setup.
	/// </summary>
	public void ReStartColider(){
		objects.FloorEdit.SetActive(false);
		objects.WallEditR.SetActive(false);
		objects.WallEditL.SetActive(false);
		if(objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D>() != null){
			objects.WallEditR.transform.GetComponentInChildren<PolygonCollider2D>().enabled = true;
		}
		if(objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D>() != null){
			objects.WallEditL.transform.GetComponentInChildren<PolygonCollider2D>().enabled = true;
		}
	}

	/// <summary>
	/// Applies the same sign-of-scale rule as StartSetup, but only in Wall or WallInterior mode.
	/// </summary>
	public void CheckWallRL(Transform editTrans) {

		if(EditMode != eEditMode.Wall && EditMode != eEditMode.WallInterior){
			return;
		}

		if(editTrans.localScale.x < 0) {
			objects.WallEditR.SetActive(true);
			objects.WallEditL.SetActive(false);
		}else{
			objects.WallEditL.SetActive(true);
			objects.WallEditR.SetActive(false);
		}
	}

	/// <summary>
	/// True only in Wall mode with a target, when both x scales share a strict sign. A zero scale
	/// on either side returns false.
	/// </summary>
	public bool IsCheckWall(Transform editTrans) {
		if(EditMode != eEditMode.Wall) {
			return false;
		}

		if(InteriorEditor.target == null) {
			return false;
		}

		if((editTrans.localScale.x < 0 && InteriorEditor.target.localScale.x < 0)
		|| (editTrans.localScale.x > 0 && InteriorEditor.target.localScale.x > 0)) {
			return true;
		}

		return false;
	}

	public void RemoveInterior(GameObject obj) {
		m_Interiors.Remove(obj);
	}

	public void AddInterior(GameObject obj) {
		m_Interiors.Add(obj);
	}

	/// <summary>
	/// UserFurniture must be non-null, because its type is read before loading and its uid is
	/// copied onto the object. The object is parented by edit mode, registered in m_Interiors, and
	/// put into setup right away.
	/// </summary>
	public void InteriorAdd(string Id,CIUserFurniture UserFurniture = null, bool HaveItemFlg = false) {
		LoadRoomInterior(Id,UserFurniture.type,(GameObject obj) => {
			switch(obj.GetComponent<DebugInteriorObject>().Type) {
				case eEditMode.WallInterior:obj.transform.SetParent(WallIntLayer.transform);break;
				case eEditMode.Interior:    obj.transform.SetParent(InteriorLayer.transform);break;
				case eEditMode.Floor:       obj.transform.SetParent(FloorIntLayer.transform);break;
			}
			Core.Base.MonoSingleton<Core.Scene.ChangeSceneManager>.instance.ResetLoadingTimer();

			m_Interiors.Add(obj);
			if(HaveItemFlg == true)
			{
				isSetFlg = true;
			}
			StartSetup(obj.transform);
			DebugInteriorObject Int = obj.GetComponent<DebugInteriorObject>();
			Int.InteriorStatus = UserFurniture;
			Int.uid = UserFurniture.uid;
			LastSetItem = UserFurniture;
		});
	}

	/// <summary>
	/// Loads paper kind 1, destroys every old tile under FloorItem, then lays new tiles. A
	/// 600-pixel-wide sprite gives rate 5, so 25/5 = 5 loops per axis and 25 tiles. Each x step
	/// moves +w/2,-h/2 and each y step moves -w/2,-h/2 pixels.
	/// </summary>
	public void SetFloor(string id,CIUserFurniture UserFurniture = null) {
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomPaper(id,1,(Sprite spr,int spr_x,int spr_y)=>{
			Transform Tree = FloorLayer.transform.FindChild("FloorItem");
			int ChildCount = Tree.childCount;

			for(int i=ChildCount -1; i>=0 ;i--){
				Destroy(Tree.GetChild(i).gameObject);
			}

			float rate    = spr.textureRect.width / _FLOOR_ONCE_WIDTH;
			float img_L   = 0;		// 画像の左の座標
			float img_B;		// 画像の下の座標

			for (int y=0; y<_FLOOR_SIZE_H/rate; y++){
				for (int x=0; x<_FLOOR_SIZE_W/rate; x++){
					img_L = 0;
					img_B = -(spr.textureRect.height/2)+30;

					img_L += x * (spr.textureRect.width * 0.5f);
					img_B -= x * (spr.textureRect.height * 0.5f);

					img_L -= y * (spr.textureRect.width * 0.5f);		// ヨコ
					img_B -= y * (spr.textureRect.height * 0.5f);		// タテ
					// 絨毯画像の表示

					GameObject obj = new GameObject("Floor");

					obj.AddComponent<SpriteRenderer>().sprite = spr;
					obj.transform.SetParent(Tree);
					obj.transform.localPosition = new Vector3(img_L * 0.01f, (img_B * 0.01f) + 0.02f, -0.1f);
					obj.transform.localScale = Vector3.one;
				}
			}
			// Reopening SetFlg here ends the floor placement that SetInterior started.
			SaveFlg = true;
			FloorInitFlg = true;
			SetFlg = true;
		});
	}
	

	private void EditFloor() {
	}

	private void EditWall(string Name) {
	}


	//  壁紙記事もどりボタン
	public void CanselEditWall()
	{
		objects.BtnToBag.SetActive(false);
		SetupExit();
	}

	/// <summary>
	/// Direction 0 puts the paper on the left wall, and any other value on the right.
	/// </summary>
	public void SetWall(string id,CIUserFurniture UserFurniture = null)
	{
		if(UserFurniture.direction == 0)
		{
			SetWallLeft(id);
		}
		else
		{
			SetWallRight(id);
		}
	}

	/// <summary>
	/// Always loads onto the left wall, then enters Wall mode with the floor overlay hidden and the
	/// bottom UI removed.
	/// </summary>
	public void SetWallRitem(string id,CIUserFurniture UserFurniture = null)
	{
		SetWallLeft(id);
		EditMode = eEditMode.Wall;

		objects.FloorEdit.SetActive(false);
		Core.Base.CachedMonoSingleton<UIPartsManager>.instance.DestroyUIParts (UIPartsList.eUIParts.UIBottom, true);
	}

	// 右壁紙をセットする	
	public void SetWallRight(string id)
	{
		// Paper kind 4 is used for both walls; only the target renderer differs.
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomPaper(id,4,(Sprite spr2,int spr_x2,int spr_y2)=>{
			WallImgR.sprite        = spr2;

			RWallInitFlg = true;
			SetFlg = true;
		});
	}
	
	// 左壁紙をセットする
	public void SetWallLeft(string id)
	{
		Core.Base.CachedMonoSingleton<AssetBundleManager>.instance.LoadRoomPaper(id,4,(Sprite spr,int spr_x,int spr_y)=>{
			WallImgL.sprite        = spr;

			LWallInitFlg = true;
			SetFlg = true;
		});
	}


	// 壁紙の切り替え
	public void ClickChangeWall()
	{
		// SwapEditWalltype returns the side now being edited. That side shows WallManager's
		// EditWall, and the other side shows its stored current paper. A furniture_id of 0 means
		// no paper, so the sprite is cleared.
		if(objects.WallChangeButton.GetComponent<WallManager>().SwapEditWalltype() == WallManager.Walltype.right)
		{
			CIUserFurniture obj = objects.WallChangeButton.GetComponent<WallManager>().CurrentWallLeft;
			if(obj.furniture_id != 0)
			{
				SetWallLeft(obj.furniture_id.ToString());
			}
			else
			{
				WallImgL.sprite = null;
			}

			obj = objects.WallChangeButton.GetComponent<WallManager>().EditWall;

			if(obj.furniture_id != 0)
			{
				SetWallRight(obj.furniture_id.ToString());
			}
			else
			{
				WallImgR.sprite = null;
			}
		}
		else
		{
			CIUserFurniture obj = objects.WallChangeButton.GetComponent<WallManager>().CurrentWallRight;
			if(obj.furniture_id != 0)
			{
				SetWallRight(obj.furniture_id.ToString());
			}
			else
			{
				WallImgR.sprite = null;
			}
			
			obj = objects.WallChangeButton.GetComponent<WallManager>().EditWall;

			if(obj.furniture_id != 0)
			{
				SetWallLeft(obj.furniture_id.ToString());
			}
			else
			{
				WallImgL.sprite = null;
			}
		}
	}

	/// <summary>
	/// Puts back both stored current walls, clearing a side whose id is 0, then leaves setup.
	/// </summary>
	public void CancelChangeWall()
	{
		int id = objects.WallChangeButton.GetComponent<WallManager>().CurrentWallLeft.furniture_id;
		if(id != 0)
		{
			SetWallLeft(id.ToString());
		}
		else
		{
			ClearWall(WallImgL);
		}

		id = objects.WallChangeButton.GetComponent<WallManager>().CurrentWallRight.furniture_id;
		if(id != 0)
		{
			SetWallRight(id.ToString());
		}
		else
		{
			ClearWall(WallImgR);
		}
		SetupExit();
	}

	private void ClearWall(SpriteRenderer Wall)
	{
		Wall.sprite = null;
	}

	/// <summary>
	/// Wall and Floor modes exit directly. Other modes stay in Setup, with SaveFlg unchanged,
	/// unless InteriorEditor.ChkTarget returns true.
	/// </summary>
	public void SetupComplete() {
		if(EditMode == eEditMode.Wall) {

			SetupExit();

		}else if(EditMode == eEditMode.Floor) {

			SetupExit();

		}else{

			bool ret = InteriorEditor.ChkTarget();
			if( ret == false ){
				return;
			}
			SetupExit();
		}
		SaveFlg = true;
	}

	public void SetupExit() {
		// 終わったらEditor外す
		LastTarget = InteriorEditor.target;
		InteriorEditor.RemoveTarget();
		InteriorEditor.gameObject.SetActive(false);

		RoomMode = eRoomMode.Edit;

		objects.FloorEdit.SetActive(false);
		objects.WallEditR.SetActive(false);
		objects.WallEditL.SetActive(false);
		// Reopens the placement gate that SetInterior closed for interior items.
		SetFlg = true;
	}
}
