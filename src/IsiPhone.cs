/*
 * At Awake, deactivates its GameObject when _delete is DELETE_IN_ANDROID; the other values leave
 * it active.
 */
using UnityEngine;

public class IsiPhone : MonoBehaviour
{
	public enum DELETE
	{
		DELETE_IN_IPHONE ,
		DELETE_IN_ANDROID ,

		NUM ,
	}
	public DELETE _delete;

	// Use this for initialization
	void Awake ()
	{
		if( _delete == DELETE.DELETE_IN_IPHONE ){
		} else if( _delete == DELETE.DELETE_IN_ANDROID ){
			gameObject.SetActive( false );
		}
	}
}
