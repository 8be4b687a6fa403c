/*
 * Makes this object's camera sort transparent objects orthographically on Awake.
 */
using UnityEngine;

public class CameraTransparencyMode : MonoBehaviour {
	void Awake() {
		GetComponent<Camera> ().transparencySortMode = TransparencySortMode.Orthographic;
	}
}
