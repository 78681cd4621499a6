/*
 * Added to each album tab by AlbumTabManager with its main manager set; both pointer handlers are
 * empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AlbumPointChecker : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public AlbumMainManager AlbumMainManager;

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
