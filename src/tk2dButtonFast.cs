/*
 * Button with no press scaling or post-click wait, skipping updates when paused or, if set,
 * multi-touched.
 */
using UnityEngine;

public class tk2dButtonFast: tk2dButton
{
	public void Awake()
	{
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
