/*
 * Reports purchases as unavailable: InitPurchaseManager only raises purchaseNotAvail, and Buy does
 * nothing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PurchaseManageriOS : MonoBehaviour, IPurchaseManager
{
	/* IPurchaseManager */
	public List<PurchaseEnumPIDPair> pair;
	public event Action purchaseAvail;
	public event Action purchaseNotAvail;
	public event Action<int> purchaseSucceeded;
    public event Action purchaseFailed;
	
	public void InitPurchaseManager()
	{
		if (purchaseNotAvail != null)
			purchaseNotAvail();
	}
	
	public void Buy(PurchaseEnum purchaseEnum)
	{
		;
	}
}
