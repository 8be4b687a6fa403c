/*
 * Copies position and orthographic size from the first Camera found under UI onto this object's
 * camera, retrying every frame until one exists, then never again.
 */
using UnityEngine;

public class UICameraFollow : MonoBehaviour {
    public GameObject UI;
    private bool didFound = false;
	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        if (!didFound)
        {
            Camera UICamera = UI.GetComponentInChildren<Camera>();
            if (UICamera != null)
            {
                camera.transform.position = UICamera.transform.position;
                camera.orthographicSize = UICamera.orthographicSize;
                didFound = true;
            }
        }
	}
}
