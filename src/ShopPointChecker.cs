/*
 * Receives pointer down and up events on its object and holds a ShopItemManager reference; both
 * handlers have empty bodies.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Core;
using Core.Atlas;
using Core.Scene;
using Core.Base;
using Core.Sound;

public class ShopPointChecker : MonoBehaviour , IPointerUpHandler, IPointerDownHandler
{
	public ShopItemManager ShopItemManager;

	public void OnPointerDown (PointerEventData eventData)
	{
	}

	public void OnPointerUp (PointerEventData eventData)
	{

	}
}
