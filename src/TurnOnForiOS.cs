using UnityEngine;

public class TurnOnForiOS : MonoBehaviour {
		
		// Use this for initialization
		void Awake () {
				gameObject.SetActiveRecursively(false);
		}
}
