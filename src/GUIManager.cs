/*
 * Runs the in-game HUD. Each frame it copies gold, meters and experience into number texts and
 * fills the progress and rage gauges. It turns touches on the left or right half of the screen
 * into jump or attack for all characters, and keeps the main camera's height following the first
 * character. It also shows the current quest, first as a big banner and then as a small panel with
 * a live counter. It places a grave marker at the best distance within the current 1000 m stage
 * and handles tutorial images, the berserk gauge swap, and the restart and exit buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Found in Start by the object name "CharacterManager", so an object with that name must exist
    /// in the scene.
    /// </summary>
    private CharacterManager characterManager;
    private GameManager gameManager;

    //icon
    public HUDImage hudImage;
    public InformationText informationText;

    public Renderer bigQuest;
    public Renderer smallQuest;
    public NumberBufferForTk2dTextMesh smallQuestText;
    /// <summary>
    /// isSmallQuestShowing lets ShowSmallQuest run only once; didShowSuccess stops counter updates
    /// once the completion text is shown.
    /// </summary>
    private bool isSmallQuestShowing = false;
    private bool didShowSuccess = false;

    //text
    public NumberBufferForTk2dTextMesh metersText;
    public NumberBufferForTk2dTextMesh expText;
    public NumberBufferForTk2dTextMesh goldsText;


    public GaugeSprite expGauge;
    public GaugeSprite rageGaugeOn;
    public GaugeSprite rageGaugeOff;
    public tk2dSprite graveIcon;


    //camera
    public bool MoveCamera;

    private bool recentlyUIused = false;

    private bool changed = false;

    private RaycastHit hit;

    public tk2dSprite leftJoystick;
    public tk2dSprite rightJoystick;
    public int leftJoystickPressCount = 0;
    public int rightJoystickPressCount = 0;

    public GameObject tutorialImage1;
    public GameObject tutorialImage2;
    public GameObject tutorialImage3;

    public MoveUpAndDown mercMoveUpAndDown;


    /// <summary>
    /// The horizontal range of the grave marker, onto which progress from 0 to 1000 m within the
    /// current stage is mapped from left to right.
    /// </summary>
    float rightEndOfGraveIcon = 402;
    float leftEndOfGraveIcon = -414;

    // Use this for initialization
    void Start()
    {
        characterManager = GameObject.Find("CharacterManager").GetComponent<CharacterManager>();
        gameManager = GameManager.Instance;

        // The parent of the on-state rage gauge starts hidden; OnBerserkMode later swaps the two
        // gauge parents.
        rageGaugeOn.transform.parent.gameObject.SetActiveRecursively(false);

        if ( gameManager.stage != 1)
        {
            leftJoystick.renderer.enabled = false;
            rightJoystick.renderer.enabled = false;
        }
        

        SetGravePosition();

        SetQuestImage();

        // Stage 1 opens with the big quest banner; later stages show only the quest face in the
        // HUD image.
        if (gameManager.stage == 1)
            ShowBigQuest();
        else
            hudImage.ShowSprite(AchievementManager.Instance.CurrentQuest.face, true, true);

    }

    void Update()
    {
        if (gameManager.isGameOver)
            return;

        if (PauseManager.Instance.IsGamePaused)
            return;

        CheckInput();

        recentlyUIused = false;

        //HUD UPDATE
        goldsText.IntValue = gameManager.golds;
        metersText.IntValue = gameManager.meters;
        expText.IntValue = (int)gameManager.experience ;

        // Each stage spans 1000 m, so the gauge shows progress within the current stage; for
        // example, stage 3 at 2250 m gives (2250 - 2000) / 1000 = 0.25.
        expGauge.SetValue((gameManager.meters - ((gameManager.stage - 1) * 1000)) / 1000.0f);//1000mたったら進化
        // Both rage gauges receive the same fill, reading BerserkerCollected on a 0 to 100 scale.
        rageGaugeOn.SetValue(gameManager.BerserkerCollected / 100.0f);
        rageGaugeOff.SetValue(gameManager.BerserkerCollected / 100.0f);


        UpdateSmallQuest();

    }


    private void LateUpdate()
    {
        if (PauseManager.Instance.IsGamePaused)
            return;

        // Camera following is skipped while there is no first character and while that character
        // is stuck between tiles.
        if (characterManager.FirstCharacterBehaviour == null)
            return;

        if (MoveCamera == true && characterManager.FirstCharacterBehaviour.isStuckingInTheMiddleOfTiles == false)
            SetMainCamera();

    }

    private void OnDestroy()
    {
        // Kills the tweens on the small quest text so that none keep targeting it after this HUD
        // is destroyed.
        HOTween.Kill(smallQuestText.tk2dTextMeshInstance);
    }

    /// <summary>
    /// Only the camera's y follows the character, 200 units above it and held between 100 and 1000;
    /// for example, a character at y 950 gives 1000.
    /// </summary>
    private void SetMainCamera()
    {
        //ここで縛ります

        Camera.main.gameObject.transform.position = new Vector3(
                Camera.main.transform.position.x,
                Mathf.Clamp(characterManager.FirstCharacterBehaviour.transform.position.y + 200.0f, 100.0f, 1000.0f),
                Camera.main.transform.position.z);
    }

    private void CheckInput()
    {
        GetTouch();
    }

    //タッチ　結構スロッピー
    private void GetTouch()
    {
        if (recentlyUIused == true)
            return;

        // Only touches in the Began phase count, each one separately, so two fingers landing on
        // the same frame can trigger both a jump and an attack.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                if (touch.position.x < Screen.width / 2)
                {
                    ProcessJump();
                }
                else
                {
                    ProcessAttack();
                }
            }
        }
    }



    private void ProcessJump()
    {
        if (PauseManager.Instance.IsGamePaused)
            return;

        // Outside stage 1 the hint is hidden. On stage 1, outside the tutorial, each press
        // multiplies its alpha by 0.8 and subtracts 0.1, for example 1.0 to 0.7 to 0.46. The hint
        // is hidden once alpha times 0.8 falls under 0.1.
        if (gameManager.stage != 1 || leftJoystick.color.a * 0.8f < 0.1f)
        {
            leftJoystick.renderer.enabled = false;
        }
        else if (gameManager.tileManager.isTutorial == false)
        {
            leftJoystick.color = new Color(1, 1, 1, Mathf.Clamp(leftJoystick.color.a * 0.8f, 0.1f, 1.0f) - 0.1f);
        }

        // The counter rises on every jump press, whether or not the hint is still visible.
        characterManager.GetComponent<CharacterManager>().ProcessJumpCharacters();
        leftJoystickPressCount++;
    }

    private void ProcessAttack()
    {
        if (PauseManager.Instance.IsGamePaused)
            return;

        if (gameManager.stage != 1 || rightJoystick.color.a * 0.8f < 0.1f)
        {
            rightJoystick.renderer.enabled = false;
        }
        else if (gameManager.tileManager.isTutorial == false)
        {
            rightJoystick.color = new Color(1, 1, 1, Mathf.Clamp(rightJoystick.color.a * 0.8f, 0.1f, 1.0f) - 0.1f);
        }

        characterManager.GetComponent<CharacterManager>().ProcessAttackCharacters();
        rightJoystickPressCount++;
    }

    private void ShowPauseButton()
    {
    }

    /// <summary>
    /// Ids 0, 1 and 2 select the first, second and third image; other ids, and images already
    /// removed, are ignored.
    /// </summary>
    public void HideTutorialImage(int id)
    {
        if (id == 0 && tutorialImage1 != null)
            tutorialImage1.renderer.enabled = false;

        if (id == 1 && tutorialImage2 != null)
            tutorialImage2.renderer.enabled = false;

        if (id == 2 && tutorialImage3 != null)
            tutorialImage3.renderer.enabled = false;
    }

    public void ShowTutorialImage(int id)
    {
        if (id == 0 && tutorialImage1 != null)
            tutorialImage1.renderer.enabled = true;

        if (id == 1 && tutorialImage2 != null)
            tutorialImage2.renderer.enabled = true;

        if (id == 2 && tutorialImage3 != null)
            tutorialImage3.renderer.enabled = true;
    }

    /// <summary>
    /// Destroys the tutorial objects at once and clears the fields, so later Show and Hide calls
    /// for them do nothing.
    /// </summary>
    public void RemoveAllTutorialImages()
    {
        if (tutorialImage1 != null)
        {
            DestroyImmediate(tutorialImage1);
            tutorialImage1 = null;
        }

        if (tutorialImage2 != null)
        {
            DestroyImmediate(tutorialImage2);
            tutorialImage2 = null;
        }

        if (tutorialImage3 != null)
        {
            DestroyImmediate(tutorialImage3);
            tutorialImage3 = null;
        }
    }



    public void OnBerserkMode(bool isOn)
    {
        if (isOn)
        {
            rageGaugeOn.transform.parent.gameObject.SetActiveRecursively(true);
            rageGaugeOff.transform.parent.gameObject.SetActiveRecursively(false);
        }
        else
        {
            rageGaugeOff.transform.parent.gameObject.SetActiveRecursively(true);
            rageGaugeOn.transform.parent.gameObject.SetActiveRecursively(false);
        }

    }

    //Texture
    private Texture2D LoadTexture(string path)
    {
        return Resources.Load(path) as Texture2D;
    }

    /// <summary>
    /// Loads the localized quest textures from Resources under the current localization folder. It
    /// then shifts each quad and scales its x and z by the texture's width and height divided by
    /// fixed sizes: 680 and 160 for the big quad, 156 and 32 for the small one.
    /// </summary>
    public void SetQuestImage()
    {
        string missionName1 = AchievementManager.Instance.CurrentQuest.missionInfoKey;

         //big text set
        bigQuest.material.SetTexture("_MainTex", LoadTexture(LocalizationManager.Instance.LocalizationInfo + "/" + missionName1));
        

        if (bigQuest.material.mainTexture != null)
        {
            // The shift uses half the difference between the current x scale and the texture
            // width, so it must run before the scale is changed.
            bigQuest.transform.position = bigQuest.transform.position - new Vector3((bigQuest.transform.localScale.x - bigQuest.material.mainTexture.width) / 2.0f, 0, 0);
            bigQuest.transform.localScale = new Vector3(bigQuest.transform.localScale.x * (bigQuest.renderer.material.mainTexture.width / 680.0f), bigQuest.transform.localScale.y, bigQuest.transform.localScale.z * (bigQuest.renderer.material.mainTexture.height / 160.0f));
        }
        
        // Builds the small texture name by removing every "R_", stripping trailing digits and
        // appending "_S"; for example, "R_Jump12" becomes "Jump_S".
        string missionName2 = missionName1.Replace("R_", string.Empty);
        missionName2 = System.Text.RegularExpressions.Regex.Replace(missionName2, @"\d+$", string.Empty);
        missionName2 += "_S";

        smallQuest.material.SetTexture("_MainTex", LoadTexture(LocalizationManager.Instance.LocalizationInfo + "/" + missionName2));
        if (smallQuest.material.mainTexture != null)
        {
            smallQuest.transform.position = smallQuest.transform.position - new Vector3((smallQuest.transform.localScale.x - smallQuest.material.mainTexture.width) / 2.0f, 0, 0);
            smallQuest.transform.localScale = new Vector3(smallQuest.transform.localScale.x * (smallQuest.renderer.material.mainTexture.width / 156.0f), smallQuest.transform.localScale.y, smallQuest.transform.localScale.z * (smallQuest.renderer.material.mainTexture.height / 32.0f));
        }
        
    }

    public void ShowBigQuest()
    {
        bigQuest.gameObject.active = true;
        smallQuest.gameObject.active = false;
        smallQuestText.gameObject.active = false;

        hudImage.ShowSprite(AchievementManager.Instance.CurrentQuest.face, false, true);

        HOTween.To(bigQuest.material, 1.0f, new TweenParms().Prop("color", new Color(0, 0, 0, 0.87f)));

    }


    /// <summary>
    /// Runs only once per HUD. It shows the small panel after 5 s or at once, moves the mercenary
    /// panel down after 3 s, and stops its character rollers after 3 s.
    /// </summary>
    public void ShowSmallQuest(bool moveAfterDelay)
    {
        if (isSmallQuestShowing == true)
            return;

        isSmallQuestShowing = true;

        smallQuestText.postFix =  "/" + AchievementManager.Instance.CurrentQuest.goal.ToString();


        if (moveAfterDelay == true)
            StartCoroutine(ShowSmallQuestAfter(5.0f));
        else
            StartCoroutine(ShowSmallQuestAfter(0.0f));


        mercMoveUpAndDown.MoveDownAfter(3.0f);

        CharacterRoller[] rollers = mercMoveUpAndDown.GetComponentsInChildren<CharacterRoller>();
        foreach (CharacterRoller roller in rollers)
        {
            roller.StopRolling(3.0f);
        }


    }




    private IEnumerator ShowSmallQuestAfter(float time)
    {
        yield return new WaitForSeconds(time);


        smallQuest.gameObject.active = true;

        smallQuestText.gameObject.active = true;

        smallQuest.renderer.material.color = new Color(0,0,0,0);

        float xPositionOFSmallQuestText = 0;
        // The text shifts left by 150 minus the texture width; for example, a 100 pixel wide
        // texture moves it 50 units left, and with no texture it stays where it is.
        if (smallQuest.renderer.material != null && smallQuest.renderer.material.mainTexture != null)
            xPositionOFSmallQuestText
                = 150 - smallQuest.renderer.material.mainTexture.width;


        smallQuestText.transform.position -=
            new Vector3(xPositionOFSmallQuestText, 0, 0);


        smallQuestText.tk2dTextMeshInstance.color =
            new Color(smallQuestText.tk2dTextMeshInstance.color.r, smallQuestText.tk2dTextMeshInstance.color.g, smallQuestText.tk2dTextMeshInstance.color.b, 0);

        HOTween.To(this.bigQuest.material, 1.0f, new TweenParms().Prop("color", new Color(0, 0, 0, 0.0f)));

        HOTween.To(smallQuest.material, 1.0f, new TweenParms().Prop("color", new Color(0, 0, 0, 0.87f)));
        // Commits the text mesh on each tween step through UpdateSmallQuestValueColor, so that
        // each alpha step is applied to the mesh.
        HOTween.To(smallQuestText.tk2dTextMeshInstance, 1.0f,
            new TweenParms().Prop("color", new Color(
                smallQuestText.tk2dTextMeshInstance.color.r,
                smallQuestText.tk2dTextMeshInstance.color.g,
           smallQuestText.tk2dTextMeshInstance.color.b,
           1.0f)).OnUpdate(UpdateSmallQuestValueColor));


        if (IsQuestNotCleared() == true)
        {
            smallQuestText.postFix = "/" + AchievementManager.Instance.CurrentQuest.goal.ToString();
            smallQuestText.IntValue = -1;
        }
        else
        {
            SetSmallQuestComplete(false);
        }


        hudImage.ShowSprite(AchievementManager.Instance.CurrentQuest.face, true, false);

        // The big banner is deactivated only after its one-second fade-out has finished.
        yield return new WaitForSeconds(1.0f);

        bigQuest.gameObject.active = false;
    }

    private void UpdateSmallQuestValueColor()
    {
        smallQuestText.tk2dTextMeshInstance.Commit();
    }

    /// <summary>
    /// Called each Update. Once the panel is showing, it copies the tracked value into the counter
    /// until the quest counts as cleared, then shows "OK!" once and stops.
    /// </summary>
    public void UpdateSmallQuest()
    {
        if (isSmallQuestShowing == false)
            return;

        if (didShowSuccess == true)
            return;

        if (IsQuestNotCleared() == true)
        {
            smallQuestText.IntValue = AchievementManager.Instance.ValueOfVariableToTrack;
        }
        else if(didShowSuccess == false)
        {
            SetSmallQuestComplete(false);
        }
    }

    public void ShowMissionClear(int bonus)
    {
        informationText.ShowMissionClear(bonus);
    }

    public void ShowBossKill()
    {
        informationText.ShowText("Boss Kill!!");
    }

    public void ShowFullParty()
    {
        informationText.ShowText("Full Party Bonus");
    }

    /// <summary>
    /// A quest counts as not cleared only while the manager does not report it complete and the
    /// tracked value is still below the goal. Reaching the goal counts as cleared even without the
    /// manager's flag.
    /// </summary>
    public bool IsQuestNotCleared()
    {
        return 
            AchievementManager.Instance.IsCurrentQuestComplete() == false && 
            AchievementManager.Instance.CurrentQuest.goal > AchievementManager.Instance.ValueOfVariableToTrack;
    }

    private void SetSmallQuestComplete(bool showNothing)
    {
        if (showNothing == false)
            smallQuestText.SetString("OK!");
        else
            smallQuestText.SetString(string.Empty);
        didShowSuccess = true;
    }


    public void SetGravePosition()
    {
        // The best distance relative to the start of the current stage; for example, a best of
        // 1500 m on stage 2 gives 500, which places the icon at -414 + 816 * 500 / 1000 = -6.
        float relativeMetersPassed = StatManager.Instance.bestDistance - ((gameManager.stage - 1) * 1000.0f);

        // The icon is hidden when the best distance lies outside this stage, at 0 or below or
        // above 1000; its position is updated either way.
        if (relativeMetersPassed <= 0 || relativeMetersPassed > 1000)
            graveIcon.gameObject.active = false;
        else
            graveIcon.gameObject.active = true;
            
        graveIcon.gameObject.transform.position = new Vector3(leftEndOfGraveIcon + ((rightEndOfGraveIcon - leftEndOfGraveIcon) * relativeMetersPassed) / 1000.0f,
                                                                    graveIcon.gameObject.transform.position.y,
                                                                    graveIcon.gameObject.transform.position.z);
    }

    //リザルトに入った時に呼んで、左下のキャラの位置操作のために使う。
    public float RightPositionWhereTextureEnds(Texture2D texture)
    {
        // Scans the row at half the texture height from the right for the first pixel that is not
        // fully transparent, and returns that column plus one, minus 10, never below 0. For
        // example, an opaque column 99 gives 90. A fully transparent row or any exception yields
        // 0.
        float rightEnd = 0;

        try
        {
            Color[] pixels = texture.GetPixels(0, texture.height / 2, texture.width - 1, 1);


            int fromRight;
            for (fromRight = pixels.Length - 1; fromRight >= 0; fromRight--)
            {
                if (pixels[fromRight].a != 0.0f)
                    break;
            }

            rightEnd = fromRight + 1;
        }
        catch
        {

        }

        return Mathf.Clamp(rightEnd - 10.0f, 0.0f, float.MaxValue);
    }


    public void PressRestart()
    {
        GameManager.Instance.GameStart(true);
    }

    public void PressMain()
    {
        GameManager.Instance.GameExit();
    }
}
