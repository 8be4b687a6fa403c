/*
 * Sells boosters for gold: mercenary characters by tier, and a teleport that sets the distance
 * from the current stage and advances the stage. Prices scale with the stage. Each purchase first
 * checks that the gold is enough, then runs the action. Only when the action succeeds does it
 * charge gold, play the button effect and sound, refresh the UI and log the sale; otherwise the
 * fail sound plays. The ShouldTurnOn methods apply the same tests to decide whether a button is
 * enabled.
 */
using UnityEngine;

public class BoosterManager : MonoBehaviour {
	
	public GUIManager guiManager;
	public CharacterMercenary characterMercenary;
	public BoosterUI boosterUI;
	
	public int teleportPrice;
	
	public AudioSource mercSuccess;
	public AudioSource mercFail;
	
	private int teleportLimitStage = 6;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public int TeleportPriceForThisLevel(){
		if(CanTeleport()){
			// The price grows linearly with stage; for example, a base of 10 at stage 2 costs 30.
			// It is zero when teleport is unavailable.
			return teleportPrice * (GameManager.Instance.stage+1);
		} else{
			return 0;	
		}
	}
	
	public int CharacterPriceForThisLevel(int tier){
		// The stage multiplier is clamped to 1..3, so stages 0 and 1 both cost the base tier
		// price, and stage 5 costs three times the base.
		return characterMercenary.rubyPriceByTier[tier] * Mathf.Clamp(GameManager.Instance.stage, 1, 3);
	}
	
	private bool TeleportAfterTest(){
		if(CanTeleport()){
			PauseManager.Instance.UnPauseGame();
			GameManager.Instance.isFirstSinceThisGameStarted = false;
			
			// The distance is set from the stage value as read before ProcessStageUp runs.
			GameManager.Instance.SetMovementByMeters(GameManager.Instance.stage * 1000);
			GameManager.Instance.tileManager.SetAllTilesForBerserk();
			
			GameManager.Instance.ProcessStageUp();
			
			return true;
		}
		
		return false;
	}
	
	public bool CanTeleport(){
		// Teleport needs a stage below 6 and mercenary lock 2 opened.
		return (GameManager.Instance.stage < teleportLimitStage) && (characterMercenary.IsLockOpened(2));
	}
	
	public void AddCharacter(int tier){
		int price = CharacterPriceForThisLevel(tier);
		
		// Gold is checked before the add is tried, and it is spent only after the add reports
		// success.
		if(IsAffordable(price) && characterMercenary.AddCharacterWithTierAfterTest(tier)){
			UseUpMoney(price);
			
			PlayPurchaseEffect(tier);
			PlayPurchaseSound();
			boosterUI.RefreshUI();
			
			FlurryLogManager.Instance.LogToQueueMercenaryPurchased("Tier_" + tier.ToString(), price);
		} else {
			PlayFailSound();
		}
	}
	
	public void UseTeleport(){
		
		int price = TeleportPriceForThisLevel();
		
		// When teleport is unavailable the price is 0, which passes the gold check.
		// TeleportAfterTest then returns false, so the fail sound plays and nothing is charged.
		if(IsAffordable(price) 
			&& TeleportAfterTest()){
			UseUpMoney(price);
			
			PlayPurchaseEffect(0);
			PlayPurchaseSound();
			boosterUI.RefreshUI();
			
			FlurryLogManager.Instance.LogToQueueMercenaryPurchased("Teleport", price);
		} else {
			PlayFailSound();
		}
	}
	
	public bool ShouldTurnOnCharacterButton(int targetTier){
		return IsAffordable(CharacterPriceForThisLevel(targetTier)) && characterMercenary.CanAddTier(targetTier);
	}
	
	public bool ShouldTurnOnTeleportButton(){
		return IsAffordable(TeleportPriceForThisLevel()) && CanTeleport();
	}
	
	public void PlayPurchaseEffect(int id){
		boosterUI.ShowButtonEffect(id);
	}
	
	public void PlayPurchaseSound(){
		if(OptionManager.Instance.EffectSound){
			mercSuccess.Play();
		}
	}
	
	public void PlayFailSound(){
		if(OptionManager.Instance.EffectSound){
			mercFail.Play();
		}
	}
	
	public void UseUpMoney(int amount){
		StatManager.Instance.UseUpGold(amount);
	}
	
	public bool IsAffordable(int price){
		return StatManager.Instance.golds >= price;
	}
}
