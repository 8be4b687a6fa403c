/*
 * Lays child cards out in a row and lets the player swipe between them. Awake collects every Card
 * below, sorts them by name, spaces them by intervalOfContainerPosition and links each card to
 * this slider. During a drag the row follows through its LerpMovement. A release sets an inertia
 * that Update spends each frame, and StopInertiaMovement then snaps to the nearest card. SlideTo
 * moves the selection, notifies OnSlideSelection and recolours the row by distance from the
 * selected card.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Slider : MonoBehaviour {
	public int startingIndex;
	/// <summary>
	/// Card i sits at this offset times i, and the row is centred on card i when its localPosition
	/// equals originalPostion minus this times i.
	/// </summary>
	public Vector3 intervalOfContainerPosition = new Vector3(0.2f,0,0);
	int indexer = 0;
	

	
	/// <summary>
	/// Raised by SlideTo and SlideSelectionUpdate; raising it with no subscriber throws, so a
	/// listener must subscribe before Start.
	/// </summary>
	public event System.Action<Card> OnSlideSelection;

	public MainMenu mainMenu;
	public List<Card> cardList;
	private Card currentSliderContainer; 

	
	
	Vector3 originalPostion;
	
	public UISwipeDetectorEnhanced uiSwipeDectector;
	
	public Camera cameraToUse;
	
	public LerpMovement lerpMovement;
	
	/// <summary>
	/// Coasting speed in x units per second, clamped to -16..16 and zeroed when below 3 in size.
	/// </summary>
	float inertia = 0f;
	bool isMoving = false;
	
	public int Indexer{
		get{
			return indexer;
		}
		set{
			indexer = value;
		}
	}
	
	/// <summary>
	/// Index 0 is RightEnd and the last index LeftEnd, because higher indices shift the row further
	/// left.
	/// </summary>
	int RightEnd{
		get{
			return 0;
		}
	}
	
	int LeftEnd{

		get{
			return cardList.Count -1;
		}
	}	
	
	public GameObject CurrentIndexingObject{
		get{
			return cardList[indexer].gameObject;
		}
	}
	
	
	/// <summary>
	/// Tints for available cards at distance 0, 1, 2, and 3 or more from the selection.
	/// </summary>
	public Color firstColor;
	public Color secondColor;
	public Color thirdColor;
	public Color finalColor;
	
	void Awake(){
		
		if(LocalizationManager.Instance.LanguageToUse != Language.Japanese){
			// Destroyed immediately, so GetComponentsInChildren below no longer sees the card.
			DestroyImmediate(transform.FindChild("-1_NorriMex2").gameObject);
		}
		
		cardList = new List<Card>();
		
		foreach(Card container in gameObject.GetComponentsInChildren<Card>()){
			cardList.Add(container);
		}
		
		// Cards are sorted by the number before the first underscore of their object name, e.g.
		// "-1_NorriMex2" comes before "0_...". A name without a leading integer makes int.Parse throw.
		IOrderedEnumerable<Card> tmpList= from item in cardList orderby int.Parse(item.gameObject.name.Split('_').First()) select item;
		cardList = tmpList.ToList();
		

		
		// Runs after sorting, because startingIndex is a position in the sorted list.
		SetStartingIndex();
		
		for(int i = 0 ; i < cardList.Count ; i++){
			cardList[i].slider = this;
			cardList[i].transform.localPosition =  intervalOfContainerPosition * i;
			// Each card's tween starts and ends at the spot just set, so it does not move; every
			// card needs a LerpMovement.
			cardList[i].transform.GetComponent<LerpMovement>().NewDestinationPosition(intervalOfContainerPosition * i);
		}
		
		
		
	}
	
	public bool isOn = false;
	
	
	
	void Start(){
		
		if(!cameraToUse){ cameraToUse = Camera.mainCamera; }
		
		uiSwipeDectector.onVainMovement += DetectedInvain;
		uiSwipeDectector.onMovement += onMovement;
		
		originalPostion = transform.localPosition;

		// Selection starts at card 0. SlideTo then moves it to startingIndex, and the row jumps
		// there directly below. originalPostion was recorded first, so it stays the position that
		// centres card 0.
		currentSliderContainer = cardList[0];
		ResetCardsListVisual();
		
		SlideSelectionUpdate();
		
		
		SlideTo(startingIndex);
		
		
		
		transform.localPosition -=  intervalOfContainerPosition * startingIndex;
		
	}
	
	public void SlideSelectionUpdate(){
		OnSlideSelection(currentSliderContainer);
	}
	
	
	void Update(){
		ProcessInertiaMovement();	
		if(!isMoving){
			SetIcon();
		}
	}
	
	void ProcessInertiaMovement(){
		if(!isMoving){
			return;
		}
		
		SlideTo( FindMostAppropriatePosition() );
		
		
		// While speed exceeds 1, the row steps by inertia times deltaTime through a zero-length
		// tween. Past either end the step is dropped, and decay rises from 10 to 300 per second.
		// Example: inertia 8 in bounds loses 0.2 in a 0.02 s frame. Out of bounds it loses 6 and
		// becomes 2; the next frame's step would cross zero, so it pins at 1 and then snaps.
		if(Mathf.Abs(inertia) > 1){
			float inertiaDuration = 10f;
			lerpMovement.positionDuration = 0;
			
			Vector3 afterInertaiaApplied = transform.localPosition + new Vector3(inertia * Time.deltaTime,0,0);
			// The bounds are card 0's spot and the last card's spot.
			if(	afterInertaiaApplied.x <= (originalPostion -  intervalOfContainerPosition * RightEnd).x &&
			   	afterInertaiaApplied.x >= (originalPostion -  intervalOfContainerPosition * LeftEnd ).x) {
				lerpMovement.NewDestinationPosition(afterInertaiaApplied);
			}
			else{
				inertiaDuration = 300;
			}
			
			if(inertia < 0){
				
				
				inertia += inertiaDuration * Time.deltaTime;
				
				// A step that would cross zero or leave less than 1 is pinned to -1, so the next
				// frame fails the > 1 test and snaps.
				if( inertia > 0 || Mathf.Abs(inertia) < 1){
					inertia = -1f;
				}
				
			}else{
				
				inertia -= inertiaDuration * Time.deltaTime;
				if(inertia < 0 || Mathf.Abs(inertia) < 1){
					inertia = 1f;
				}
				
			}
			
		}
		else{
			StopInertiaMovement();
		}
	}
	
	public void StopInertiaMovement(){
		// Snaps over 0.5 s to the nearest card's spot and ends coasting.
		Vector3 destination = originalPostion - intervalOfContainerPosition * FindMostAppropriatePosition();
		
		lerpMovement.positionDuration = 0.5f;
		lerpMovement.NewDestinationPosition(destination);
		
		inertia = 0;
		isMoving = false;
		
	}
	
	
	void onMovement(Vector2 movement, float duration, bool isMovement, float speed){
		
		if(isMovement){
			// The drag is halved and added to the selected card's screen position; that screen
			// point, turned back into a world point, becomes the row's destination.
			movement /= 2;
			Vector3 characterSpotPosition = originalPostion - intervalOfContainerPosition * indexer;
			Vector3 characterSpotScreenPosition = cameraToUse.WorldToScreenPoint(characterSpotPosition);
			
			
			Vector3 destination = cameraToUse.ScreenToWorldPoint(
				new Vector3( characterSpotScreenPosition.x + movement.x , characterSpotScreenPosition.y , characterSpotScreenPosition.z) );
			
			// A new drag target is accepted only after the previous tween ends, and it uses the
			// detector's duration as its length.
			if(!lerpMovement.isPositionOn){
				lerpMovement.positionDuration = duration;
				lerpMovement.NewDestinationPosition(destination);
			}
			
			
			SlideTo( FindMostAppropriatePosition() 
			        );
			
			isMoving = false;
			
			if(iconForStable != null && iconForUnknown != null ){
				// movement is already halved, so icons hide once the raw drag passes 40 pixels;
				// e.g. 50 becomes 25 and then 12.5, which is above 10.
				if(Mathf.Abs(movement.x/2) > 10)
				{
					iconForMoney.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
					
					iconForStable.color = new Color(iconForStable.color.r, iconForStable.color.g, iconForStable.color.b, 0f);
					iconForUnknown.color = new Color(iconForUnknown.color.r, iconForUnknown.color.g, iconForUnknown.color.b, 0f);
					iconForReset.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
				}
			}
		}
		else{
			isMoving = true;
			
			// Example: speed 1500 gives 5. Speed 600 gives 2, below 3, so it becomes 0 and the
			// next frame snaps. Speed 6000 gives 20, clamped to 16.
			inertia = speed/300;
			
			if(Mathf.Abs(inertia) < 3){
				inertia = 0;
			}
			if(inertia > 16){
				inertia = 16;
			}else if(inertia < -16){
				inertia = -16;
			}
		}
	}
	
	/// <summary>
	/// Returns the screen offset from the spot at previous to the spot at indexer. SlideTo calls it
	/// before updating indexer, so there it measures from the target back to the current card.
	/// </summary>
	public Vector2 ProcessInterval(int previous){
		
		Vector3 nowPosition = originalPostion - intervalOfContainerPosition * indexer;
		Vector3 previousPosition = originalPostion - intervalOfContainerPosition * previous;
		
		Vector3 characterSpotScreenPositionNow = cameraToUse.WorldToScreenPoint(nowPosition);
		Vector3 characterSpotScreenPositionPrevious = cameraToUse.WorldToScreenPoint(previousPosition);
		
		return new Vector2(characterSpotScreenPositionNow.x - characterSpotScreenPositionPrevious.x , characterSpotScreenPositionNow.y - characterSpotScreenPositionPrevious.y);
	}
	

	
	/// <summary>
	/// Returns the index whose spot is nearest in x to the row's localPosition; on a tie the lower
	/// index wins, since only a strictly smaller distance replaces the best.
	/// </summary>
	int FindMostAppropriatePosition(){
		
		float distance = Mathf.Infinity;
		int mostSuitablePositionIndexer = LeftEnd;
		
		for(int i = RightEnd ; i <= LeftEnd ; ++i){
			float currentDistance = Mathf.Abs(transform.localPosition.x - (originalPostion - intervalOfContainerPosition * i).x );
			if(currentDistance < distance){
				mostSuitablePositionIndexer = i;
				distance = currentDistance;
			}
		}
		return mostSuitablePositionIndexer;
		
	}
	
	
	
	public void SlideTo(int position){
		
		
		
		// Clamps to 0..Count-1; with 5 cards, 7 becomes 4 and -2 becomes 0.
		if(position >= LeftEnd){
			position = LeftEnd;
		}
		
		if(position <= RightEnd){
			position = RightEnd;
		}
		
		
		
		
		// A call for the current index does nothing: no event, no popup hiding, no redraw.
		if(indexer != position){
			uiSwipeDectector.processSwipe(ProcessInterval(position));
			indexer = position;
			currentSliderContainer = cardList[indexer];
			ResetCardsListVisual();
			
			OnSlideSelection(currentSliderContainer);
			mainMenu.HidePopups();
			SoundPlay();
			
		}
		
		
	}
	
	
	void DetectedInvain(){
		
		// Ignored unless isOn is set; otherwise the row tweens back over 0.3 s to the selected
		// card's spot.
		if(!isOn){
			return;
		}
		
		Movement(originalPostion - intervalOfContainerPosition * indexer);
		
	}
	
	public void SoundPlay(){
	}



	
	
	
	public tk2dSprite iconForStable;
	public tk2dSprite iconForUnknown;
	public tk2dSprite iconForMoney;
	public tk2dSprite iconForReset;
	public tk2dSprite iconForReview;
	public tk2dSprite iconForLike;
	
	void HideAllIconds(){
		iconForMoney.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
		
		iconForUnknown.color = new Color(iconForUnknown.color.r, iconForUnknown.color.g, iconForUnknown.color.b, 0f);
		iconForStable.color = new Color(iconForStable.color.r, iconForStable.color.g, iconForStable.color.b, 0f);
		iconForReset.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
		iconForReview.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
		iconForLike.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 0f);
		
	}
	
	/// <summary>
	/// Shows one icon for the selected card: like or review for link cards, money, reset, or else
	/// stable or unknown by IsAvail. The subtype tests run first, because IsAvail read through a
	/// Card reference gets the base property.
	/// </summary>
	void SetIcon(){
		if(iconForStable != null && iconForUnknown != null ){
			
			HideAllIconds();
			
			if(currentSliderContainer is CardForLink){
				if( (currentSliderContainer as CardForLink).isLike){
					iconForLike.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 1f);
				}
				else if( (currentSliderContainer as CardForLink).isReview){
					iconForReview.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 1f);
				}
			}
			else if(currentSliderContainer is CardForMoney){
				iconForMoney.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 1f);
			}
			else if(currentSliderContainer is CardForReset){
				iconForReset.color = new Color(iconForMoney.color.r, iconForMoney.color.g, iconForMoney.color.b, 1f);
			}
			else{
				
				if(currentSliderContainer.IsAvail){
					iconForStable.color = new Color(iconForStable.color.r, iconForStable.color.g, iconForStable.color.b, 1f);
				}
				if(!currentSliderContainer.IsAvail){
					iconForUnknown.color = new Color(iconForUnknown.color.r, iconForUnknown.color.g, iconForUnknown.color.b, 1f);
				}
				
			}
			
		}
	}
	
	
	
	
	void Movement(Vector3 destination){
		lerpMovement.positionDuration = 0.3f;
		lerpMovement.NewDestinationPosition(destination);
	}
	
	
	public void ResetCardsListVisual(){
		
		
		// Unselected cards idle from a random time in 0..2 s so they don't animate in step; the
		// selected card runs.
		for(int i = 0 ; i < cardList.Count ; ++i){
			
			if(i != indexer){
				if(cardList[i].animationToShowMixer != null){
					cardList[i].animationToShowMixer.EnsureHavingAnimationForSpriteAnimation();
					cardList[i].animationToShowMixer.EnsurePlayForSkinChanger();
					cardList[i].animationToShowMixer.PlayClip( cardList[i].animationToShowMixer.characterLink.idleName ,false);
					cardList[i].animationToShowMixer.spriteAnimation[cardList[i].animationToShowMixer.characterLink.idleName].time = Random.value * 2;
				}
			}
			else{
				if(cardList[i].animationToShowMixer != null){
					cardList[i].animationToShowMixer.EnsureHavingAnimationForSpriteAnimation();
					cardList[i].animationToShowMixer.EnsurePlayForSkinChanger();
					cardList[i].animationToShowMixer.PlayClip( cardList[i].animationToShowMixer.characterLink.runningName ,false);
				}
			}

			
			// Every card needs a CharacterName; its text is opaque only on the selected card.
			cardList[i].gameObject.GetComponent<CharacterName>().Init();
			
			if(i == indexer)
			{

				cardList[i].gameObject.GetComponent<CharacterName>().text.color = new Color(cardList[i].gameObject.GetComponent<CharacterName>().text.color.r,
					cardList[i].gameObject.GetComponent<CharacterName>().text.color.g, cardList[i].gameObject.GetComponent<CharacterName>().text.color.b, 1f);
				
				// Only available cards are tinted, so locked ones keep notAvailColor from
				// Card.Awake. With indexer 3, card 3 gets firstColor, cards 2 and 4 secondColor,
				// cards 1 and 5 thirdColor and the rest finalColor.
				if(cardList[i].IsAvail && cardList[i].animationToShowMixer != null){					
					cardList[i].animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = firstColor;
				}
			}
			else if(i == indexer - 1 || i == indexer + 1){
				
				cardList[i].gameObject.GetComponent<CharacterName>().text.color = new Color(cardList[i].gameObject.GetComponent<CharacterName>().text.color.r,
					cardList[i].gameObject.GetComponent<CharacterName>().text.color.g, cardList[i].gameObject.GetComponent<CharacterName>().text.color.b, 0f);
				
				if(cardList[i].IsAvail && cardList[i].animationToShowMixer != null){
					cardList[i].animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = secondColor;
				}
			}
			else if(i == indexer - 2 || i == indexer + 2)
			{
				cardList[i].gameObject.GetComponent<CharacterName>().text.color = new Color(cardList[i].gameObject.GetComponent<CharacterName>().text.color.r,
					cardList[i].gameObject.GetComponent<CharacterName>().text.color.g, cardList[i].gameObject.GetComponent<CharacterName>().text.color.b, 0f);
				
				if(cardList[i].IsAvail && cardList[i].animationToShowMixer != null){
					cardList[i].animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = thirdColor;
				}
			}
			else{
				cardList[i].gameObject.GetComponent<CharacterName>().text.color = new Color(cardList[i].gameObject.GetComponent<CharacterName>().text.color.r,
					cardList[i].gameObject.GetComponent<CharacterName>().text.color.g, cardList[i].gameObject.GetComponent<CharacterName>().text.color.b, 0f);
				
				if(cardList[i].IsAvail && cardList[i].animationToShowMixer != null){
					cardList[i].animationToShowMixer.transform.GetComponent<EasyMotion2D.SpriteRenderer>().color = finalColor;
				}
			}
			
			
		}
		
	}
	
	IEnumerator StopAnimation(Animation toStop,float afterTime){
		
		yield return new WaitForSeconds(afterTime);
		toStop.Stop();
		
	}
	
	/// <summary>
	/// With firstCharacterType Undecided, or with no matching card, the Inspector's startingIndex
	/// stays; if several cards match, the last one wins.
	/// </summary>
	void SetStartingIndex(){
		
		if(GameManager.Instance.firstCharacterType == CharacterType.Undecided)
		{
			return ;
		}
		
		for(int i =0 ; i < cardList.Count ; i++){
			
			if(cardList[i].characterType == GameManager.Instance.firstCharacterType)
			{
				startingIndex = i;
			}
		}
		
	}




	
	
	
}
