/*
 * Sets DebugRoomManager's IsUIDown while the pointer is pressed or dragging on this UI element,
 * and clears it on release.
 */
using UnityEngine;
using Core.Base;

public class DebugRoomEditUIDrag : MonoBehaviour, UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IDragHandler
{
	void Update()
	{

	}
	public void OnDrag (UnityEngine.EventSystems.PointerEventData eventData)
	{
		CachedMonoSingleton<DebugRoomManager>.instance.IsUIDown = true;
	}

	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		CachedMonoSingleton<DebugRoomManager>.instance.IsUIDown = true;
	}

	public void OnPointerUp (UnityEngine.EventSystems.PointerEventData eventData)
	{
		CachedMonoSingleton<DebugRoomManager>.instance.IsUIDown = false;
	}

}
