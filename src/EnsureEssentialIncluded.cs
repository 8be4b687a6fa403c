/*
 * Creates the essential prefab unless an object named "Essential Check" already exists, and gives
 * the copy that name so later checks find it.
 */
using UnityEngine;

public class EnsureEssentialIncluded : MonoBehaviour {
	public Transform EssentiallyAddedPrefab;

	void Awake () {
		if (GameObject.Find ("Essential Check") == null) {
			Transform essential = (Transform)Instantiate (EssentiallyAddedPrefab);
			essential.gameObject.name = "Essential Check";
		}
	}
}
