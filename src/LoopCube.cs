/*
 * Spins the object about its local Y axis at 35 degrees per second.
 */
using UnityEngine;

public class LoopCube : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(new Vector3(0, 35 * Time.deltaTime, 0));
	}
}
