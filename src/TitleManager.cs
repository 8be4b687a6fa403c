/*
 * Empty component with no start or per-frame behaviour.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
