/*
 * Previews an interior item in the shop room. OnClick runs through MainAction, takes the record
 * from the parent's shop_btn_itemicon_interior and asks ShopInteriorTryonManager.CheckSet whether
 * it can be shown. If so, it clears TryCheckFlg and starts Setinterior, which sets the flag again
 * when loading ends. Setinterior branches on Status.type: 1 tiles a floor sprite, 4 puts a sprite
 * on the left wall, and 2, 3 and 5 show one sprite on TryOnItem. Every branch polls once per frame
 * until its asset callback has fired.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Core.Base;
using Core.Scene;

public class shop_btn_tryon : MonoBehaviour,IPointerUpHandler,IPointerDownHandler {

	//Refer
	ShopInteriorTryonManager InteriorBase;

	ShopItemManager ShopItemManager;

	
	//ゲーム初期化時の座標
	private Vector2 PositionRoom = new Vector2(0f,0.4f);
	
	//画像の大きさ
	public const float _FLOOR_ONCE_WIDTH = 120.0f;
	public const float _FLOOR_ONCE_HEIGHT = 60.0f;
	public const float _WALL_ONCE_WIDTH = 60.0f;
	public const float _WALL_ONCE_HEIGHT = 102.0f;

	//床の一個元の画像サイズ
	public const float _FLOOR_IMAGE_WIDTH = 600.0f;
	public const float _FLOOR_IMAGE_HEIGHT = 300.0f;
	
	//床のサイズ
	public const float _FLOOR_SIZE_W = 25.0f;
	/// <summary>
	/// With the 5.0 step used in Setinterior, 25 / 5 gives a 5 by 5 grid, so 25 floor tiles.
	/// </summary>
	public const float _FLOOR_SIZE_H = 25.0f;

	void Start () 
	{
		ShopItemManager = GameObject.Find("ItemManager").GetComponent<ShopItemManager>();
	}

	public void OnClick()
	{
		ShopItemManager.MainAction(()=>{

			InteriorBase = GameObject.Find("InteriorBase").GetComponent<ShopInteriorTryonManager>();
			
			Transform Parent =  transform.parent;
			CIMstShop Status = Parent.GetComponent<shop_btn_itemicon_interior>().Status;
			
			if(InteriorBase.CheckSet(Status.id,Status.type,Status.money_type))
			{
				// Stays false while the sprite loads, and Setinterior's callback restores it.
				InteriorBase.TryCheckFlg = false;
				StartCoroutine(Setinterior(Status,()=>{
					InteriorBase.TryCheckFlg = true;
				}));
			}

			// Called right after the coroutine starts, whether or not CheckSet passed, not after
			// loading ends.
			ShopItemManager.ActionOk();
		});
	}
	
	
	
	IEnumerator Setinterior(CIMstShop Status,System.Action Result)
	{
		GameObject BtnTurn = GameObject.Find("Btn_Turn");
		GameObject TryOnItem = GameObject.Find("TryOnItem");
		
		GameObject Room = GameObject.Find("Room");
		Transform LeftWall = Room.transform.FindChild("Wall/L");
		
		Sprite InteriorSprite = null;
		
		
		bool EndFlg = false;
		
		// A type outside 1 to 5 loads nothing and never calls Result, so TryCheckFlg remains
		// false.
		switch(Status.type)
		{
			
		case 1:
			BtnTurn.transform.GetComponent<Image>().enabled = false;
			Room.transform.localPosition = Vector3.zero;
			
			AssetBundleManager.instance.LoadRoomPaper(Status.id.ToString(),1,(sp,x,y)=>{
				InteriorSprite = sp;
				EndFlg = true;
			});
			
			// Yields a frame at a time until the load callback sets EndFlg.
			while(!EndFlg)
			{
				yield return null;
			}
			
			// New tiles are added under FloorItem; this coroutine removes no existing children.
			Transform FloorItem = Room.transform.FindChild("floor/FloorItem");
			
			float OneSize = 5.0f;
			for(int hight = 0;hight < _FLOOR_SIZE_H / OneSize;hight++)
			{
				for(int width = 0;width < _FLOOR_SIZE_W / OneSize;width++)
				{
					float x = 0f;
					float y = -120f;
					
					// Diamond layout: each width step moves right 300 and down 150, and each hight
					// step moves left 300 and down 150. Example: width 1, hight 0 gives (300,
					// -270), placed at (3, -2.7).
					x += _FLOOR_IMAGE_HEIGHT * width;
					y -= (_FLOOR_IMAGE_HEIGHT / 2) * width;
					
					x -= _FLOOR_IMAGE_HEIGHT * hight;
					y -= (_FLOOR_IMAGE_HEIGHT / 2) * hight;
					
					
					GameObject ojb = new GameObject("Floor");
					ojb.AddComponent<SpriteRenderer>().sprite = InteriorSprite;
					ojb.transform.SetParent(FloorItem);
					ojb.transform.localPosition = new Vector3(x * 0.01f,y * 0.01f,-0.1f);
					ojb.transform.localScale = new Vector3(2.5f,2.5f,1f);
					// Called once per tile during the 25-tile loop.
					ChangeSceneManager.instance.ResetLoadingTimer();
				}
			}
			
			Result();
			
			break;
			
		case 2:
			BtnTurn.transform.GetComponent<Image>().enabled = true;
			Room.transform.localPosition = PositionRoom;
			
			AssetBundleManager.instance.LoadRoomInteriorSprite(Status.id.ToString(),(sp)=>{
				InteriorSprite = sp;
				EndFlg = true;
			});
			
			while(!EndFlg)
			{
				yield return null;
			}

			TryOnItem.GetComponent<Image>().color = new Color(255f,255f,255f,255f);
			TryOnItem.transform.GetComponent<Image>().sprite = InteriorSprite;
			// Types 2, 3 and 5 differ only in the manager position used, and type 5 also moves the
			// room.
			TryOnItem.transform.GetComponent<RectTransform>().anchoredPosition = InteriorBase.Position2;
			TryOnItem.transform.GetComponent<Image>().SetNativeSize();
			TryOnItem.transform.GetComponent<Image>().enabled = true;

			Result();

			break;

		case 3:
			BtnTurn.transform.GetComponent<Image>().enabled = true;
			Room.transform.localPosition = PositionRoom;
			
			AssetBundleManager.instance.LoadRoomInteriorSprite(Status.id.ToString(),(sp)=>{
				InteriorSprite = sp;
				EndFlg = true;
			});
			
			while(!EndFlg)
			{
				yield return null;
			}

			TryOnItem.GetComponent<Image>().color = new Color(255f,255f,255f,255f);
			TryOnItem.transform.GetComponent<Image>().sprite = InteriorSprite;
			TryOnItem.transform.GetComponent<RectTransform>().anchoredPosition = InteriorBase.Position3;
			TryOnItem.transform.GetComponent<Image>().SetNativeSize();
			TryOnItem.transform.GetComponent<Image>().enabled = true;

			Result();
			
			break;

		case 4:
			BtnTurn.transform.GetComponent<Image>().enabled = true;
			AssetBundleManager.instance.LoadRoomPaper(Status.id.ToString(),4,(sp,x,y)=>{
				InteriorSprite = sp;
				EndFlg = true;
			});
			
			while(!EndFlg)
			{
				yield return null;
			}
			
			LeftWall.GetComponent<SpriteRenderer>().sprite = InteriorSprite;
			
			// The room is moved only after the wall sprite has arrived.
			Room.transform.localPosition = InteriorBase.Position4;

			LeftWall.GetComponent<SpriteRenderer>().enabled = true;

			Result();
			
			break;
			
		case 5:
			BtnTurn.transform.GetComponent<Image>().enabled = true;
			
			AssetBundleManager.instance.LoadRoomInteriorSprite(Status.id.ToString(),(sp)=>{
				InteriorSprite = sp;
				EndFlg = true;
			});
			
			while(!EndFlg)
			{
				yield return null;
			}
			
			Room.transform.localPosition = InteriorBase.PositionRoom5;

			TryOnItem.GetComponent<Image>().color = new Color(255f,255f,255f,255f);
			TryOnItem.transform.GetComponent<Image>().sprite = InteriorSprite;
			TryOnItem.transform.GetComponent<RectTransform>().anchoredPosition = InteriorBase.Position5;
			TryOnItem.transform.GetComponent<Image>().SetNativeSize();
			TryOnItem.transform.GetComponent<Image>().enabled = true;
			
			Result();
			
			break;
		}
		// After any branch, a negative x scale on TryOnItem is made positive, for example -1
		// becomes 1, so the preview starts unmirrored.
		if( TryOnItem.transform.GetComponent<RectTransform>().localScale.x < 0f)
		{
			Vector3 pos = TryOnItem.transform.GetComponent<RectTransform>().localScale;
			pos.x = pos.x * (-1f);
			TryOnItem.transform.GetComponent<RectTransform>().localScale = pos;
		}
	}
	
	
	public void OnPointerDown(PointerEventData eventData)
	{
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
