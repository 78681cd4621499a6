/*
 * Loads prefabs, texts and textures from asset bundles and hands the results to caller callbacks,
 * and builds thumbnail paths and display names for reward types from master data. Each public Load
 * method forms the path as root path plus name plus ".unity3d" and gives LoadAssetBundle a lambda
 * that, once the bundle is open, returns a coroutine; that coroutine waits on an async asset load,
 * instantiates or wraps the asset, then calls the callback. Stills are kept as named children of
 * this manager, which is how LoadStill reuses what PreloadStill made, and abBack carries a bundle
 * from one LoadPrefab to the next. The room loaders start only in certain scenes, and MakeThumbUrl
 * and GetItemName switch over the same type codes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// AssetBundle管理.
/// </summary>
public class AssetBundleManager : Core.Base.CachedMonoSingleton<AssetBundleManager> {


	//--------------------------------------------------------------------
	// 定数
	//--------------------------------------------------------------------

	private const string ConsThumb = "thumb_";                  // Thumbイメージ
	private const string ConsItem  = "item_";                   // アイテム
	private const string ConsStar  = "star";                    // スター
	private const string ConsJewel = "jewel";                   // ジュエル
    private const string ConsStoryTicket = "storyticket";       // ストーリーチケット
    /// <summary>
    /// Built on ConsThumb, so voice thumbnails read "thumb_voice_" followed by a four-digit
    /// character id, for example "thumb_voice_0002".
    /// </summary>
    private const string ConsVoice = ConsThumb + "voice_";      // ボイス
    private const string ConsEpisode = ConsThumb + "story_";    // エピソード
	/// <summary>
	/// Format string whose {0} is the id given to MakeThumbUrl type 99; id 5 gives
	/// "img_chara_50101".
	/// </summary>
	private const string ConsCharaFace = "img_chara_{0}0101";   // キャラ顔
    private const string ConsGachaStory = "gacha_story_";      // ガチャ限定ストーリー情報
    private const string ConsGachaVoice = "gacha_voice_";      // ガチャ限定ボイス情報
    /// <summary>
    /// Used only by MakeThumbUrl type 22, when one present holds both an episode and a voice
    /// reward.
    /// </summary>
    private const string ConsGachaStoryVoice = "gacha_story_voice_"; // ガチャ限定ストーリー＆ボイス情報

	/// <summary>
	/// Bundle recorded by the last completed AsyncLoadPrefab; the next LoadPrefab passes it to
	/// UnloadAssetBundle before opening its own bundle.
	/// </summary>
	public AssetBundle abBack = null;                           // 前回AssetBundle破棄対象.

    /// <summary>
    /// キャラクタ表示
    /// </summary>
    /// <param name="name"></param>
    /// <param name="action"></param>
    public void LoadCharacter(string name, System.Action<Character> action, bool isActive = true) {

        // The bundle file and the prefab inside it share the same name; the lambda receives the
        // opened bundle and returns the coroutine that finishes the load.
        LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
                ( AssetBundle ab ) => { return AsyncLoadCharacter(name, ab, action, isActive); });
    }

    /// <summary>
    /// Runs once the bundle is open: waits for the async prefab load, instantiates it, sets its
    /// active state and attaches a new Character component, which is what the callback receives.
    /// </summary>
    IEnumerator AsyncLoadCharacter(string name, AssetBundle ab, System.Action<Character> action, bool isActive)
    {

        // AssetBundleからPrefab取得
        var abr = ab.LoadAsync(name, typeof(GameObject));
        // Yielding the request suspends the coroutine until loading is done, so abr.asset is ready
        // on the next line.
        yield return abr;
        Object obj = abr.asset;
        DebugCommon.ASSERT(obj != null);

        // Instantiateでコピー生成
        GameObject abChara = (GameObject)Instantiate(obj);
        // Activation is set before the Character is added, so with isActive false the caller gets
        // a hidden character it can place before showing it.
        abChara.SetActive(isActive);
        Character chara = abChara.AddComponent<Character>();
        action(chara);
        yield return 0;
        
    }

    /// <summary>
    /// スチル取得
    /// </summary>
    /// <param name="name"></param>
    /// <param name="action"></param>
    public void LoadStill(string name, System.Action<GameObject> action)
    {

        // HQ/LQ切り分け
        // HQはリネームなし
        // LQはリネームあり

        CUser cUser = new CUser();
        // The option query is asynchronous, so the bundle name is only decided, and the load only
        // started, inside this callback.
        cUser.GetUserOption(this, (result) =>
        {
            var resName = name;
            // With high quality off the low-quality variant is loaded: a name such as "still01"
            // becomes "still01_lq" for both the bundle file and the prefab inside it.
            if ( !result.still_high_quality ) {
                resName += "_lq";
            }

            // スチル再読み込みのために、Cacheを開放する。保持している列挙子が残っていると、旧来の読み込み状態を復元する。
            LoadAssetBundle.instance.ClearCache(true);
            LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + resName + ".unity3d",
                ( AssetBundle ab ) => { return AsyncLoadStill(resName, ab, action); });
        });
    }

    /// <summary>
    /// Stills live as children of this manager named after their prefab, so this lookup finds one
    /// already made by PreloadStill or an earlier LoadStill and reuses it instead of loading again.
    /// </summary>
    IEnumerator AsyncLoadStill(string name, AssetBundle ab, System.Action<GameObject> action)
    {

        // スチル表示チェック
        Transform stillObj = this.transform.FindChild(name);
        // A preloaded still had its Animators switched off; enabling them here starts its
        // animation when it is actually shown.
        if (stillObj != null) {
            Animator[] animator = stillObj.GetComponentsInChildren<Animator>();
            foreach (Animator anim in animator) {
                anim.enabled = true;
            }
            action(stillObj.gameObject);
            yield break;
        }

        // AssetBundleからPrefab取得
        var abr = ab.LoadAsync(name, typeof(GameObject));
        yield return abr;
        Object obj = abr.asset;
        DebugCommon.ASSERT(obj != null);

        // Instantiateでコピー生成
        GameObject still = (GameObject)Instantiate(obj) as GameObject;
		// Naming the instance after the asset is what lets FindChild locate it on later calls with
		// the same name.
		still.name = name;
        // SetParent with worldPositionStays false keeps the prefab's local transform values under
        // the manager.
        still.transform.SetParent(this.transform, false);
        // A still whose root is not on layer 10 is treated as broken: an OK popup opens, closing
        // it resets the application, and the callback is not called, while the instance stays
        // parented here.
        if (still.layer != 10) {
            UIPopupWindow pop = UIPopupWindow.OpenTemplate(UIPopupWindow.Type.OK, "スチルエラー", "エラーが発生しました。下記の確認を行って下さい。\n・IDと同じPrefab名になっていない\n・Layerの値がスチル以外になっている");
            pop.OnCloseAction += ((clsAction) => { AppManager.instance.ResetApplication(); });
            yield break;
        }
        action(still);
        yield return 0;
    }

    /// <summary>
    /// スチルの先行ロード
    /// </summary>
    /// <param name="name"></param>
    public void PreloadStill( string name ) {
        // Preloading uses the name exactly as given, with no quality suffix, so LoadStill reuses
        // the preloaded still only when its resolved name matches this one.
        LoadAssetBundle.instance.AsyncLoadAssetBundle( LoadAssetBundle.GetRootPath() + name + ".unity3d",
                ( AssetBundle ab ) => { return AsyncPreLoadStill( name, ab ); } );
    }

    /// <summary>
    /// Same load and layer check as AsyncLoadStill but with no callback; if a child with this name
    /// already exists, nothing more happens.
    /// </summary>
    IEnumerator AsyncPreLoadStill( string name, AssetBundle ab ) {

        // 表示チェック
        Transform stillObj = this.transform.FindChild( name );
        if ( stillObj != null ) {
            yield break;
        }

        // AssetBundleからPrefab取得
        var abr = ab.LoadAsync( name, typeof( GameObject ) );
        yield return abr;
        Object obj = abr.asset;
        DebugCommon.ASSERT( obj != null );

        // Instantiateでコピー生成
        GameObject still = (GameObject)Instantiate( obj ) as GameObject;

        // 先行ロード時はAnimatorを停止しておく
        Animator[] animator = still.GetComponentsInChildren<Animator>();
        // Animators are disabled so the preloaded still stays paused until AsyncLoadStill enables
        // them again.
        foreach ( Animator anim in animator ) {
            anim.enabled = false;
        }

        still.name = name;
        still.transform.SetParent( this.transform, false );
        if ( still.layer != 10 ) {
            UIPopupWindow pop = UIPopupWindow.OpenTemplate( UIPopupWindow.Type.OK, "スチルエラー", "エラーが発生しました。下記の確認を行って下さい。\n・IDと同じPrefab名になっていない\n・Layerの値がスチル以外になっている" );
            pop.OnCloseAction += ( ( clsAction ) => { AppManager.instance.ResetApplication(); } );
            yield break;
        }
        yield return 0;
    }

    // テキストスクリプトのバンドルロード.
    public void LoadScenario(string name, System.Action<string> action)
	{
		// The bundle and the TextAsset inside it share the same name; only the text content
		// reaches the callback.
		LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
			(AssetBundle ab) => { return AsyncLoadScenario(name, ab, action); }
		);
	}

	IEnumerator AsyncLoadScenario(string name, AssetBundle ab, System.Action<string> action)
	{
		// AssetBundleからTextAsset取得
		var abr = ab.LoadAsync(name, typeof(TextAsset));
		yield return abr;
		TextAsset txa = abr.asset as TextAsset;
		DebugCommon.ASSERT(txa != null);

		// The callback gets the raw text; any parsing of the script is left to the caller.
		action(txa.text);
		
		yield return 0;
	}

	/// <summary>
	/// アバター取得
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	public void LoadAvatarBase(string name, System.Action<GameObject> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
			(AssetBundle ab) => { return AsyncLoadAvatarBase(name, ab, action); }
		);
	}
	
	IEnumerator AsyncLoadAvatarBase(string name, AssetBundle ab, System.Action<GameObject> action)
	{
        // AssetBundleからPrefab取得
        var abr = ab.LoadAsync(name, typeof(GameObject));
		yield return abr;
		Object obj = abr.asset;
		DebugCommon.ASSERT(obj != null);

		// Instantiateでコピー生成
		GameObject avatar = (GameObject)Instantiate(obj) as GameObject;

		// Unlike LoadCharacter, no component is added and the active state is left as the prefab
		// has it.
		action(avatar);
		
		yield return 0;
	}

	/// <summary>
	/// アバターDATA取得
	/// </summary>
	/// <param name="name"></param>
	/// <param name="action"></param>
	public void LoadAvatarData(string name, System.Action<AvatarItemSpriteContainer> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
			(AssetBundle ab) => { return AsyncLoadAvatarData(name, ab, action); }
		);
	}
	
	/// <summary>
	/// Hands back the AvatarItemSpriteContainer on the loaded prefab asset itself, not on an
	/// instance, so nothing is created in the scene.
	/// </summary>
	IEnumerator AsyncLoadAvatarData(string name, AssetBundle ab, System.Action<AvatarItemSpriteContainer> action)
	{
		// AssetBundleからPrefab取得
		var abr_obj = ab.LoadAsync(name, typeof(GameObject));
		yield return abr_obj;
		TextAsset txa = abr_obj.asset as TextAsset;
		DebugCommon.ASSERT(txa == null);

		// The asset is cast to GameObject directly, so an asset of another type makes this cast
		// throw before the callback runs.
		AvatarItemSpriteContainer spriteContainer = ((GameObject)abr_obj.asset).GetComponent<AvatarItemSpriteContainer>();
		action(spriteContainer);

		yield return 0;
	}

	/// <summary>
	/// ルームインテリアGameObject生成
	/// </summary>
	/// <param name="name"></param>
	/// <param name="type"></param>
	/// <param name="action"></param>
	public void LoadRoomInterior(string name, int type, System.Action<GameObject> action)
	{
		// The room loaders start a load only in one of the four scenes named in this condition;
		// elsewhere they log an error and the callback does not fire.
		SceneBase nowScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
		if (nowScene.mSceneName == "03_Room" || nowScene.mSceneName == "99_Test"
		    || nowScene.mSceneName == "08_ShopInterior" || nowScene.mSceneName == "94_DebugRoom")
		{
			LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
				(AssetBundle ab) => { return AsyncLoadRoomInterior(name, type, ab, action); }
			);
		}
		else
		{
			Debug.LogError("LoadRoomInterior is RoomScene Only.");
		}
	}

	
	IEnumerator AsyncLoadRoomInterior(string name, int type, AssetBundle ab, System.Action<GameObject> action)
	{
		// The bundle holds the image under the given name plus a TextAsset named "table" whose
		// JSON gives the item's grid size as x and y.
		var abr_img = ab.LoadAsync(name, typeof(Texture2D));
		yield return abr_img;

		var abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;
		
		Texture2D obj = abr_img.asset as Texture2D;
		DebugCommon.ASSERT(obj != null);
		
		// Sprite.Create with a centre pivot and the default 100 pixels per unit, which is why
		// pixel sizes below are multiplied by 0.01.
		Sprite spr = Sprite.Create(obj, new Rect(0.0f, 0.0f, obj.width, obj.height), new Vector2(0.5f, 0.5f));

		GameObject gmObj = new GameObject(name);
		var sprite_renderer = gmObj.AddComponent<SpriteRenderer>();
		sprite_renderer.sprite = spr;
		InteriorObject interiaObj = gmObj.AddComponent<InteriorObject>();
		// Types 3, 2 and 5 each set an edit mode and a matching tag; any other type logs an error
		// and stops, leaving the created GameObject with no collider and no callback.
		if ( type == 3 ) {
            interiaObj.Type = RoomManager.eEditMode.Interior;
			gmObj.tag = "Interior";
		}
		else if ( type == 2 ) {
            interiaObj.Type = RoomManager.eEditMode.Floor;
			gmObj.tag = "Floor";
		}
        else if (type == 5)
        {
            interiaObj.Type = RoomManager.eEditMode.WallInterior;
            gmObj.tag = "Wall";
        }
        else 
        {
			Debug.LogError("LoadRoomInterior Error. 壁紙か床紙は");
			yield break;
		}
		// 当たり判定の作成
		BoxCollider2D col =  gmObj.AddComponent<BoxCollider2D>();
		// Box size in world units: a 240 x 180 texture gives a 2.4 x 1.8 collider.
		col.size = new Vector2(obj.width*0.01f, obj.height*0.01f); 
		// インテリアの数
		TextAsset table = abrText.asset as TextAsset;
		// LitJson maps the table text onto InteriorData; data.x and data.y become floats that are
		// stored on the InteriorObject and also bound the collider grid loops.
		InteriorData interiorData = JsonMapper.ToObject<InteriorData>(table.text);
		float Int_X = System.Convert.ToSingle(interiorData.data.x);
		float Int_Y = System.Convert.ToSingle(interiorData.data.y);
		interiaObj.ColliderSizeX = Int_X;
		interiaObj.ColliderSizeY = Int_Y;
		// Types 3 and 2 place one InteriorCollder per grid cell on a diagonal grid, each step
		// moving 60 px across and 30 px up or down from the image's lower-left start.
		if ( type == 3 || type == 2) {
			// インテリアの画像の左下の座標
			float img_L = -(obj.width*0.5f)+60.0f;
			float img_B = -(obj.height*0.5f)+30.0f;
			// Raises the start by 30 px for each y cell beyond the first: with height 180 and
			// Int_Y 2, img_B goes from -60 to -30.
			img_B -= (1.0f-Int_Y)*30.0f;
			
			GameObject ICO =Resources.Load("Prefab/InteriorCollder") as GameObject;
			// The loop bounds are floats, so a fractional size such as 2.5 still runs three
			// passes.
			for(int x=0;x<Int_X;x++){
				for(int y=0;y<Int_Y;y++){
					// インスタンス化
					GameObject c_ico = Instantiate (ICO) as GameObject;
					c_ico.transform.SetParent(gmObj.transform);
					// 座標計算
					float c_x = img_L;
					float c_y = img_B;
					// Worked example, texture 240 x 180 with Int_Y 2: img_L is -60, img_B is -30,
					// and cell x 1, y 1 lands at (-60+60+60, -30-30+30) = (60, -30) px, passed on
					// as (0.6, -0.3, 0.1).
					c_x += y*60.0f;
					c_y -= y*30.0f;
					c_x += x*60.0f;
					c_y += x*30.0f;
					// 配置
					InteriorCollder interia = c_ico.transform.GetComponent<InteriorCollder>();
					// Setup receives the cell position already scaled to world units; the z of 0.1
					// differs from the 0.9 used for wall cells.
					interia.Setup(new Vector3(c_x*0.01f,c_y*0.01f,0.1f));
				}
			}
		} else if ( type == 5 ) {
			// インテリアの画像の左下の座標
			float img_L = -(obj.width*0.5f)+30.0f;
			// Wall items start 30 px in from the left and 51 px up from the bottom; each x cell
			// moves 60 px right and 30 px up, each y cell 72 px straight up.
			float img_B = -(obj.height*0.5f)+51.0f;
			
			GameObject ICO =Resources.Load("Prefab/WallCollder") as GameObject;
			for(int x=0;x<Int_X;x++){
				for(int y=0;y<Int_Y;y++){
					// インスタンス化
					GameObject c_ico = Instantiate (ICO) as GameObject;
					c_ico.transform.SetParent(gmObj.transform);
					// 座標計算
					float c_x = img_L;
					float c_y = img_B;
					// Example: a 120 x 200 texture gives the start (-30, -49), so cell x 1, y 1
					// sits at (30, 53) px and is set up at (0.3, 0.53, 0.9).
					c_x += y*0.0f;
					c_y += y*72.0f;
					c_x += x*60.0f;
					c_y += x*30.0f;
					// 配置
					InteriorCollder interia = c_ico.transform.GetComponent<InteriorCollder>();
					interia.Setup(new Vector3(c_x*0.01f,c_y*0.01f,0.9f));
				}
			}
		}
		
		// The callback receives the root object; the collider cells are its children.
		action(gmObj);
		
		yield return 0;
	}

	/// <summary>
	/// Unlike LoadRoomInterior, wallpaper and floor loads create no GameObject and hand back only
	/// the sprite and the table's x and y as integers.
	/// </summary>
	public void LoadRoomPaper(string name, int type, System.Action<Sprite, int, int> action)
	{
		SceneBase nowScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
		if(nowScene.mSceneName == "03_Room" || nowScene.mSceneName == "99_Test"
		   || nowScene.mSceneName == "08_ShopInterior" || nowScene.mSceneName == "94_DebugRoom"){
			LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
				(AssetBundle ab) => { return AsyncLoadRoomPaper(name, type,  ab, action ); }
			);
		}else{
			Debug.LogError("LoadRoomPaper is RoomScene Only.");
		}
	}

	IEnumerator AsyncLoadRoomPaper(string name, int type, AssetBundle ab, System.Action<Sprite, int, int> action)
	{
		var abr_img = ab.LoadAsync(name, typeof(Texture2D));
		yield return abr_img;
		
		var abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;
		
		TextAsset table = abrText.asset as TextAsset;
		InteriorData interiorData = JsonMapper.ToObject<InteriorData>(table.text);
	
		
		Texture2D obj = abr_img.asset as Texture2D;
		DebugCommon.ASSERT(obj != null);
		
		Sprite spr = Sprite.Create(obj, new Rect(0.0f, 0.0f, obj.width, obj.height), new Vector2(0.5f, 0.5f));
        // 壁紙と床紙は2種に集約するらしいので、それ用の条件式。
        if ( type == 4 || type == 1 ) {
            // Only types 4 and 1 reach the callback; other types log an error and return without
            // calling it.
            action(spr, System.Convert.ToInt32(interiorData.data.x), System.Convert.ToInt32(interiorData.data.y));
        } else {
			Debug.LogError("AsyncLoadRoomPaper Error.");
			yield break;
		}
		yield return 0;
	}

	/// <summary>
	/// No scene check and no table here: the texture becomes a centred sprite and is passed on
	/// directly.
	/// </summary>
	public void LoadInteriorSprite(string name, System.Action<Sprite> action)
	{
		LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
			(AssetBundle ab) => { return AsyncLoadInteriorSprite(name, ab, action); }
		);
	}

	
	IEnumerator AsyncLoadInteriorSprite(string name, AssetBundle ab, System.Action<Sprite> action)
	{
		var abr_img = ab.LoadAsync(name, typeof(Texture2D));
		yield return abr_img;
		
		Texture2D obj = abr_img.asset as Texture2D;
		DebugCommon.ASSERT(obj != null);
		
		Sprite spr = Sprite.Create(obj, new Rect(0.0f, 0.0f, obj.width, obj.height), new Vector2(0.5f, 0.5f));
		action(spr);
		
		yield return 0;
	}
    /// <summary>
    /// ルーム背景に設置するオブジェクトのSprite取得
    /// </summary>
    /// <param name="name"></param>
    /// <param name="action"></param>
    public void LoadRoomInteriorSprite(string name, System.Action<Sprite> action)
	{
		SceneBase nowScene = Core.Base.CachedMonoSingleton<SceneManager>.instance.getNowScene();
		if (nowScene.mSceneName == "03_Room" || nowScene.mSceneName == "99_Test"
		    || nowScene.mSceneName == "08_ShopInterior" || nowScene.mSceneName == "94_DebugRoom")
		{
			LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
				(AssetBundle ab) => { return AsyncLoadRoomInteriorSprite(name, ab, action); }
			);
		}
		else
		{
			Debug.LogError("LoadRoomInteriorSprite is RoomScene Only.");
		}
	}

	IEnumerator AsyncLoadRoomInteriorSprite(string name, AssetBundle ab, System.Action<Sprite> action)
	{
		var abr_img = ab.LoadAsync(name, typeof(Texture2D));
		yield return abr_img;
		
		var abrText = ab.LoadAsync("table", typeof(TextAsset));
		yield return abrText;
		
		Texture2D obj = abr_img.asset as Texture2D;
		DebugCommon.ASSERT(obj != null);
		
		Sprite spr = Sprite.Create(obj, new Rect(0.0f, 0.0f, obj.width, obj.height), new Vector2(0.5f, 0.5f));
		// The asset name must be numeric since it is parsed as the item id, and its fifth digit
		// from the right picks the kind: 1020003 / 10000 = 102, and 102 % 10 = 2, which is
		// accepted.
		int id = System.Convert.ToInt32(name);
		int typeId = (id / 10000) % 10;
		// Only kinds 1, 2 and 4 pass; others log an error and return without the callback.
		if ( typeId == 1  ||
            typeId == 2 ||
            typeId == 4) {
			// どっちでも良い
		} else {
			Debug.LogError("LoadRoomInteriorSprite Error.");
			yield break;
		}
		action(spr);		
		yield return 0;
	}

	public void LoadPrefab(string name, string prefabName, System.Action<GameObject> action)
	{

		// Releases the bundle kept from the previous completed LoadPrefab before the next one is
		// opened.
		if(abBack != null){
			LoadAssetBundle.instance.UnloadAssetBundle(abBack, false);
		}
		// GC.Collect followed by UnloadUnusedAssets drops managed references first so that assets
		// no longer referenced can then be unloaded.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		
		LoadAssetBundle.instance.AsyncLoadAssetBundle(LoadAssetBundle.GetRootPath() + name + ".unity3d",
			(AssetBundle ab) => { return AsyncLoadPrefab(name, prefabName, ab, action); }
		);
	}
	
	/// <summary>
	/// The bundle file is chosen by name but the prefab inside it by prefabName, so one bundle can
	/// hold prefabs under other names.
	/// </summary>
	IEnumerator AsyncLoadPrefab(string name, string prefabName,  AssetBundle ab, System.Action<GameObject> action)
	{
		var abr = ab.LoadAsync(prefabName, typeof(GameObject));
		yield return abr;
		
		GameObject obj = abr.asset as GameObject;
		DebugCommon.ASSERT(obj != null);
		GameObject createdObj = (GameObject)GameObject.Instantiate(obj) as GameObject;
		
		action(createdObj);
		// The bundle stays open after instantiation and is only recorded here for release by the
		// next LoadPrefab.
		abBack = ab;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		yield return 0;
	}


    /// <summary>
    /// サムネイルのPathの一部を作るための関数
    /// Pathは、「thumb_(Id)」で作る
    /// 必要に応じて追加で作る
    /// </summary>
    /// <param name="Id">ユニークID</param>
    /// <param name="Type">種別</param>
    /// <param name="Count">個数</param>
    /// <param name="GachaFlg">ガチャストーリーかどうかのフラグ</param>
    /// <returns></returns>
    public string MakeThumbUrl(int Id = 0, int Type = 0, int Count = 0, bool GachaFlg = false) {

		var ThumbUrl = string.Empty;
		var IdStr = string.Empty;
		var ItemNumStr = string.Empty;

		// Returns a path fragment per type code; types with no case, including the default 0,
		// return an empty string, as do voice and episode ids missing from master data.
		switch (Type)
        {
            case 1:    // アバター
            case 13:
            case 14:
                ThumbUrl = ConsThumb + Id; break;

            case 2: // インテリア
                ThumbUrl = ConsThumb + Id; break;

            case 3: // ボイス
                {
                    List<CIMstVoice> wk_lis = DataControllerBase.GetMasterVoice(this,"id =" + Id.ToString());
                    if(wk_lis == null || wk_lis.Count <= 0) { return string.Empty; }
                    // The character id is zero-padded to four digits: character 2 gives
                    // "thumb_voice_0002".
                    IdStr = string.Format("{0:D4}",wk_lis[0].character_id);
                    ThumbUrl = ConsVoice + IdStr; break;
                }
            case 4: // エピソード
            case 15:
            case 16:

                {
                    // idをもとに リストを取得する
                    List<CIMstEpisode> wk_lis = DataControllerBase.GetMasterEpisode("id =" + Id.ToString());
                    if(wk_lis == null || wk_lis.Count <= 0) { return string.Empty; }
                    // 取得データから　キャラIDを取り出して 文字列化
                    IdStr = string.Format("{0:D4}",wk_lis[0].character_id);

                    // Gacha episodes use the gacha story prefix instead, giving
                    // "thumb_gacha_story_0003" rather than "thumb_story_0003".
                    if(!GachaFlg) {
                        ThumbUrl = ConsEpisode + IdStr; break;
                    } else {
                        ThumbUrl = ConsThumb + ConsGachaStory + IdStr; break;
                    }
                }
            case 5: // スチル
                ThumbUrl = ConsThumb + Id; break;


            case 6: // 成長アイテム
                {
                    // IDと数の取得
                    IdStr = string.Format("{0:D4}",Id) + "_";
                    // Example: Id 12 with Count 3 gives "thumb_item_0012_0003".
                    ItemNumStr = string.Format("{0:D4}",Count);
                    ThumbUrl = ConsThumb + ConsItem + IdStr + ItemNumStr; break;
                }

            case 7: // スター
                ThumbUrl = ConsThumb + ConsStar; break;

            case 8:
            case 9:
                ThumbUrl = ConsThumb + ConsJewel; break;

            case 10:
            case 11:
                ThumbUrl = ConsThumb + ConsStoryTicket; break;

            case 22:
                {
					ModMasterPresent mod_present = new ModMasterPresent();

					// Type 22 looks up every reward of the present and builds a single thumbnail
					// path from them together.
					List<MstPresent> reward_list = mod_present.FindAllById(Id);

					// Only a null list is rejected; an empty list leaves ThumbUrl empty and
					// returns it.
					if(reward_list == null){
						Debug.LogWarning("プレゼント情報がありません : ID " + Id);
						return string.Empty;
					}

					ModMasterReward modMstReward = new ModMasterReward();

					bool EpisodeFlg = false;
					bool VoiceFlg = false;
					bool ItemFlg = false;
					
                    // エピソード、ボイスのプレゼントはサムネイルに「thumb_gacha_・・・」プレフィックスが付く
					reward_list.ForEach((obj)=>{
						// A reward record that is not found is skipped without setting any flag.
						MstReward reward = modMstReward.FindByPK(obj.reward_id);

						if(reward == null){
						} else if(reward.type == 4) {
							EpisodeFlg = true;
							List<CIMstEpisode> wk_lis = DataControllerBase.GetMasterEpisode("id =" + reward.id);
							if(wk_lis != null && wk_lis.Count > 0){
								// An episode overwrites IdStr whenever its master record is found,
								// while a voice only fills it when still empty, so an episode's
								// character id wins whichever order the rewards come in.
								IdStr = string.Format("{0:D4}",wk_lis[0].character_id);
							}
						} else if(reward.type == 3) {
							VoiceFlg = true;
							List<CIMstVoice> voice_lis = DataControllerBase.GetMasterVoice(this, "id =" + reward.id);
							if(voice_lis != null && voice_lis.Count > 0 && string.IsNullOrEmpty(IdStr)){
								IdStr = string.Format("{0:D4}",voice_lis[0].character_id);
							}
						} else if(reward.type == 6) {
							ItemFlg = true;
							// An item reward takes its path from the type-6 case with Count 0, so
							// reward id 7 gives "thumb_item_0007_0000"; an episode or voice reward
							// in the same present replaces it below.
							ThumbUrl = MakeThumbUrl(reward.id,reward.type);	//そのまま返します
						}
					});
					///エピソードあり
					if(EpisodeFlg){
						//ボイスも
						if(VoiceFlg){
							ThumbUrl = ConsThumb + ConsGachaStoryVoice + IdStr;
						}else{
							ThumbUrl = ConsThumb + ConsGachaStory + IdStr;
						}
					}else
					//ボイスあり
					if(VoiceFlg){
						ThumbUrl = ConsThumb + ConsGachaVoice + IdStr;
					}
                    break;
                }

            case 99:  // キャラ
                ThumbUrl = string.Format(ConsCharaFace, Id); break;
        }
		return ThumbUrl;
	}

    /// <summary>
    /// Maps a type code and id to a display name using the same type groups as MakeThumbUrl;
    /// unhandled types give an empty string, and records that are not found log an error and also
    /// give an empty string.
    /// </summary>
    public string GetItemName(int Id = 0, int Type = 0, bool episode_name = true) {

        string sMessage = string.Empty;
        
        switch (Type)
        {
            case 1:        // アバター
            case 13:
            case 14:
            {
                List<CIMstClothing> wk_lis = DataControllerBase.GetMasterClothing(this, "id = " + Id);
                if (wk_lis.Count <= 0) {
                    Debug.LogError("該当するクローゼットがありません");
                } else {
                    sMessage = wk_lis[0].name;
                }
                break;
            }
            
            case 2:   // インテリア
            {
                List<CIMstFurniture> wk_lis = DataControllerBase.GetMasterFurniture(this, "id = " + Id);
                    if (wk_lis.Count <= 0) {
                    Debug.LogError("該当するアバターがありません");
                } else {
                    sMessage = wk_lis[0].name;
                }
                break;
            }
            
            case 3:           // ボイス
            {
                // Voice names are the character's full name from GetCharacterName followed by a
                // fixed suffix.
                List<CIMstVoice> wk_lis = DataControllerBase.GetMasterVoice(this,"id =" + Id);
                    if (wk_lis.Count <= 0) {
                    Debug.LogError("該当するボイスがありません");
                } else {
                    // 「さやかボイス」と表示する
                    sMessage = GetCharacterName(wk_lis[0].character_id) + "ボイス";
                }
                break;
            }

            case 4:         // エピソード
            case 15:
            case 16:
            {
                List<CIMstEpisode> wk_lis = DataControllerBase.GetMasterEpisode("id =" + Id);
                if (wk_lis.Count <= 0) {
                    Debug.LogError("該当するエピソードがありません");
                } else {

                    // With episode_name true the label is built from the character name; with
                    // false the episode's own title is used.
                    if (episode_name) {
                        // 「さやかストーリー」と表示する
                        sMessage = GetCharacterName(wk_lis[0].character_id) + "ストーリー";
                    } else {
                        // エピソード名を表示する
                        sMessage = wk_lis[0].name;
                    }
                }
                break;
            }
            
            case 5:           // スチル
            {
                ModMasterStill mod_still = new ModMasterStill();
                MstStill wk_mst = mod_still.FindByPK(Id);
                if (wk_mst == null) {
                    Debug.LogError("該当するスチルがありません");
                } else {
                    // Still names may contain "<br>" markers, which are turned into newlines for
                    // display.
                    sMessage = wk_mst.name.Replace("<br>", "\n");
                }
                break;
            }
            
            case 6:            // 成長アイテム
            {
                List<CIMstItem> wk_lis = DataControllerBase.GetMasterItem(this, "id = " + Id);
                if (wk_lis.Count <= 0) {
                    Debug.LogError("該当するアイテムがありません。ただし、イベントアイテムであれば意図的に落としている可能性もあります。");
                } else {
                    sMessage = wk_lis[0].name;
                }
                break;
            }
            
            case 7:            // スター
                sMessage = "スター";
                break;
            
            case 8:      // ジュエル
            case 9:
                sMessage = "ジュエル";
                break;
            
            case 10:  // ストーリーチケット
            case 11:
                sMessage = "ストーリーチケット";
                break;
        }
        return sMessage;
    }
    
    // キャラクター番号の「名」と「苗字」の結合済みの文字列を取得する
    public string GetCharacterName(int character_id) {
        // Only character ids 1 to 5 are accepted; the id then indexes the master list directly, so
        // id 3 reads wk_lis[2].
        if (character_id <= 0 || character_id > 5) {
            Debug.LogError("該当するキャラクター番号がありません");
            return string.Empty;
        }
        
        string sCharacterName = string.Empty;
        List<CIMstCharacter> wk_lis = DataControllerBase.GetMasterCharacter(this, null);
        int nIndex = character_id - 1;
        // Surname comes first, then given name, with no separator between them.
        sCharacterName = wk_lis[nIndex].last_name + wk_lis[nIndex].first_name;
        return sCharacterName;
    }

    // アイテム効果種別の名称を取得する
    public string GetItemEffectName(int effect_type) {

        string name= null;

        // Effect types 5 and 8 to 10, and any type with no case, leave name null rather than
        // empty.
        switch(effect_type){
        case 1:  name = "Talk体力"; break;
        case 2:  name = "Game体力"; break;
        case 3:  name = "ラブ度";   break;
        case 4:  name = "親密度";   break;
        case 5:  break;
        case 6:  name = "クローゼット";   break;
        case 7:  name = "インテリアBOX";   break;
        case 8:  break;
        case 9:  break;
        case 10: break;
        default: break;
        }
        return name;
    }
}
