/*
 * A component that destroys itself in Start, so attaching it leaves nothing on the GameObject
 * after its first frame.
 */
namespace Core.Utility
{
	using UnityEngine;
	using System.Collections;
	using System.Collections.Generic;
	
	public class iPhoneNoBackup : MonoBehaviour
	{
		protected static Queue<string> list = new Queue<string> ();
		
		void Start ()
		{
			Destroy (gameObject.GetComponent<iPhoneNoBackup> ());
		}
		
		public static void add (string path)
		{
		}
	}
}
