/*
 * Pointer-event receiver for the closet buttons; it holds the UserItemManager that
 * ChangeButtonManager assigns when adding it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClosetPointChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public UserItemManager UserItemManager;

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
