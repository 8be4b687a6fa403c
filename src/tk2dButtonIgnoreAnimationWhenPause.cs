/*
 * Button whose press scaling, optional sideways slide and post-click wait advance on real time
 * while the time scale is zero, so it still animates when paused. coHandleButtonPress scales down,
 * tracks the held pointer on and off the collider, and on release over it sends messageName to
 * targetObject. coScale, coMove and WaitForRealtime share lastRealtime, each resetting it on entry
 * before measuring per-frame deltas. ButtonOnOff hides the sprite and turns reactions off
 * together.
 */
using UnityEngine;
using System.Collections;

public class tk2dButtonIgnoreAnimationWhenPause : tk2dButton
{
	public bool shouldReact = true;
	/// <summary>
	/// Real-time stamp of the previous frame, used to measure elapsed time while Time.deltaTime is
	/// zero.
	/// </summary>
	private float lastRealtime;
	
	//used to check if the button should resize the area to check when the mouse down
	public Vector3 buttonAreaMultiplier = new Vector3(1, 1, 1);
	
	public bool shouldMoveLeftWhenClicked = false;
	private float originalXPos;
	private float destinationXPos;
	private bool isMovingLeft = false;

	protected override void Start ()
	{
		base.Start();
		
		//resize the clicked area
		BoxCollider boxCollider = this.collider as BoxCollider;
		// Each extent is multiplied by the matching component, so extents of 0.5 with a multiplier
		// of 2 become 1.0; the default (1,1,1) leaves the collider unchanged.
		boxCollider.extents = new Vector3(boxCollider.extents.x * buttonAreaMultiplier.x, boxCollider.extents.y * buttonAreaMultiplier.y, boxCollider.extents.z * buttonAreaMultiplier.z);
		
	}

	protected override IEnumerator coHandleButtonPress()
	{
		if(shouldReact)
		{
			buttonDown = true;   			// track whether button is down
			bool buttonPressed = true;		// track whether we want to trigger down reaction
			
			Vector3 defaultScale = transform.localScale;
			// The down sound and sprite wait for this scale animation to finish.
			yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
			PlaySound(buttonDownSound); 	// play button down sound
			sprite.spriteId = buttonDownSpriteId;
			
			// Polls once per frame while the left mouse button is held, ray-casting from
			// viewCamera to see whether the pointer is still over this collider.
			while(Input.GetMouseButton(0))
			{
				Ray ray = viewCamera.ScreenPointToRay(Input.mousePosition);
				RaycastHit hitInfo;
				bool colliderHit = this.collider.Raycast(ray, out hitInfo, 1.0e8f);
				
				if(buttonPressed && !colliderHit) 		// finger moved off collider	
				{
					// stop reacting to down action
					yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
					PlaySound(buttonUpSound);
					sprite.spriteId = buttonUpSpriteId;
					buttonPressed = false;
				}
				else if(!buttonPressed & colliderHit) // finger moved back onto collider
				{
					// react again...
					yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
					PlaySound(buttonDownSound);
					sprite.spriteId = buttonDownSpriteId;					
					buttonPressed = true;
				}
				
				yield return 0;
			}
			
			// Only a release over the collider counts as a click.
			if(buttonPressed) 	// we finished while finger is still on collider - so we did click the button ok!
			{
				yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
				PlaySound(buttonPressedSound);
				sprite.spriteId = buttonPressedSpriteId;
	
	
				// key into SendMessage #1
				if(targetObject)
					targetObject.SendMessage(messageName);		
				
				// wait for a little while in this state and then back to normal
				yield return StartCoroutine(WaitForRealtime (pressedWaitTime));
				// The up sprite returns only after pressedWaitTime has elapsed.
				sprite.spriteId = buttonUpSpriteId;
			}
			
			// Cleared on both a click and a release off the collider.
			buttonDown = false;
		}
	}
	
	protected override IEnumerator coScale(Vector3 defaultScale, float startScale, float endScale)
	{
		Vector3 scale = defaultScale;
		float s = 0.0f;
		lastRealtime = Time.realtimeSinceStartup;
		
		if (shouldMoveLeftWhenClicked) {
			// The slide runs before any scaling and multiplies x by startScale/endScale: with
			// targetScale 0.9 a press maps x 100 to about 111.1, and the release multiplies by 0.9
			// back to 100.
			yield return StartCoroutine(coMove (startScale/endScale));
		}
		// With scaleTime 0 the loop is skipped and only the final snap below runs.
		while(s < scaleTime)
		{
			float delta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			float t = Mathf.Clamp01(s/scaleTime);
			
			float scl = Mathf.Lerp(startScale, endScale, t);
			scale = defaultScale*scl;
			transform.localScale = scale;
			
			// Time.deltaTime is zero while paused, so real elapsed time drives the animation then.
			if(Time.timeScale == 0)
			{
				s+=delta;
			}
			else
			{
				s+=Time.deltaTime; 
			}
			yield return 0;
		}
		// The last loop frame has t below 1, so this sets the exact end scale.
		transform.localScale = defaultScale*endScale;
	}
		
	protected IEnumerator coMove(float destinationAmount)
	{
		float s = 0.0f;
		lastRealtime = Time.realtimeSinceStartup;
		originalXPos = transform.localPosition.x;
		// The target is relative to the origin, so an x of 0 never moves.
		destinationXPos = originalXPos * destinationAmount;
		while(s < scaleTime)
		{
			float delta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			float t = Mathf.Clamp01(s/scaleTime);
			
			transform.localPosition = new Vector3(Mathf.Lerp(originalXPos, destinationXPos, t), transform.localPosition.y, transform.localPosition.z);
			
			if(Time.timeScale == 0)
			{
				s+=delta;
			}
			else
			{
				s+=Time.deltaTime; 
			}
			yield return 0;
		}
		transform.localPosition = new Vector3(destinationXPos, transform.localPosition.y, transform.localPosition.z);
	}
	
	/// <summary>
	/// Uses the same paused/unpaused clock rule; a time of zero or less ends at once.
	/// </summary>
	protected virtual IEnumerator WaitForRealtime(float time)
	{
		float s = 0.0f;
		lastRealtime = Time.realtimeSinceStartup;
		while(s < time)
		{
			float delta = Time.realtimeSinceStartup - lastRealtime;
			lastRealtime = Time.realtimeSinceStartup;
			if(Time.timeScale == 0)
			{
				s+=delta;
			}
			else
			{
				s+=Time.deltaTime; 
			}
			yield return 0;
		}
	}
	/// <summary>
	/// Turning off makes the sprite fully transparent and makes coHandleButtonPress ignore presses,
	/// while the collider stays as it is.
	/// </summary>
	public void ButtonOnOff (bool on)
	{
		float alpha;
		if (on) {
			alpha = 1.0f;
			shouldReact = true;
		}
		else {
			alpha = 0.0f;
			shouldReact = false;
		}
		sprite.color = new Color (sprite.color.r, sprite.color.g, sprite.color.b, alpha);
	}
}
