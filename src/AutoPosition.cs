/*
 * Scales the object's x position once, on wake, by the screen aspect ratio over originalRatio; a
 * 1.8 screen against 1.5 multiplies x by 1.2.
 */
using UnityEngine;

public class AutoPosition : MonoBehaviour
{
    public float originalRatio = 1.50f;

    private void Awake() 
    {
        float ratio = (float)Screen.width / (float)Screen.height;

        float multiply = ratio / this.originalRatio;

        this.transform.position = new Vector3( 
            this.transform.position.x * multiply, 
            this.transform.position.y, this.transform.position.z );
    }

    void Update()
    {
    }
}
