/*
 * Passes the attached Toggle's on state to StillManager.ChangeUIMode whenever Change is invoked.
 */
using UnityEngine;
using UnityEngine.UI;

using Core.Base;
using Core.Scene;
using Core.Sound;

[RequireComponent(typeof(Toggle))]
public class ChangeIphoneMode : MonoBehaviour
{
	public void Change() {
		Toggle t = GetComponent<Toggle> ();
		StillManager.instance.ChangeUIMode (t.isOn);
	}
}
