/*
 * Toggle with instant press feedback that skips updates when paused or, if set, under two or more
 * touches.
 */
using UnityEngine;

public class tkToggleFast : tk2dToggle
{
	protected override void Awake ()
	{
		base.Awake ();
		targetScale = 1.0f;
		scaleTime = 0.0f;
		pressedWaitTime = 0;
	}
	protected override void Update()
	{
		if(shouldIgnoreWhenDoubleTouch && Input.touchCount >= 2)
		{
			return;
		}
		if(Time.timeScale != 0)
		{
			base.Update();
		}
	}
}
