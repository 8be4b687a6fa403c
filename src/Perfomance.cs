/*
 * An empty component whose Awake and Update do nothing.
 */
using UnityEngine;

public class Perfomance : MonoBehaviour {
	void Awake () {
	}
	void Update () {

	}
}
