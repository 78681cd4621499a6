/*
 * On Awake, sets up the UserItemManager on this object for avatar items. It builds that manager's
 * item instances under CanvasAvatar and its sale instances under CanvasSaleAll, finding both
 * canvases by name. Because this runs in Awake, the setup comes before the Start methods of scene
 * objects.
 */
using UnityEngine;
using Core.Scene;
using Core.Base;

public class ClosetManager : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
		UserItemManager _UserItemManager = transform.GetComponent<UserItemManager>();

		_UserItemManager.Initialize(UserItemManager.ItemType.Avatar);

        GameObject CanvasAvatar = GameObject.Find("CanvasAvatar");
		_UserItemManager.MakeInstance(UserItemManager.ItemType.Avatar, CanvasAvatar);

        GameObject CanvasSaleAll = GameObject.Find("CanvasSaleAll");
		_UserItemManager.MakeInstanceSale(UserItemManager.ItemType.Avatar, CanvasSaleAll);
    }
}
