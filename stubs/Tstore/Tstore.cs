// Stand-in for the T store in-app purchase plug-in (TstoreInAppManager): the purchase dialog answers
// unpaid (PurchaseFailure) unless a test sets TstoreInAppManager.pays.
using System;
using UnityEngine;

public class TstoreInAppManager
{
	static TstoreInAppManager instance;
	// tests only: true makes the next purchases pay
	public static bool pays;

	public event Action PurchaseSuccess;
	public event Action<string> PurchaseFailure;

	public static TstoreInAppManager Instance
	{
		get
		{
			if (instance == null)
				instance = new TstoreInAppManager();
			return instance;
		}
	}

	public void InitAPLib(string appId, string bpIP, int bpPort)
	{
		Engine.Output("[tstore] init " + appId);
	}

	public void PopPurchaseDlg(string pid, string pName, string tid, string bpInfo)
	{
		Engine.Output("[tstore] purchase " + pid + " " + pName + (pays ? ": paid" : ": not paid"));
		if (pays)
		{
			if (PurchaseSuccess != null)
				PurchaseSuccess();
		}
		else if (PurchaseFailure != null)
			PurchaseFailure("Payment was not completed.");
	}
}
