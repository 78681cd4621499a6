/*
 * On each left mouse press, unless demo mode is on or EffectEnable is false, spawns a Prefab
 * instance under this object at the press point as converted by the camera tagged UICamera.
 */
using UnityEngine;
using Core.Base;

public class TapParticle : MonoSingleton<TapParticle> {

    public bool EffectEnable { get; set; }
    public GameObject Prefab;
    Camera UICamera;
    // Use this for initialization
    void Start () {
        UICamera = GameObject.FindGameObjectWithTag("UICamera").GetComponent<Camera>();

        EffectEnable = true;
    }
	
	// Update is called once per frame
	void Update()
    {
        if (Utiles.DemoMode)
        {
            return;
        }

        if (!EffectEnable) {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            GameObject effObj = Instantiate(Prefab) as GameObject;
            effObj.transform.SetParent(this.transform);
            // The screen point goes through the UI camera, then z is fixed to 10 and the result is
            // used as a local position under this object.
            Vector3 pos= UICamera.ScreenToWorldPoint(Input.mousePosition);
            pos.z = 10f;
            effObj.transform.localPosition = pos;
            effObj.transform.localScale = Vector3.one;
        }
    }
}
