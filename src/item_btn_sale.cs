/*
 * Button handler that only logs a message when clicked.
 */
using UnityEngine;

public class item_btn_sale : MonoBehaviour 
{
	public void OnClick()
	{
		Debug.Log ("sale!");
	}
}
