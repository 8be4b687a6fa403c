/*
 * Scrolls evenly spaced background objects left as an endless loop and offsets this object against
 * camera height. Each unpaused LateUpdate moves the first entry, lays the others out from it, then
 * calls AdjustY.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackgroundManager : MonoBehaviour {

	public bool isOn;
	public List<GameObject> backgroundList;
	public int backgroundMovementSpeed;
	public float leftEnd;
	int lastObjectIndex;
	float tileSize;
	TileManager tileManager;
	public float cameraMovementFactor;
	public GameObject cameraGameObject;
	float originalCameraY;
	public float yOffset;

	void Start () {
		lastObjectIndex = backgroundList.Count - 1;
		// Mean gap between the first and last entry: three entries at x 0 and 40 give 20.
		tileSize = (backgroundList[lastObjectIndex].transform.position.x 
		  - backgroundList[0].transform.position.x) / (backgroundList.Count - 1);
		tileManager = GameObject.Find("TileManager").GetComponent<TileManager>();
		cameraGameObject = Camera.mainCamera.gameObject;
		originalCameraY = cameraGameObject.transform.position.y;
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (PauseManager.Instance.IsGamePaused) return;
		if (isOn) {
			for (int i = 0; i < backgroundList.Count; i++) {
				float newX;
				if (i == 0) {
					newX = backgroundList[0].transform.position.x 
						- backgroundMovementSpeed * tileManager.TileMovementSpeedTimes * Time.deltaTime;
					// With three entries, spacing 20 and leftEnd -30, a first entry at -31 jumps
					// to 29, and the others, at 49 and 69, wrap in the branch below to -11 and 9.
					if (newX < leftEnd) {
						newX += backgroundList.Count * tileSize;
					}
				} else {
					newX = backgroundList[0].transform.position.x + i * tileSize;
					if (newX > leftEnd + backgroundList.Count * tileSize) {
						newX -= backgroundList.Count * tileSize;
					}
				}
				backgroundList[i].transform.position = new Vector3(newX, backgroundList[i].transform.position.y, backgroundList[i].transform.position.z);
			}						
		} // end is on
		
		// Runs even when isOn is false.
		AdjustY();
	}

	void AdjustY () {
		// The y is cameraMovementFactor times the camera's drop below its starting y, plus
		// yOffset.
		transform.position = new Vector3(transform.position.x
			, (cameraMovementFactor) * (originalCameraY - cameraGameObject.transform.position.y) + yOffset
		, transform.position.z);
	}
}
