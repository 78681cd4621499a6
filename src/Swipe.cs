/*
 * Tracks one pointer from down to up and reports swipes through three callbacks. Each vector is
 * the start position minus the current one, so dragging left gives a positive x. A second pointer
 * down, or two or more touches, cancels tracking.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Swipe : MonoBehaviour, IPointerUpHandler, IPointerDownHandler, IDragHandler
{
	
	/// <summary>
	/// Fires on release when both thresholds are met; with both at their default 0, every tracked
	/// release fires it.
	/// </summary>
	public System.Action<PointerEventData> SwipteAction = (PointerEventData a) => {};
	public System.Action<Vector2> SwipeMove = (Vector2 a) => {};
	public System.Action<Vector2> SwipeUp = (Vector2 a) => {};
	
	Vector2 TouchPos = Vector3.zero;
	
	float MinPower = 0;
	float MinDistance = 0;
	
	bool isUse = false;
	
	void Update()
	{
		if( isUse )
		{
			if(Input.touchCount >= 2)
			{
				isUse = false;
				// Passes the raw start position, not a start-minus-current vector.
				SwipeUp(TouchPos );
			}
		}
	}
	
	public void SetMinPower( float power)
	{
		MinPower = power;
	}
	
	public void SetMinDistance(float dist)
	{
		MinDistance = dist;
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		
		// Runs before the isUse check, so every release reports SwipeUp, including untracked ones.
		SwipeUp(TouchPos - eventData.position);
		
		if( !isUse )
		{
			return;
		}
		
		Vector2 dist = TouchPos - eventData.position;
		
		// Checks both the speed of the last frame's movement and the total distance.
		if( eventData.delta.magnitude >= MinPower && dist.magnitude >= MinDistance )
		{
			SwipteAction(eventData);
		}
		
		TouchPos = Vector3.zero;
		isUse = false;
	}
	
	public void OnPointerDown(PointerEventData eventData)
	{
		// A second pointer down while tracking ends the gesture without a swipe.
		if( isUse )
		{
			isUse = false;
			SwipeUp(TouchPos - eventData.position);
		}
		else
		{
			TouchPos = eventData.position;
			isUse = true;
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if( isUse )
		{
			SwipeMove(TouchPos - eventData.position);
		}
	}
	
}
