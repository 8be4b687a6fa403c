/*
 * Tracks which characters are bought and which affordable-character notices were shown, as key
 * presence in the DaldebexPrefer store, and looks up prices by list index. The three lists are
 * parallel: index i of listOfCharacters matches priceOfCharacters and listForNotificationAccepted.
 * The loading and warning loops start at index 1. A singleton, found or created on demand,
 * persists across scenes. It reloads the flags on Awake and whenever the store raises its change
 * event. ShouldShowWarning stores the first qualifying index in currentNotification, and
 * SetCurrentWarningChecked later records that index as notified.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CharacterUnlockAndPriceSystem : MonoBehaviour {
	private static CharacterUnlockAndPriceSystem instance;
	
	public List<int> priceOfCharacters;
	public List<bool> listForNotificationAccepted;
	public List<CharacterType> listOfCharacters;
	
	public int currentNotification;
	
	public static string characterHeader = "Character_Purchased: ";
	public static string notificationHeader = "Character_Purchase_Notified: ";
	private bool didLoadData = false;
	
	/// <summary>
	/// Finds the object by name and adds the component if it is absent, or creates a new object
	/// when none exists.
	/// </summary>
	public static CharacterUnlockAndPriceSystem Instance{
		get
		{
			if (instance == null){
				GameObject found = GameObject.Find("CharacterUnlockAndPriceSystem");
				if (found != null)
				{
					CharacterUnlockAndPriceSystem manager = found.GetComponent<CharacterUnlockAndPriceSystem>();
					if (manager != null)
					{
						instance = manager;
					} else {
						instance = found.AddComponent<CharacterUnlockAndPriceSystem>();	
					}
				}
				else
				{
					found = new GameObject("CharacterUnlockAndPriceSystem");
					instance = found.AddComponent<CharacterUnlockAndPriceSystem>();
				}
			}
			return instance;
		}
	}
	
	public void Awake() {
		DontDestroyOnLoad(gameObject);
		LoadData();
		DaldebexPrefer.keyValueStoreDidChangeEvent += DataChangedEvent;
	}
	
	private void LoadData(){
		didLoadData = true;
		
		// Archer(0) is already purchased
		for(int i=1; i<listOfCharacters.Count; i++){
			// The key's presence, not its value, means purchased. Flags are only ever set to true
			// here.
			if(DaldebexPrefer.HasKey(characterHeader + listOfCharacters[i].ToString())){
				listForNotificationAccepted[i] = true;
			}
		}
	}
	
	public bool IsCharacterPurchased(CharacterType characterToCheck){
		// Only a Fighter check forces a first load; the result itself always comes straight from
		// the store.
		if((characterToCheck == CharacterType.Fighter) && !didLoadData){
			LoadData();
		}
		return DaldebexPrefer.HasKey(characterHeader + characterToCheck.ToString());
	}
	
	public void PurchaseCharacter(CharacterType characterToBuy){
		DaldebexPrefer.SetInt(characterHeader + characterToBuy.ToString(), 1);
		StatManager.Instance.UseUpGold(PriceOfCharacter(characterToBuy));
		FlurryLogManager.Instance.LogCharacterPurchase(characterToBuy);
		SocialPlatformManager.Instance.ReportAchieve(characterToBuy.ToString());
	}
	
	public int PriceOfCharacter(CharacterType characterToBuy){
		// IndexOf returns -1 for a type not in the list, which makes the price indexer throw.
		return priceOfCharacters[listOfCharacters.IndexOf(characterToBuy)];
	}
	
	public bool ShouldShowWarning(){
		if(!didLoadData){
			LoadData();
		}
		
		bool shouldShow = false;
		
		if(GameManager.Instance.isThisStatSceneFromGameScene){
			// The loop runs to the length of priceOfCharacters but also indexes listOfCharacters.
			// For example, with 500 gold, if index 1 costs 300 and is neither notified nor bought,
			// currentNotification becomes 1.
			for(int i=1; i<priceOfCharacters.Count; i++){
				// 1. It's not notified
				// 2. It isn't purchased
				// 3. You can afford
				if(!DaldebexPrefer.HasKey(notificationHeader + listOfCharacters[i].ToString())
					&& !DaldebexPrefer.HasKey(characterHeader + listOfCharacters[i].ToString())
					&& StatManager.Instance.golds >= priceOfCharacters[i]){
					
					currentNotification = i;
					shouldShow = true;
					
					break;
				}
			}
		}
		
		return shouldShow;
	}
	
	/// <summary>
	/// currentNotification keeps its last value until ShouldShowWarning finds a new one. Index 0 is
	/// never written. Only the key's presence matters, so the stored 0 carries no meaning.
	/// </summary>
	public void SetCurrentWarningChecked(){
		// Not for Archer
		if(currentNotification != 0)
			DaldebexPrefer.SetInt(notificationHeader + listOfCharacters[currentNotification].ToString(), 0);
	}
	
		private void DataChangedEvent(System.Collections.ArrayList keys)
    {
		LoadData();
	}
	
	public int GetPurchasedCharacterCount(){
		int totalNumPurchased = 0;	
		
		// Counts every listed type, including index 0, with one store lookup each.
		foreach(CharacterType t in listOfCharacters){
			if(IsCharacterPurchased(t)){
				totalNumPurchased++;
			}
		}
		
		return totalNumPurchased;
	}
}
