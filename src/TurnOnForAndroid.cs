using UnityEngine;

public class TurnOnForAndroid : MonoBehaviour {
		
		// Use this for initialization
		void Awake () {
				// Awake runs only on an active object, so this switches on its children.
				gameObject.SetActiveRecursively(true);
		}
}
