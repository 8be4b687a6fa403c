/*
 * Runs purchases through TstoreInAppManager. Buy records the chosen PurchaseEnum and shows a
 * yes/no alert with its price. OnUserPressAlert opens the store dialog on yes, or raises
 * purchaseFailed on no. The library's success or failure callback then ends the purchase.
 * InitPurchaseManager subscribes to the library and raises purchaseAvail at once. Start must have
 * found the localization manager before Buy is called.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseManagerSK : MonoBehaviour, IPurchaseManager
{
	/* IPurchaseManager */
	public List<PurchaseEnumPIDPair> pair;
	/// <summary>
	/// Set by Buy and cleared on refusal, success or failure. While it is true, further Buy calls
	/// are ignored, and store callbacks are acted on only then.
	/// </summary>
	private bool isBuying = false;
	private PurchaseEnum recentPurchase;
	public string appID;
	public event Action purchaseAvail;
	public event Action purchaseNotAvail;
	public event Action<int> purchaseSucceeded;
	public event Action purchaseFailed;
	public string bpIP = string.Empty;
	public int bpPort;
	private TextLocalizationManager localizationManager;
	
	/* Interface Implementation */
	public void InitPurchaseManager()
	{
		TstoreInAppManager.Instance.PurchaseSuccess += OnProductPurchased;
		TstoreInAppManager.Instance.PurchaseFailure += OnFailed;
		TstoreInAppManager.Instance.InitAPLib(appID, bpIP, bpPort);
		
		if (purchaseAvail != null)
			purchaseAvail();
	}
	
	public void Buy(PurchaseEnum purchaseEnum)
	{
		if (!isBuying)
		{
			isBuying = true;
			recentPurchase = purchaseEnum;
	
			// Stays 0 when the enum has no pair, so the alert then asks about a price of 0.
			int priceOfRecentPurchase = 0;
			PurchaseEnumPIDPair pep = pair.Find(n => n.purchaseEnum == purchaseEnum);
			if (pep != null)
			{
				priceOfRecentPurchase = pep.realMoney;
			}
			
			// Subscribed for each purchase and removed first thing in OnUserPressAlert, so each
			// alert answer is handled once.
			EtceteraAndroidManager.alertButtonClickedEvent += OnUserPressAlert;
			EtceteraAndroid.showAlert(localizationManager.WarningTitle(), localizationManager.PurchaseAsk(priceOfRecentPurchase), localizationManager.YesText(), localizationManager.NoText());
		}
	}
	
	private void Start()
	{
		localizationManager = GameObject.Find("LocalizationManager").GetComponent<TextLocalizationManager>();
	}
	
	public void OnUserPressAlert(string button)
	{		
		EtceteraAndroidManager.alertButtonClickedEvent -= OnUserPressAlert;
		// The answer arrives as the button's label, so it is matched against the same localized
		// yes text.
		if (button == localizationManager.YesText())
		{
			PurchaseEnumPIDPair pep = pair.Find(n => n.purchaseEnum == recentPurchase);
			if (pep != null)
			{
				TstoreInAppManager.Instance.PopPurchaseDlg(pep.PID, pep.PName, string.Empty, string.Empty) ;
				
				FlurryLogManager.Instance.LogTryGoldPurchase(pep.rubies);
			}
		}
		else
		{
			isBuying = false;
			if (purchaseFailed != null)
				purchaseFailed();
		}
	}
	
	public void OnProductPurchased()
	{
		// Credits the enum remembered by Buy, since this callback carries no product.
		if (isBuying)
		{
			PurchaseEnumPIDPair pep = pair.Find(n => n.purchaseEnum == recentPurchase);
			if (pep != null)
			{
				if (purchaseSucceeded != null)
					purchaseSucceeded(pep.rubies);
			}
			
			isBuying = false;
		}	
	}
	public void OnFailed(string message)
	{
		if (isBuying)
		{
			EtceteraAndroid.showAlert("Tstore", message, "OK");
			
			if (purchaseFailed != null)
				purchaseFailed();
			
			isBuying = false;
		}
	}

}
