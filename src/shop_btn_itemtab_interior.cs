/*
 * Tab helper: swaps its Image sprite and sets the Txt_ItemTab colour to black for TxtColor.black,
 * or to (255,255,255) for any other value; OnClick does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
public class shop_btn_itemtab_interior : MonoBehaviour {
	
	
	public void OnClick()
	{
		
	}

	public void SetImage(Sprite image)
	{
		Image ItemBase = transform.GetComponent<Image>();
		ItemBase.sprite = image;
	}

	public void ChangeColor(ShopTabManagerInterior.TxtColor color)
	{
		Text Txt = transform.FindChild("Txt_ItemTab").GetComponent<Text>();

		if(color == ShopTabManagerInterior.TxtColor.black)
		{
			Txt.color = new Color(0f,0f,0f);
		}else
		{
			Txt.color = new Color(255f,255f,255f);
		}
	}
}
