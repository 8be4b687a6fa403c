/*
 * Represents one character card in the slider. Price and the purchased state come from
 * CharacterUnlockAndPriceSystem. Awake dims the sprite with notAvailColor while the card is
 * unavailable. Purchase spends through that system, restores full colour and has the slider
 * re-announce the selection. Subclasses replace Awake and Purchase for cards that sell nothing.
 */
using UnityEngine;

public class Card : MonoBehaviour
{
	public static string characterHeader = "Character_Purchased: ";
	public CharacterType characterType;

	public int Price
	{
		get { return (CharacterUnlockAndPriceSystem.Instance.PriceOfCharacter(characterType)); }
	}
	public bool IsAvail
	{
		get{ return isAlreadyPurchased || isPurchased; }
	}
	public bool isPurchased = false;
	public bool isAlreadyPurchased = false;
	public Slider slider;
	public CharacterAnimationMixer animationToShowMixer;
	public string overrideInfo;
	public Color notAvailColor = new Color(0,0,0,1);

	protected virtual void Awake () {
		if(animationToShowMixer == null){
			animationToShowMixer = GetComponentInChildren<CharacterAnimationMixer>();
		}

		if(isAlreadyPurchased){
			DaldebexPrefer.SetInt(characterHeader + characterType.ToString(),1);
		}
		if(CharacterUnlockAndPriceSystem.Instance.IsCharacterPurchased(characterType))
		{
			isPurchased = true;
		}

		if(!IsAvail && animationToShowMixer != null){
			animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = notAvailColor;
		}
	}


	public virtual void Purchase(){
		// Returns early when the card is already owned or golds fall short; e.g. 90 golds against
		// a Price of 100 buys nothing.
		if(IsAvail || StatManager.Instance.golds < Price){
			return;
		}
		animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = new Color(1,1,1,1);
		isPurchased = true;

		CharacterUnlockAndPriceSystem.Instance.PurchaseCharacter(characterType);
		// slider is assigned in Slider.Awake, so a purchase needs the card to sit under a Slider.
		slider.SlideSelectionUpdate();
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}
	
}
