/*
 * Connects the purchase interface to Android in-app billing through IABAndroid. Buy maps a
 * PurchaseEnum to its product ID and starts a purchase. Billing events come back through handlers
 * that Awake subscribes and OnDestroy removes: billing support raises purchaseAvail or
 * purchaseNotAvail, cancel and failure both raise purchaseFailed, and success raises
 * purchaseSucceeded with the pair's rubies. Billing starts only once InitPurchaseManager has run.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PurchaseManagerPlayStore : MonoBehaviour, IPurchaseManager
{
	/* IPurchaseManager */
	public List<PurchaseEnumPIDPair> pair;
	public string publicKey;
	public event Action purchaseAvail;
	public event Action purchaseNotAvail;
	public event Action<int> purchaseSucceeded;
    public event Action purchaseFailed;
	
	public void InitPurchaseManager()
	{
		IABAndroid.init(publicKey);
	}
	
	public void Buy(PurchaseEnum purchaseEnum)
	{
		// An enum with no pair in the list does nothing: no purchase starts, nothing is logged and
		// no event is raised.
		PurchaseEnumPIDPair pep = pair.Find(n => n.purchaseEnum == purchaseEnum);
		if (pep != null)
		{
			// The payload joins the current local time and a random value, so two purchases rarely
			// share one; OnProductPurchased compares it with the last payload it stored.
			string payload = ("Purchase_Payload:" + System.DateTime.Now.ToString () + "_" + UnityEngine.Random.value.ToString ());
			UnityEngine.Debug.Log ("Payload: " + payload);
			IABAndroid.purchaseProduct(pep.PID, payload);
			
			FlurryLogManager.Instance.LogTryGoldPurchase(pep.rubies);
		}
	}
	
	/* MonoBehavior */
	private void Awake()
	{
		IABAndroidManager.billingSupportedEvent += OnPurchaseAvail;
		IABAndroidManager.purchaseCancelledEvent += OnProductPurchaseFailed;
		IABAndroidManager.purchaseFailedEvent += OnProductPurchaseFailed;
        IABAndroidManager.purchaseSucceededEvent += OnProductPurchased;
		IABAndroidManager.purchaseSignatureVerifiedEvent += OnProductPurchaseVerification;
	}
	
	private void OnDestroy()
	{
		IABAndroidManager.billingSupportedEvent -= OnPurchaseAvail;
		IABAndroidManager.purchaseCancelledEvent -= OnProductPurchaseFailed;
		IABAndroidManager.purchaseFailedEvent -= OnProductPurchaseFailed;
        IABAndroidManager.purchaseSucceededEvent -= OnProductPurchased;
		IABAndroidManager.purchaseSignatureVerifiedEvent -= OnProductPurchaseVerification;
		IABAndroid.stopBillingService();
	}
	
	/* Communication with GUIManager */
	private void OnPurchaseAvail(bool isAvail)
	{
		if (isAvail)
		{
			if (purchaseAvail != null)
				purchaseAvail();
			
			// Transactions are restored only after billing reports that it is supported.
			IABAndroid.restoreTransactions();
		}
		else
		{
			if (purchaseNotAvail != null)
				purchaseNotAvail();
		}
	}
	public void OnProductPurchaseFailed(string productID, string developerPayload)
	{
		if(purchaseFailed != null)
			purchaseFailed();
	}
	
	public void OnProductPurchased(string productID, string developerPayload)
	{
        if (developerPayload != null)
        {
            UnityEngine.Debug.Log("Purchase Successful with payload: " + developerPayload);
        }
        else
        {
            UnityEngine.Debug.Log("Purchase Successful but failed to get developer payload");
        }
        // A payload equal to the last stored one returns early, so the same purchase is not
        // credited twice. A null payload skips this check and is never stored, so it is credited
        // each time it arrives.
        if (PlayerPrefs.HasKey("Recent_Purchase_Payload") == true)
        {
            if (developerPayload != null)
            {
                if (developerPayload == PlayerPrefs.GetString("Recent_Purchase_Payload"))
                {
                    return;
                }
            }
        }
        if (developerPayload != null)
        {
            PlayerPrefs.SetString("Recent_Purchase_Payload", developerPayload);
        }
		// Success is matched by product ID. An unknown ID still has its payload saved above, but
		// it raises no event.
		PurchaseEnumPIDPair pep = pair.Find(n => n.PID == productID);
		if (pep != null)
		{
			if (purchaseSucceeded != null)
				purchaseSucceeded(pep.rubies);
		}
	}
	public void OnProductPurchaseVerification(Hashtable pair)
	{
	}
}
