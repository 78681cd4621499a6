using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.Network;

public class SendMessageBase : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    
	}
}
