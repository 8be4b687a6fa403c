/*
 * Widens or narrows the object once, in Awake, by multiplying only its local x scale by the screen
 * aspect ratio divided by a reference ratio.
 */
using UnityEngine;

public class AutoSize : MonoBehaviour
{
    public float originalRatio = 1.5f;
    public bool ignoreWhenBelowOriginal = false;

    protected virtual void Awake()
    {

        float currentRatio = (float)Screen.width / (float)Screen.height;
        if (currentRatio < originalRatio && ignoreWhenBelowOriginal)
            return;

        // For example, a 1920x1080 screen gives a ratio of about 1.777, so with a reference of 1.5
        // the x scale grows by about 1.185.
        float multiply = currentRatio / originalRatio;


        transform.localScale = new Vector3(transform.localScale.x * multiply,
                                           transform.localScale.y,
                                           transform.localScale.z);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
