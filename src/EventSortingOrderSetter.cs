/*
 * Applies the configured sorting order to this object's renderer at start.
 */
using UnityEngine;

public class EventSortingOrderSetter : MonoBehaviour
{
	[SerializeField]
	private int _sortingOrder;

	private void Start()
	{
		renderer.sortingOrder = _sortingOrder;
	}
}
