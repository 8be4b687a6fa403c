/*
 * Pays a one-time ruby reward for opening a store page. The first Purchase stores rewardID as 1,
 * opens the page for the current market and credits rewardRuby a second later. PurchaseRuby then
 * sets the key to 0, so the key's presence marks completion and a non-zero value marks a reward
 * still owed. Awake pays any such owed reward on load.
 */
using UnityEngine;
using System.Collections;

public class CardForLink : Card {
	public bool isLike;
	public bool isReview;
	public string pageToOpen;
	public string pageToOpenAndroid;
	public string pageToOpenTstore;
	public int rewardRuby;
	public string rewardID;

	/// <summary>
	/// This hides Card.IsAvail only for references typed as CardForLink; code holding the card as a
	/// Card reads the base property.
	/// </summary>
	public bool IsAvail{
		get{ return false; }
	}

	protected override void Awake () {
		PurchaseRuby();
	}


	public override void Purchase(){
		if(pageToOpen == "Tapjoy"){

		}

		else if(pageToOpen != string.Empty){

			if(!DaldebexPrefer.HasKey(rewardID)){
				DaldebexPrefer.SetInt(rewardID,1);
				// The coroutine runs after the page is opened below, so the payout lands a second
				// after the click.
				StartCoroutine(PurchaseRubyAfter(1));
				slider.SlideSelectionUpdate();
			}

			if(NorriMexSettings.Instance.TargetMarket == PurchaseMarket.SK){
				Application.OpenURL(pageToOpenTstore);
				FlurryLogManager.Instance.LogOpenURL(pageToOpenTstore);
			}
			else if (NorriMexSettings.Instance.TargetMarket == PurchaseMarket.PlayStore){
				Application.OpenURL(pageToOpenAndroid);
				FlurryLogManager.Instance.LogOpenURL(pageToOpenAndroid);
			}
		}
	}

	public bool IsCompleted(){
		return DaldebexPrefer.HasKey(rewardID);
	}



	IEnumerator PurchaseRubyAfter(float after){
		yield return new WaitForSeconds(after);
		PurchaseRuby();
	}

	void PurchaseRuby(){
		if(DaldebexPrefer.HasKey(rewardID) && DaldebexPrefer.GetInt(rewardID) != 0){
			DaldebexPrefer.SetInt(rewardID,0);
			StatManager.Instance.PurchaseGold(rewardRuby);
			if(OptionManager.Instance.EffectSound){
				audio.Play();
			}

		}
	}



}
