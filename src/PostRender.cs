using UnityEngine;

/// <summary>
/// Calls ReadPixEvent after the camera's next render, then clears it, so each assigned handler runs
/// only once.
/// </summary>
public class PostRender : MonoBehaviour
{
	public System.Action ReadPixEvent =()=>{};
	private static System.Action ehv;
	
	void OnPostRender()
	{
		if(ReadPixEvent != null)ReadPixEvent();
		ReadPixEvent = null;
	}

}
