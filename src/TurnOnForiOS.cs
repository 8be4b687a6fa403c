using UnityEngine;

public class TurnOnForiOS : MonoBehaviour {
		
		// Use this for initialization
		void Awake () {
#if !UNITY_IPHONE
				gameObject.SetActiveRecursively(false);
#endif
		}
}
