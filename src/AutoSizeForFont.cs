/*
 * Scales a tk2d text mesh uniformly in x, y and z, once in Awake, by the screen aspect ratio
 * divided by a reference ratio.
 */
using UnityEngine;

public class AutoSizeForFont : MonoBehaviour
{
    public float originalRatio = 1.5f;

    public tk2dTextMesh textMesh;

    // Use this for initialization
    void Awake()
    {
        // Falls back to a text mesh on the same object; if none is found, the scaling is skipped.
        if (textMesh == null)
            textMesh = GetComponent<tk2dTextMesh>();

        float currentRatio = (float)Screen.width / (float)Screen.height;

        float multiply = currentRatio / originalRatio;

        if (textMesh != null)
        {
            textMesh.scale = new Vector3(textMesh.scale.x * multiply,
                                         textMesh.scale.y * multiply,
                                         textMesh.scale.z * multiply);
        }
    }
}
