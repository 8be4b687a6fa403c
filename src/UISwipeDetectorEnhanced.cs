/*
 * Turns raw touches into drag callbacks. While the tracked finger moves or rests, it reports the
 * offset from the start point and the current horizontal speed. On release it reports a zero
 * offset and the average horizontal speed over the drag. Positions are doubled before use. Update
 * passes every touch to lookAtTouch, which keeps the first finger down as the tracked one. Began
 * and Ended are handled for any finger, and only move frames are limited to the tracked finger.
 */
using UnityEngine;
using System;

public class UISwipeDetectorEnhanced : MonoBehaviour
{
	public event Action onVainMovement;
	
	int trackingNumber = -1;
	
	double accTouchTime;
	Vector2 accTouchMovement;
	
	Vector2 nonSwipeVariance;
	Vector2 originalPosition = Vector2.zero;
	public event Action<Vector2, float, bool, float> onMovement; //offset, timeFromStart, wasSwiped, speed
		
	public void onTouchBegan(Touch touch, Vector2 touchPos)
	{
		accTouchTime = 0;
		accTouchMovement = new Vector2(0, 0);
		
		nonSwipeVariance = new Vector2(0, 0);
		// The doubled start point matches the doubling applied in onTouchMoved.
		originalPosition = touch.position*2;
	}
	
	public void onTouchMoved(Touch touch, Vector2 touchPos)
	{
		accTouchTime += Time.deltaTime;
		accTouchMovement += touch.deltaPosition;
		
		nonSwipeVariance = touch.position*2 - originalPosition;
		// Speed is this frame's horizontal pixel delta per second; for example, 12 px in 0.02 s
		// gives 600.
		onMovement(nonSwipeVariance, 0, true, (touch.deltaPosition.x/Time.deltaTime));
	}
	
	public void onTouchEnded(Touch touch, Vector2 touchPos, bool touchWasInsideTouchFrame)
	{
		nonSwipeVariance = new Vector2(0, 0);
		originalPosition = new Vector2(0, 0);
		
		// Release speed averages over the whole drag; if no Moved frame ran, accTouchTime is zero
		// and the speed is zero.
		onMovement(nonSwipeVariance, 0.3f, false, accTouchTime > 0 ? (float)(accTouchMovement.x / accTouchTime) : 0f);
	}
	
	public void processSwipe(Vector2 interval)
	{
		// Reduces to originalPosition minus twice the interval, so later offsets are measured past
		// the consumed swipe; the variance is cleared.
		originalPosition = -interval*2 - (nonSwipeVariance) + (nonSwipeVariance + originalPosition);
		nonSwipeVariance = new Vector2(0, 0);
	}

	// Update is called once per frame
	protected void Update ()
	{
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				lookAtTouch(Input.GetTouch(i));
			}
		}
	}
	
	void lookAtTouch(Touch touch)
	{
		// Flips y to a top-left origin before passing it to the handlers.
		Vector2 newTouchPos = new Vector2(touch.position.x, Screen.height - touch.position.y);
		bool touchEnded = (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled);
		
		if (touch.phase == TouchPhase.Began)
		{
			onTouchBegan(touch, newTouchPos);
			// The first finger down stays tracked until it ends; -1 means no finger is tracked.
			if (trackingNumber == -1)
				trackingNumber = touch.fingerId;
		}
		//all moves
		else if ((touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary))
		{
			// Stationary frames also report, with zero speed, while the accumulated time keeps
			// growing.
			if (touch.fingerId == trackingNumber)
				onTouchMoved(touch, newTouchPos);
		}
		else if (touchEnded)
		{
			{
				// Every ending finger fires the release callback, whether it is tracked or not.
				onTouchEnded(touch, newTouchPos, false);
				if (trackingNumber == touch.fingerId)
        			trackingNumber = -1;
			}
		}
	}
}
