/*
 * On start, destroys its whole GameObject when Utiles.debug is false; otherwise removes only this
 * component.
 */
using UnityEngine;

public class DestroyDebugObject : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
        if (!Utiles.debug)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            Destroy(this);
        }	
	}
	


}
