using UnityEngine;

public class AndroidButtonHandler : MonoBehaviour {

    public GameObject backTargetObject;
    public string backMessageName;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	    // Escape is what Unity reports for the Android back button; Backspace sends the same
	    // message.
	    if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown (KeyCode.Backspace)) {
            backTargetObject.SendMessage(backMessageName);
        }
	}
}
