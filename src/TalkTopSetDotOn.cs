/*
 * Shows the DotOn child under the child named activeScreen and hides it under every other child;
 * each child needs a DotOn child, or FindChild returns null.
 */
using UnityEngine;

public class TalkTopSetDotOn : MonoBehaviour {

	/// <summary>
	/// 名前が一致するドットだけをオンにする
	/// </summary>
	/// <param name="activeScreen">Active screen.</param>
	public void SetDotOn(string activeScreen)
	{
		foreach (Transform dots in transform)
		{
			if(dots.name.Equals(activeScreen))
			{
				GameObject objOn = dots.transform.FindChild("DotOn").gameObject;
				objOn.gameObject.SetActive(true);
			} else {
				GameObject objOn = dots.transform.FindChild("DotOn").gameObject;
				objOn.gameObject.SetActive(false);
			}
				
		}
	}
}
