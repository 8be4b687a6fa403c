/*
 * Reacts to menu button presses by telling the character manager to turn berserk when the effect
 * is Berserk; every other effect is ignored.
 */
using UnityEngine; 

public enum ButtonEffect { Unlock, Purchase, Pause, Berserk }

public class BerserkerMenu : PressButtonReactMenu {
	
	public GameObject bersekerButton;
	public CharacterManager characterManager;
	
	public override void OnButton(ButtonEffect effect){
		
		if(effect == ButtonEffect.Berserk){
			characterManager.BecomeBerserker();
		}
		
	}
			
	public void ShowButton () {
	}
	
	public void HideButton(){
	}
}
