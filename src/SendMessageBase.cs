using UnityEngine;
using UnityEngine.UI;
using Core.Base;
using Core.File;
using Core.Network;
using Core.Network.Http.Parameter;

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
