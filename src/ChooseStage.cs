/*
 * Draws five immediate-mode buttons labelled 1 to 5; each one starts a different named stage
 * through MainMenu.StartGame with the Fighter character.
 */
using UnityEngine;

public class ChooseStage : MonoBehaviour {
	public MainMenu menu;
	
	private void OnGUI() {
		if (GUILayout.Button ("1")) {
			menu.StartGame (CharacterType.Fighter, "FallStage");
		}
		if (GUILayout.Button ("2")) {
			menu.StartGame (CharacterType.Fighter, "IceStage");
		}
		if (GUILayout.Button ("3")) {
			menu.StartGame (CharacterType.Fighter, "MagmaStage");
		}
		if (GUILayout.Button ("4")) {
			menu.StartGame (CharacterType.Fighter, "SpringStage");
		}
		if (GUILayout.Button ("5")) {
			menu.StartGame (CharacterType.Fighter, "SummerStage");
		}
	}
}
