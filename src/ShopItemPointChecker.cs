/*
 * Receives pointer press and release events on its object and holds a shop manager reference
 * assigned by the item shop scene.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopItemPointChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
    [System.NonSerialized]
    public ShopButtonManager ShopButtonManager;

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
    }
}
