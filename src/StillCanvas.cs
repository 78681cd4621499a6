/*
 * Stretches its RectTransform over its parent. SetStill rebuilds one RawImage panel for each
 * StillCam under the given object, each panel carrying a GetRecnderTexture whose Terget is that
 * camera. Earlier panels are cleared first.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(RectTransform))]
public class StillCanvas : MonoBehaviour {

	RectTransform rtrans;
	public GameObject Test;

	void Awake()
	{
		rtrans = GetComponent<RectTransform>();
		
		rtrans.anchorMin = Vector2.zero;
		rtrans.anchorMax = Vector2.one;
		rtrans.sizeDelta = Vector2.zero;
		rtrans.anchoredPosition = Vector2.zero;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	public void SetStill(GameObject obj)
	{
		RemoveStill();
		
		List<StillCam> camList = new List<StillCam>(obj.transform.GetComponentsInChildren<StillCam>());
		int maxcount = camList.Count;

		for(int i = 0; i < maxcount; i++){

			// Each panel is named after its camera plus "_Panel" and placed at the canvas origin
			// with unit scale.
			GameObject targetObject = new GameObject(camList[i].gameObject.name + "_Panel");
			targetObject.transform.SetParent(this.transform);
			targetObject.transform.localScale = Vector3.one;
			targetObject.transform.localPosition = Vector3.zero;

			targetObject.AddComponent<CanvasRenderer>();
			targetObject.AddComponent<UnityEngine.UI.RawImage>();
			
			GetRecnderTexture renderTexture = targetObject.AddComponent<GetRecnderTexture>();
			renderTexture.Terget = camList[i];

		}
	}
	
	public void RemoveStill()
	{
		int childCount = transform.childCount;

		// Children are destroyed immediately and from the last index down, so the indices stay
		// valid and the old panels are gone before new ones are added.
		for (int i = childCount-1; i >= 0; i--) 
		{
			DestroyImmediate (transform.GetChild(i).gameObject);
		}
	}

}
