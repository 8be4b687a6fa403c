/*
 * Wraps TapjoyPlugin on Android: Init connects once with an app id and secret, and the public
 * one-string methods below are the plugin's callbacks. Point balances reach listeners through the
 * static events and are always read fresh with QueryTapPoints rather than parsed from the message.
 * Balances are requested again on resume, on regaining focus and when currency is earned.
 */
using UnityEngine;

public class TapjoyBindingAndroid : MonoBehaviour
{
	private bool isInited = false;
	
	public static event System.Action receiveTapPointsFailed;
	public static event System.Action<int> tapPointsReceived;
	public static event System.Action spendTapPointsFailed;
	public static event System.Action<int> tapPointsSpent;
	public static event System.Action<int> tappointsEarnedEvent;
	
	public void Init (string id, string secret)
	{
		// Later calls are ignored, so the plugin is connected and given its handler only once.
		if (isInited) {
			return;
		}
		isInited = true;

		TapjoyPlugin.EnableLogging (true);
		// The plugin is handed this object name for its callbacks.
		TapjoyPlugin.SetCallbackHandler ("TapjoyBindingManagerAndroid");

		TapjoyPlugin.RequestTapjoyConnect(id, secret);
		TapjoyPlugin.InitVideoAd();
		TapjoyPlugin.SetEarnedPointsNotifier();
	}
	
	public void getTapPoints ()
	{
		TapjoyPlugin.GetTapPoints();
	}
	
	public void spendTapPoints (int amount)
	{
		Debug.Log ("Spend Tap Points: " + amount);
		
		TapjoyPlugin.SpendTapPoints(amount);	
	}
	
	public void showOffers ()
	{
		TapjoyPlugin.ShowOffers();
	}
	
	void OnApplicationPause(bool pause) {
		// Before Init, pause changes make no plugin calls; OnApplicationFocus keeps the same
		// guard.
		if (!isInited) {
			return;
		}
		if (!pause) {
			TapjoyPlugin.GetTapPoints();
		}
	}
	
	void OnApplicationFocus(bool focus) {
		if (!isInited) {
			return;
		}
		if (focus) {
			TapjoyPlugin.GetTapPoints();
		}
	}
	
	
	/**
	* CALLBACK METHODS
	*/
	
	public void TapPointsLoaded (string message) {
		Debug.Log ("TapPointsLoaded: "+message);
		// Raising an event with no subscribers would throw, hence the null check.
		if(tapPointsReceived != null) {
			tapPointsReceived(TapjoyPlugin.QueryTapPoints());
		}
	}
	
	public void TapPointsLoadedError (string message) {
		Debug.Log ("TapPointsLoadedError: "+message);
		if(receiveTapPointsFailed != null) {
			receiveTapPointsFailed();
		}
	}
	
	public void TapPointsSpent (string message) {
		Debug.Log ("TapPointsSpent: "+message);
		if(tapPointsSpent != null) {
			tapPointsSpent(TapjoyPlugin.QueryTapPoints());
		}	
	}
	
	public void TapPointsSpendError (string message) {
		Debug.Log ("TapPointsSpendError: "+message);
		if(spendTapPointsFailed != null) {
			spendTapPointsFailed();
		}
	}
	
	public void TapPointsAwarded (string message) {
		Debug.Log ("TapPointsAwarded: "+message);
	}
	
	public void TapPointsAwardError (string message) {
		Debug.Log ("TapPointsAwardError: "+message);
	}
	
	public void CurrencyEarned(string message) {
		Debug.Log ("CurrencyEarned: "+message);
		// The message is only logged; the balance is requested anew with GetTapPoints.
		TapjoyPlugin.GetTapPoints();
		
	}
	
	public void FeaturedAppLoaded (string message) {
		Debug.Log ("FeaturedAppLoaded: "+message);
	    // A loaded featured app is shown full screen at once, as is a loaded display ad below.
	    TapjoyPlugin.ShowFeaturedAppFullScreenAd();
	}
	
	public void FeaturedAppError (string message) {
		Debug.Log ("FeaturedAppError: "+message);
	}
	
	public void DisplayAdLoaded (string message) {
		Debug.Log ("DisplayAdLoaded: "+message);
		TapjoyPlugin.ShowDisplayAd();
	}
	
	public void DisplayAdError (string message) {
		Debug.Log ("DisplayAdError: "+message);
	}
	
	public void VideoReady (string message) {
		Debug.Log ("VideoReady: "+message);
	}
	
	public void VideoError (string message) {
		Debug.Log ("VideoError: "+message);
	}
	
	public void VideoComplete (string message) {
		Debug.Log ("VideoComplete: "+message);
	}
	
	public void VirtualGoodsDownloadListener(string message) {
		Debug.Log ("VirtualGoodsDownloadListener: "+message);
	}
}
