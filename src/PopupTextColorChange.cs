/*
 * Holds an inspector-set list of Text components; it has no behavior.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Core.Base;

public class PopupTextColorChange : UnityEngine.MonoBehaviour{

	public List<UnityEngine.UI.Text> TextList;

}
