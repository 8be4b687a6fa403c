/*
 * Fades a sprite over and over while the unlock system reports a newly affordable character, and
 * marks that notice as seen when the main menu is chosen.
 */
using UnityEngine;
using System.Collections;

public class BlinkForNewCharacter : MonoBehaviour {
	tk2dSprite sprite;
	public StatusMenu menu;
	
	// Use this for initialization
	void Start () {
		sprite = GetComponent<tk2dSprite>();
		
		if(CharacterUnlockAndPriceSystem.Instance.ShouldShowWarning()){
			StartCoroutine(Blink(0.5f));
		} else {
			sprite.color = new Color(1,1,1,0);
		}
	}
	
	public void MainPressed(){
		CharacterUnlockAndPriceSystem.Instance.SetCurrentWarningChecked();
	}
	
	IEnumerator Blink(float time){
		while(true){
			float passed = 0;
			
			while(passed < time){
				// Alpha falls from 1 to 0 over each period, then jumps back to 1; for example,
				// 0.25 s into a 0.5 s period gives 0.5.
				sprite.color = new Color(1,1,1, Mathf.Clamp(1 - (passed/time), 0, 1));
				yield return 1; //wait for 1 frame
				passed += Time.deltaTime; //you have to catchup
			}
		}
	}
}
