/*
 * Applies the same aspect-ratio correction as its base class but scales local x and z together,
 * leaving y unchanged. The base Awake is not called, so the scaling runs only once.
 */
using UnityEngine;

public class AutoSizeForAndroidSplash : AutoSize
{
    protected override void Awake()
    {
        float currentRatio = (float)Screen.width / (float)Screen.height;
        if (currentRatio < originalRatio && ignoreWhenBelowOriginal)
            return;

        float multiply = currentRatio / originalRatio;


        transform.localScale = new Vector3(transform.localScale.x * multiply,
                                           transform.localScale.y,
                                           transform.localScale.z * multiply);
    }
}
