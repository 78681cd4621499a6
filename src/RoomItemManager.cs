/*
 * On Awake it sets up the interior item lists. It initialises the UserItemManager on this object
 * and builds its entries under Canvas/room_edit and the sale entries under room_sale. These scene
 * objects must exist.
 */
using UnityEngine;

public class RoomItemManager : MonoBehaviour {

	void Awake ()
	{
		UserItemManager cs_uim = transform.GetComponent<UserItemManager>();	
		
		cs_uim.Initialize( UserItemManager.ItemType.Interior );
		

		GameObject obj = GameObject.Find("Canvas") as GameObject;	

		GameObject msObj = obj.transform.FindChild("room_edit").gameObject;
		cs_uim.MakeInstance( UserItemManager.ItemType.Interior, msObj ); 

		GameObject SellObj = GameObject.Find("room_sale") as GameObject;
		cs_uim.MakeInstanceSale( UserItemManager.ItemType.Interior, SellObj );
	}
}
