/*
 * Holds a stage's display name and UI colour; InformationText reads stageName.
 */
using UnityEngine;

public class StageInfo : MonoBehaviour {

    public string stageName;
    public Color uiColor;

}
