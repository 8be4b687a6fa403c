/*
 * Hands purchaseType to the PurchaseManager object found by name and plays the effect sound,
 * skipping Card.Awake's setup.
 */
using UnityEngine;

public class CardForMoney : Card {

	public PurchaseEnum purchaseType;

	public bool IsAvail{
		get{ return false; }
	}
	protected override void Awake () {
		
	}


	public override void Purchase(){
		PurchaseManager purchaseManager = GameObject.Find("PurchaseManager").GetComponent<PurchaseManager>();
		purchaseManager.Buy(purchaseType);
		
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}

	
}
