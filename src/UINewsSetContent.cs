/*
 * Normalizes each direct child at Start: unit scale, local position (1,1,1) and a minimum layout
 * width of 540.
 */
using UnityEngine;

public class UINewsSetContent : MonoBehaviour {

    float width = 540.0f;

	// Use this for initialization
	void Start () {
	    foreach( Transform ch in transform )
        {
            ch.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            ch.transform.localPosition = Vector3.one;
            ch.GetComponent<UnityEngine.UI.LayoutElement>().minWidth = width;
        }
	}
}
