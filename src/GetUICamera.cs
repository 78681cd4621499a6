/*
 * At Start, points its Canvas at the camera on the UICamera child of the Core object, then removes
 * only this component, leaving the Canvas set.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class GetUICamera : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        //======================================//
        // このスクリプトのあるCanvasにCoreの渡し
        //======================================//
        Camera uiCamera = GameObject.Find("Core").transform.FindChild("UICamera").GetComponent<Camera>();
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = uiCamera;

        Destroy(this);
    }
}
