/*
 * Base menu with empty button handlers that subclasses override.
 */
using UnityEngine;

public class PressButtonReactMenu : MonoBehaviour {
	
	public virtual void OnButton(ButtonEffect effect){}
	public virtual void OnButton(ButtonEffect effect, CharacterType characterType){}
}
