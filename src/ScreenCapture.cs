/*
 * Holds two key bindings and a name string; Start does nothing.
 */
using UnityEngine;

public class ScreenCapture : MonoBehaviour {

    public KeyCode keyToUse = KeyCode.Z;
    public KeyCode slowTime = KeyCode.X;
    public string name="Capture_";
    // Use this for initialization
    void Start () {
    }
}
