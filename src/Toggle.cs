/*
 * Two-sprite on/off switch. Start wires the on sprite's button to call ToOffToggle and the off
 * sprite's button to call ToOnToggle on this object. Each of those changes state through
 * JustButtonOn or JustButtonOff, then sends its message to target. A hidden sprite gets alpha 0
 * and its button stops reacting.
 */
using UnityEngine;

public class Toggle: MonoBehaviour {

	public Transform onButton;
	public Transform offButton;
	public GameObject target;
	public string messageToSendToOn;
	public string messageToSendToOff;
	public bool debug;
	public bool prohibitToOn;
	public bool prohibitToOff;

	public bool isOn;
	public bool IsOn {
		get {
			return isOn;
		}
		set {
			isOn = value;
			ApplyOnOff();
		}
	}
	public bool IsToggleButtonActive { // for hide
		set {
			// Hiding clears both sprites but keeps isOn, so showing again restores the current
			// state.
			if (value) {
				ApplyOnOff();
			} else {
				ButtonOnOff(onButton, false);
				ButtonOnOff(offButton, false);
			}
		}
	}

	// Use this for initialization
	void Start () {
		if (onButton) {
			onButton.GetComponent<tk2dButton>().targetObject = gameObject;
			onButton.GetComponent<tk2dButton>().messageName = "ToOffToggle";
		}
		if (offButton) {
			offButton.GetComponent<tk2dButton>().targetObject = gameObject;
			offButton.GetComponent<tk2dButton>().messageName = "ToOnToggle";
		}

		ApplyOnOff();

	}

	/// <summary>
	/// Shows the button of the current state; the prohibit flags hold back only a change of state.
	/// </summary>
	public void ApplyOnOff() {
		ButtonOnOff(onButton, isOn);
		ButtonOnOff(offButton, !isOn);
	}

	public void JustButtonOn() {
		// A blocked change leaves isOn and the sprites as they were, but ToOnToggle still sends
		// its message afterward.
		if (prohibitToOn) {
			if (debug) Debug.Log("prohibitToOn!");
			return;
		}
		isOn = true;
		ButtonOnOff(onButton, true);
		ButtonOnOff(offButton, false);
	}
	public void JustButtonOff() {
		if (prohibitToOff) {
			if (debug) Debug.Log ("prohibitToOff!");
			return;
		}
		isOn = false;	
		ButtonOnOff(onButton, false);
		ButtonOnOff(offButton, true);
	}

	public void ToOnToggle() {
		JustButtonOn();
		if (target != null) {
			target.SendMessage(messageToSendToOn);
		}
	}

	public void ToOffToggle() {
		JustButtonOff();
		if (target != null) {
			target.SendMessage(messageToSendToOff);
		}
	}

	/// <summary>
	/// Requires a tk2dSprite on the button. PauseManager reads the shouldReact flag set here to
	/// tell whether its menu is shown.
	/// </summary>
	void ButtonOnOff(Transform button, bool on) {
		float alpha;
		tk2dButtonIgnoreAnimationWhenPause buttonComponent = button.GetComponentInChildren<tk2dButtonIgnoreAnimationWhenPause>();
		if (on) {
			alpha = 1;
			if (buttonComponent != null) {
				buttonComponent.shouldReact = true;
			}
		} else {
			alpha = 0f;
			if (buttonComponent != null) {
				buttonComponent.shouldReact = false;
			}
		}

		Color c = button.gameObject.GetComponent<tk2dSprite>().color;
		
		button.gameObject.GetComponent<tk2dSprite>().color = new Color(c.r,c.g,c.b,alpha);
	}
}
