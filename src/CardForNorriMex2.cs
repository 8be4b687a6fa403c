/*
 * Runs an event card that fetches its state from the web. Start fires three independent requests:
 * whether the event is open, an optional link, and a coupon issued for a hashed device ID. Each
 * request writes its result into isEventOpen, isLinkAvail, linkToUse or norrimex2Code whenever it
 * finishes, in any order. Purchase shows an Android alert built from those fields. The MoreInfo
 * button then opens linkToUse if it is an http or https URL.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Text;

public class CardForNorriMex2 : Card {
	public bool isEventOpen = false;
	public bool isLinkAvail = false;
	
	public string appPath = "http://event-api.example/";
	public string androidAppPath = "http://event-api2.example/";
	public string checkAPI = "check";
	public string issueAPI = "issue";
	public string linkAPI = "link";
	public string linkToUse = string.Empty;
	public string norrimex2Code = string.Empty;
	public string eventOverTitle = string.Empty;
	public string eventOverMessage = string.Empty;
	public string eventCodeTitle = string.Empty;
	public string eventCodeMessage = string.Empty;

	public string OK = string.Empty;
	public string MoreInfo = string.Empty;
	public bool IsAvail{
		get{ return false; }
	}
	
	protected override void Awake () {
	}

	void Start(){
		// Other languages start no request, so both flags stay false and Purchase only plays the
		// sound.
		if(LocalizationManager.Instance.LanguageToUse == Language.Japanese){
			CheckEventOpen();
			GetLink();
			GetCoupon();
		}
	}
	
	
	public override void Purchase(){
		Debug.Log("NorriMex2 Event Button Pressed");
		
		// An open event takes priority over the link-only message. norrimex2Code is empty if the coupon
		// request has not finished or failed.
		if(isEventOpen){
			// The handlers are added on every alert and remove themselves on the first click or on
			// a dismissal, so the subscription never builds up.
			EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;			
			EtceteraAndroidManager.alertCancelledEvent += alertCancelled;
			EtceteraAndroid.showAlert(eventCodeTitle, eventCodeMessage + norrimex2Code, OK, MoreInfo);
		}
		else if(isLinkAvail){
			EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;			
			EtceteraAndroidManager.alertCancelledEvent += alertCancelled;
			EtceteraAndroid.showAlert(eventOverTitle, eventOverMessage + norrimex2Code, OK, MoreInfo);
		}
			
		// The sound plays on every press, even when neither flag is set and no alert is shown.
		if(OptionManager.Instance.EffectSound){
			audio.Play();
		}
	}


	void alertButtonClicked(string text)
	{
			EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;			
			EtceteraAndroidManager.alertCancelledEvent -= alertCancelled;
			// Buttons are told apart by their label, so OK and MoreInfo need different texts; a
			// missing or non-web linkToUse opens nothing.
			if( text.Equals(MoreInfo) && IsWebLink(linkToUse))
			{
				Application.OpenURL(linkToUse);
			}
	}

	void alertCancelled()
	{
			EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent -= alertCancelled;
	}

	static private bool IsWebLink(string url)
	{
		Uri uri;
		// Null, relative and non-http(s) strings all give false.
		return Uri.TryCreate(url, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}



	void CheckEventOpen(){
		StartCoroutine(CheckEventOpenCoroutine());
	}

	IEnumerator CheckEventOpenCoroutine(){
		WWW www = new WWW(androidAppPath + checkAPI );
		yield return www;

		// A network error, an unparsable body or an absent event key leaves isEventOpen false.
		if(www.error == null){
			Hashtable hash = MiniJSON.jsonDecode(www.text) as Hashtable;
			if(hash != null && hash.ContainsKey("event") && (bool)hash["event"]){
				Debug.Log("NorriMex2 event is opened");
				isEventOpen = true;
			}
		}
	}
	

	
	void GetLink(){
		StartCoroutine(GetLinkCoroutine());
	}
	
	IEnumerator GetLinkCoroutine(){
		WWW www = new WWW(androidAppPath + linkAPI);
		yield return www;
		
		if(www.error == null){
			Hashtable hash = MiniJSON.jsonDecode(www.text) as Hashtable;
			if(hash != null && hash.ContainsKey("link") && (bool) hash["link"] ){
				isLinkAvail = true;
				// url is read with as, so a missing or non-string url leaves linkToUse null while
				// isLinkAvail is true; IsWebLink then blocks opening it.
				linkToUse = hash["url"] as string;
				Debug.Log("NorriMex2 event link is " + linkToUse);
			}
		}
	}
	
	
	void GetCoupon(){
		StartCoroutine(GetCouponCoroutine());
	}

	IEnumerator GetCouponCoroutine(){
		// deviceID is the 32-character lowercase hex MD5 of the device identifier. sign is the
		// Base64 of that hex string's MD5: 32 UTF-8 bytes give 44 Base64 characters.
		string deviceID = GetMD5(SystemInfo.deviceUniqueIdentifier);
		string sign = Base64Encoding( GetMD5(deviceID) );
		Debug.Log("Device ID: " + deviceID);
		
		Hashtable tmpHash = new Hashtable();
		tmpHash.Add("user_code", deviceID);
		tmpHash.Add("sign", sign);
		
		// The JSON holding user_code and sign is Base64-encoded and appended as the user_data
		// query value.
		string base64Request = Base64Encoding( MiniJSON.jsonEncode(tmpHash) );
		
		WWW www = new WWW(androidAppPath + issueAPI + "?user_data=" + base64Request);
		yield return www;
		
		if(www.error == null){
			Hashtable hash = MiniJSON.jsonDecode(www.text) as Hashtable;
			if(hash != null && hash.ContainsKey("coupon")){
				norrimex2Code = hash["coupon"] as string;
				Debug.Log("NorriMex2 event coupon is " + norrimex2Code);
			}
		}
	}
	
	
	
	
	static public string Base64Encoding(
	    string EncodingText,
	    Encoding oEncoding = null)
	{
	    // A null encoding falls back to UTF-8.
	    if (null == oEncoding)
	    {
	        oEncoding = Encoding.UTF8;
	    }
	    byte[] baEncode = oEncoding.GetBytes(EncodingText);
	    return Convert.ToBase64String(baEncode);
	}
	
	
	static private string GetMD5 (string input)
	{
		MD5 md5 = MD5.Create ();
		byte[] bufs = md5.ComputeHash (Encoding.UTF8.GetBytes (input));
		StringBuilder result = new StringBuilder ();
		
		// Each of the 16 hash bytes becomes two lowercase hex digits, e.g. 0x0A becomes "0a", for
		// 32 characters in all.
		for (int i = 0; i < bufs.Length; i++) {
			result.Append (bufs [i].ToString ("x2"));
		}
		
		return result.ToString ();
	}	
		
}
