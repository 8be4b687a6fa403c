using UnityEngine;
using System.Collections;

/// <summary>
/// The message sent on a click depends on the state before the click flips it.
/// </summary>
public class tk2dToggle : tk2dButtonIgnoreAnimationWhenPause
{
	private bool toggleValue = false;
	
	public string buttonUpSpriteToggleOn = "button_up";
	public string buttonUpSpriteToggleOff = "button_up";
	public string messageNameWhenToggleOn = string.Empty;
	public string messageNameWhenToggleOff = string.Empty;
	
	private int buttonUpSpriteToggleOnId = -1;
	private int buttonUpSpriteToggleOffId = -1;
	
	/// <summary>
	/// If set to true, each button click will change the toggleValue and set the approriate appearance of the buttons as specified in buttonUpSpriteToggleOn and buttonUpSpriteToggleOff
	/// </summary>
	public bool autoChangeToggleValue = true;
	
	public bool ToggleValue
	{
		get{
			return this.toggleValue;
		}
		// Setting the value refreshes the sprite immediately.
		set{
			this.toggleValue = value;
			SetToggleButtonAppearanceAuto();
		}
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		// Ids are resolved once here and stay -1 until then. Changing the name fields later has no
		// effect.
		buttonUpSpriteToggleOnId = sprite.GetSpriteIdByName(buttonUpSpriteToggleOn);
		buttonUpSpriteToggleOffId = sprite.GetSpriteIdByName(buttonUpSpriteToggleOff);
	}
	
	protected override IEnumerator coHandleButtonPress()
	{
		if(shouldReact)
		{
			buttonDown = true;   			// track whether button is down
			bool buttonPressed = true;		// track whether we want to trigger down reaction
			
			Vector3 defaultScale = transform.localScale;
			yield return StartCoroutine(coScale(defaultScale, 1.0f, targetScale));
			PlaySound(buttonDownSound); 	// play button down sound
			//toggle button sprite
			sprite.spriteId = buttonDownSpriteId;
			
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
					// Sliding off restores the up sprite for the current state, not
					// buttonUpSpriteId.
					SetToggleButtonAppearanceAuto();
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
			
			if(buttonPressed) 	// we finished while finger is still on collider - so we did click the button ok!
			{
				yield return StartCoroutine(coScale(defaultScale, targetScale, 1.0f));
				PlaySound(buttonPressedSound);
				sprite.spriteId = buttonPressedSpriteId;
				
				// key into SendMessage #1
				if(targetObject)
				{
					// Because this reads the value before the flip, a toggle that is on sends
					// messageNameWhenToggleOn and then turns off.
					if(this.toggleValue == true)
					{
						targetObject.SendMessage(messageNameWhenToggleOn);
					}
					else
					{
						targetObject.SendMessage(messageNameWhenToggleOff);
					}
				}
		
				
				if(autoChangeToggleValue == true)
				{
					toggleValue = !toggleValue;
				}
				// This runs even when autoChangeToggleValue is false. It replaces the pressed
				// sprite in the same frame.
				SetToggleButtonAppearanceAuto();

				// wait for a little while in this state and then back to normal
				yield return StartCoroutine(WaitForRealtime (pressedWaitTime));
			}
			
			buttonDown = false;
		}
	}
	
	public void SetToggleButtonAppearanceAuto()
	{
		// The GetComponent fallback lets the setter work before sprite has been assigned.
		if(sprite == null)
		{
			sprite = GetComponent<tk2dSprite>();
		}
		if(sprite == null) return;
		
		if(this.toggleValue == true)
		{
			sprite.spriteId = buttonUpSpriteToggleOnId;
		}
		else{
			sprite.spriteId = buttonUpSpriteToggleOffId;
		}
	}
}
