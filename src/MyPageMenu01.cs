using UnityEngine;

using Core.Base;

public class MyPageMenu01 : MonoBehaviour
{

	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {
	
    }
}
