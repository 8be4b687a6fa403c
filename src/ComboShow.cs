/*
 * Shows a floating "N Combo!" label for this object. ShowCombo sets the text and restarts the
 * timer. For comboShowTime seconds, LateUpdate lifts the label above the object and maps it from
 * the game camera into GUI camera space. After that it hides the label by making its colour fully
 * transparent.
 */
using UnityEngine;

public class ComboShow : MonoBehaviour {

    public tk2dTextMesh text;

    public Camera cameraToUse;
    public Camera guiCamera;

    public CharacterType characterType = CharacterType.Undecided;

    public bool isOn;

    public float comboShowTime = 1.0f;
    public float comboShowPassed = 0.0f;


    Color startColor = new Color(0.91796875f, 0.15625f, 0.0f, 1.0f);
    Color endColor = new Color(0.91796875f, 0.15625f, 0.0f, 1.0f);

    // Use this for initialization
    void Start ()
    {
        CharacterBehaviour c = GetComponent<CharacterBehaviour>();

        if(c)
        {
            characterType = c.characterType;
        }



        if (!text)
        {
            text = GetComponentInChildren<tk2dTextMesh>();
        }

        if (!cameraToUse)
        {
            cameraToUse = Camera.mainCamera;
        }

        if (!guiCamera)
        {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        text.text = string.Empty;
        text.Commit();

        // The label is detached from this object so that it can be placed directly in GUI camera
        // space and does not follow this object's rotation.
        text.transform.parent = null;

        text.transform.rotation = Quaternion.Euler(Vector3.zero);

	}


    void LateUpdate()
    {
        if(comboShowPassed < comboShowTime)
        {
            // The timer advances only while the label is shown; once the timer reaches
            // comboShowTime, the else branch hides the label a single time.
            if (isOn == false)
                return;


            comboShowPassed += Time.deltaTime;

            Vector3 c = gameObject.transform.position;
            // The label rises 60 world units per second of display; for example, after 0.5 s it
            // sits 30 units above the object.
            c.y += 60.0f * comboShowPassed;
            Vector3 screenPoint = cameraToUse.WorldToScreenPoint(c);

            Vector3 worldPoint = guiCamera.ScreenToWorldPoint(screenPoint + new Vector3(0,0,0));

            text.transform.position = new Vector3(worldPoint.x, worldPoint.y, text.transform.position.z);
            text.color = Color.Lerp(startColor, endColor, comboShowPassed / comboShowTime);
            text.Commit();
        }
        else if(isOn == true)
        {
            HideCombo();
        }


    }

    public void ShowCombo(int combo)
    {
        comboShowPassed = 0.0f;
        text.text = combo.ToString() + " Combo!";
        text.Commit();
        isOn = true;
    }

    public void HideCombo()
    {
        text.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        text.Commit();
        isOn = false;
    }
}
