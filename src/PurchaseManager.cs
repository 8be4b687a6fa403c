/*
 * Routes in-app purchases to one store back end, chosen by the configured target market. It tracks
 * availability through the back end's events and credits purchased rubies through StatManager.
 * Awake picks the back end component and subscribes, Start initializes it, and OnDestroy
 * unsubscribes; the object persists across scenes. Buy does nothing until the back end reports
 * availability. It shows a progress dialog, which the success and failure handlers hide.
 */
using UnityEngine;
using System;

/// <summary>
/// One inspector-editable row pairing a purchase kind with its product id, ruby amount, name and
/// real-money price.
/// </summary>
[System.Serializable]
public class PurchaseEnumPIDPair{
	public PurchaseEnum purchaseEnum;
	public string PID;
	public int rubies;
	public string PName;
	public int realMoney;
}

public class PurchaseManager : MonoBehaviour {
	
	private IPurchaseManager purchaseManagerToUse;
	
	private bool isAvailable = false;
	
	// Use this for initialization
	void Start () {
		purchaseManagerToUse.InitPurchaseManager();
	}

	public void Awake() {
		// The chosen back end must sit on this same GameObject. A market outside these three cases
		// leaves it null, so the subscriptions below throw.
		switch(NorriMexSettings.Instance.TargetMarket){
		case PurchaseMarket.iOS:
			purchaseManagerToUse = GetComponent<PurchaseManageriOS>();
			if(NorriMexSettings.Instance.isDebug) Debug.Log("Use Apple AppStore");
			break;
		case PurchaseMarket.PlayStore:
			purchaseManagerToUse = GetComponent<PurchaseManagerPlayStore>();
			if(NorriMexSettings.Instance.isDebug) Debug.Log("Use PlayStore");
			break;
		case PurchaseMarket.SK:
			purchaseManagerToUse = GetComponent<PurchaseManagerSK>();
			if(NorriMexSettings.Instance.isDebug) Debug.Log("Use SK");
			break;
		}
		
		
		purchaseManagerToUse.purchaseAvail += OnAvail;
		purchaseManagerToUse.purchaseNotAvail += OnNotAvail;
		purchaseManagerToUse.purchaseSucceeded += OnPurchaseSucceed;
		purchaseManagerToUse.purchaseFailed += OnPurchaseFailed;
		
		DontDestroyOnLoad(gameObject);
	}
	
	private void OnDestroy() {
		purchaseManagerToUse.purchaseAvail -= OnAvail;
		purchaseManagerToUse.purchaseNotAvail -= OnNotAvail;
		purchaseManagerToUse.purchaseSucceeded -= OnPurchaseSucceed;
		purchaseManagerToUse.purchaseFailed -= OnPurchaseFailed;
	}
	
	public void Buy(PurchaseEnum purchaseType){
		
		// Purchases attempted before availability is reported are dropped without feedback.
		if(!isAvailable){
			return;
		}
		
		EtceteraAndroid.showProgressDialog("FxF", "Purchasing");
		
		if(NorriMexSettings.Instance.isDebug) Debug.Log("Try to purchase " + purchaseType);
		purchaseManagerToUse.Buy(purchaseType);
	}
	
	public void OnPurchaseFailed() {
		if(NorriMexSettings.Instance.isDebug) Debug.Log("Failed to purchase");
		EtceteraAndroid.hideProgressDialog();
	}
	
	public void OnPurchaseSucceed(int amountOfRubies) {
		if(NorriMexSettings.Instance.isDebug) Debug.Log("Purchased " + amountOfRubies + " rubies");
		// The ruby amount reported by the back end is credited through PurchaseGold.
		StatManager.Instance.PurchaseGold(amountOfRubies);
		EtceteraAndroid.hideProgressDialog();
	}
	
	public void OnAvail(){
		isAvailable = true;
	}
	
	public void OnNotAvail(){
		if(NorriMexSettings.Instance.isDebug) Debug.Log("Purchase is not avail");
		isAvailable = false;
	}
}
