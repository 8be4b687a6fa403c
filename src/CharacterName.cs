/*
 * Shows a name caption sprite for a character and keeps it over the character in GUI space. Init
 * picks the sprite from the character type or an override, then detaches the caption from its
 * parent. Every frame, LateUpdate projects the owner's world position to the screen and back
 * through the GUI camera.
 */
using UnityEngine;

public class CharacterName : MonoBehaviour
{
	/// <summary>
	/// Replaced by the type of a CharacterBehaviour on the same object, when one exists.
	/// </summary>
	public CharacterType characterType = CharacterType.Undecided;
	public tk2dSprite text;
	public Camera cameraToUse;
	public Camera guiCamera;
	public float yOffset;
	public string overrideCaption;
    /// <summary>
    /// Once set, Init returns at once, so a call before Start followed by the one from Start does
    /// no repeat work.
    /// </summary>
    private bool isInited = false;
	
	void Start()
	{
        this.Init();

	}

    public void Init()
    {
        if( this.isInited )
        {
            return;
        }

        // Any type without a case below, Undecided included, ends up with the sharpshooter caption
        // rather than this starting value.
        string captionSpriteName = "name_archer";

        CharacterBehaviour characterBehaviour = GetComponent<CharacterBehaviour>();

        if( characterBehaviour )
        {
            characterType = characterBehaviour.characterType;
        }
        
        if( text == null )
        {
            text = GetComponentInChildren<tk2dSprite>();
        }

        if( !cameraToUse )
        {
            cameraToUse = Camera.mainCamera;
            
        }
        if( !guiCamera )
        {
            guiCamera = GameObject.Find("GUI Camera").GetComponent<Camera>();
        }

        if( characterType == CharacterType.Archer )
        {
            captionSpriteName = "name_archer";
        }
        else if( characterType == CharacterType.Fighter )
        {
            captionSpriteName = "name_fighter";
        }
        else if( characterType == CharacterType.Thief )
        {
            captionSpriteName = "name_thief";
        }
        else if( characterType == CharacterType.Mage )
        {
            captionSpriteName = "name_mage";
        }
        else if( characterType == CharacterType.Princess )
        {
            captionSpriteName = "name_princess";
        }
        else if( characterType == CharacterType.Wizard )
        {
            captionSpriteName = "name_wizard";
        }
        else if( characterType == CharacterType.Hunter )
        {
            captionSpriteName = "name_hunter";
        }
        else if( characterType == CharacterType.Summoner )
        {
            captionSpriteName = "name_summoner";
        }
        else if( characterType == CharacterType.SharpShooter )
        {
            captionSpriteName = "name_sharpshooter";
        }
        else if(characterType == CharacterType.Babarian)
        {
            captionSpriteName = "name_babarian";
        }
        else if(characterType == CharacterType.DemonHunter)
        {
            captionSpriteName = "name_demonhunter";
        }
        else if(characterType == CharacterType.Pirate)
        {
            captionSpriteName = "name_pirate";
        }
        else
        {
            captionSpriteName = "name_sharpshooter";
        }

        // A null overrideCaption, as on a component added at runtime, keeps the type's name too.
        if( !string.IsNullOrEmpty(overrideCaption) )
        {
            captionSpriteName = overrideCaption;
        }

        // Switches to the localized UI sprite collection first, so the name lookup below resolves
        // within that collection.
        this.text.SwitchCollectionAndSprite(
            LocalizationManager.Instance.SpriteCollectionDataForUI, 0 );

        this.text.spriteId = this.text.GetSpriteIdByName( captionSpriteName );
        // Detaching stops the caption from inheriting the owner's movement, scale and rotation; it
        // is reset to unit scale and no rotation, and LateUpdate places it.
        text.transform.parent = null;
        text.transform.localScale = new Vector3(1, 1, 1);
        text.transform.rotation = Quaternion.Euler(Vector3.zero);

        this.isInited = true;
    }
	
	/// <summary>
	/// Runs after Update has moved the owner, so the caption follows this frame's position.
	/// </summary>
	void LateUpdate()
	{
		Vector3 position = gameObject.transform.position;
		
		Vector3 screenPosition = cameraToUse.WorldToScreenPoint(position);
        // yOffset is turned into screen pixels as Screen.height over the orthographic size; 10
        // with a 640-pixel screen and size 320 lifts the caption 20 pixels. The caption keeps its
        // own z.
        screenPosition = guiCamera.ScreenToWorldPoint(screenPosition + new Vector3(0, this.yOffset * Screen.height / guiCamera.orthographicSize, 0));
        text.transform.position = new Vector3(screenPosition.x, screenPosition.y, text.transform.position.z);		
	}
}
