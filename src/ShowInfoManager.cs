/*
 * Updates the card selection screen's captions. Whenever the slider reports a selected card,
 * CurrentType picks a localized upper caption sprite plus either a lower caption sprite or a price
 * text, and shows a strike line on completed link cards. Update writes the ruby count once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowInfoManager : MonoBehaviour {

    public Slider slider;
    public tk2dTextMesh lowerCaption;
    public tk2dSprite lowerCaptionSprite;
    public tk2dSprite upperCaption;
    public tk2dTextMesh diamonds;
    public bool didDiamondSet=false;

    public MeshRenderer cardDisableLine;

    public List<string> infoString;
    public List<CharacterType> characterList;


    private string select_play = "select_play";
    private string select_buy = "select_buy";
    private string select_ruby = "select_ruby";
    private string select_dollar = "select_dollar";
    private string select_reset = "select_reset";
    private string select_review = "select_review";
    private string select_like = "select_like";
    private string select_gift = "select_gift";
    private string select_norrimex2 = "select_norrimex2";

    void Awake()
    {
        // Hooked in Awake, which runs before every Start.
        slider.OnSlideSelection += CurrentType;
    }

	// Use this for initialization
	void Start () {
        // Both caption sprites switch to the localized UI collection before any sprite is looked
        // up by name.
        upperCaption.SwitchCollectionAndSprite(LocalizationManager.Instance.SpriteCollectionDataForUI, 0);
        lowerCaptionSprite.SwitchCollectionAndSprite(LocalizationManager.Instance.SpriteCollectionDataForUI, 0);
        upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_play);
	}

	// Update is called once per frame
    void Update()
    {
        // Runs once; setting didDiamondSet back to false makes the next frame write the count
        // again.
        if (!didDiamondSet)
        {
            diamonds.text = StatManager.Instance.golds.ToString();
            diamonds.Commit();
            didDiamondSet = true;
        }
    }
	
    public void CurrentType(Card card)
    {
        bool isCompleted=false;
        // Special card kinds are tested first; only a card that matches none of them reaches the
        // IsAvail test and the price branch.
        if(card is CardForNorriMex2)
        {
            this.lowerCaption.gameObject.active=false;
            this.lowerCaptionSprite.gameObject.active=true;
            upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_norrimex2);

            // An empty overrideInfo keeps whatever lower caption sprite was set before.
            if(card.overrideInfo!=string.Empty){
                lowerCaptionSprite.spriteId=lowerCaptionSprite.GetSpriteIdByName(card.overrideInfo);
            }

        }else if(card is CardForLink){
            this.lowerCaption.gameObject.active=false;
            this.lowerCaptionSprite.gameObject.active=true;
            // A link card matching none of the three cases keeps the previous upper caption.
            if((card as CardForLink).isLike){
                upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_like);

            }else if ((card as CardForLink).isReview){
                upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_review);
            }else if((card as CardForLink).pageToOpen=="Tapjoy"){
                upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_gift);
            }

            if(card.overrideInfo!=string.Empty){
                lowerCaptionSprite.spriteId=lowerCaptionSprite.GetSpriteIdByName(card.overrideInfo);
            }

            if((card as CardForLink).IsCompleted()){
                isCompleted=true;
            }

        }else if (card is CardForMoney){
            this.lowerCaption.gameObject.active=false;
            this.lowerCaptionSprite.gameObject.active=true;
            upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_dollar);

            if(card.overrideInfo!=string.Empty){
                lowerCaptionSprite.spriteId=lowerCaptionSprite.GetSpriteIdByName(card.overrideInfo);
            }
            
        }else if (card is CardForReset){
            this.lowerCaption.gameObject.active=false;
            this.lowerCaptionSprite.gameObject.active=true;
            upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_reset);

            if(card.overrideInfo!=string.Empty){
                lowerCaptionSprite.spriteId=lowerCaptionSprite.GetSpriteIdByName(card.overrideInfo);
            }


        }else if (card.IsAvail){
            this.lowerCaption.gameObject.active=false;
            this.lowerCaptionSprite.gameObject.active=true;
            upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_play);
            // infoString and characterList are parallel; a character missing from characterList
            // gives index -1, and the indexer throws.
            lowerCaptionSprite.spriteId=lowerCaptionSprite.GetSpriteIdByName(infoString[characterList.IndexOf(card.characterType)]);
        }else{
            this.lowerCaption.gameObject.active=true;
            this.lowerCaptionSprite.gameObject.active=false;
            lowerCaption.text = card.Price.ToString()+" Rubies";
            // A card priced 300 with 200 rubies held shows select_ruby; with 300 or more held it
            // shows select_buy.
            if(card.Price>StatManager.Instance.golds){
                upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_ruby);
            }else{
                upperCaption.spriteId = upperCaption.GetSpriteIdByName(select_buy);
            }
        }

        // Committed in every branch, even when the text object is hidden.
        lowerCaption.Commit();
        // Set on every call, so the line clears again for cards that are not completed links.
        this.cardDisableLine.enabled=isCompleted;
    }
}
