/*
 * A MonoBehaviour with empty Start and Update methods, so attaching it adds no behaviour.
 */
using UnityEngine;
public class IconItem : MonoBehaviour {

	void Start () {
		
	}
	
	void Update () {
		
	}
}
