/*
 * Copies FromData's world position onto this object every frame; Update relies on the transform
 * cached in Start.
 */
using UnityEngine;

public class PositionSync : MonoBehaviour {
	public Transform FromData;
	private Transform thisRect;
	// Use this for initialization
	void Start () {
		thisRect = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
		thisRect.position = FromData.position;
	}
}
