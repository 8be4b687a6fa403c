/*
 * Asks the server for pending rewards when this object starts and again each time the app resumes,
 * then shows the amount in an alert and credits it through StatManager.PurchaseGold. The
 * RestAPIManager is looked up once in Start, so with none in the scene no request is ever sent.
 */
using UnityEngine;

public class AwardReciever : MonoBehaviour {
	private RestAPIManager saveLoadAPIManager;

	void Start () {
		saveLoadAPIManager = FindObjectOfType (typeof(RestAPIManager)) as RestAPIManager;

		if (saveLoadAPIManager != null) {
			Debug.Log ("Now in main menu, try to get rewards!");
			RetrieveAward ();
		}
	}

	void OnApplicationPause (bool isPaused) {
		if (!isPaused) {
			Debug.Log ("Welcome back, try to get rewards!");
			RetrieveAward ();
		}
	}

	void RetrieveAward () {
		Debug.Log ("Retrieve Award");

		if (saveLoadAPIManager != null) {
			// Removing before adding keeps exactly one subscription if a resume starts a new
			// request before the previous reply arrives.
			saveLoadAPIManager.AwardGetEvent -= OnAwardget;
			saveLoadAPIManager.AwardGetEvent += OnAwardget;
			saveLoadAPIManager.AwardGet (SystemInfo.deviceUniqueIdentifier, SaveLoadManager.EncryptDecrypt (SystemInfo.deviceUniqueIdentifier));
		}
	}

	void OnAwardget (int amount) {
		saveLoadAPIManager.AwardGetEvent -= OnAwardget;

		// RestAPIManager also reports 0 when the reply cannot be parsed, so failures end here too.
		if (amount == 0) {
			Debug.Log ("No Reward");
			return;
		}

		EtceteraAndroid.showAlert ("NorriMex", amount.ToString () + "Rubies !!", "OK");
		StatManager.Instance.PurchaseGold (amount);
	}
}
