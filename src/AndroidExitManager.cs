using UnityEngine;

public class AndroidExitManager : MonoBehaviour {
	private string popupTitle, popupMessage, yes, no;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void ShowExitPopup() {
		TextLocalizationManager localizationManager = GameObject.Find ("LocalizationManager").GetComponent<TextLocalizationManager> ();

		popupTitle = localizationManager.AskTitle ();
		popupMessage = localizationManager.QuitAsk ();
		yes = localizationManager.YesText ();
		no = localizationManager.NoText ();

		EtceteraAndroidManager.alertButtonClickedEvent += ExitApplyEvent;
		EtceteraAndroidManager.alertCancelledEvent += ExitCancelEvent;

		#if UNITY_ANDROID
		EtceteraAndroid.showAlert(popupTitle, popupMessage, yes, no);
		#endif
	}

	// 종료 확인
	void ExitApplyEvent(string text) {
		if (text == yes) {
			Application.Quit ();
		}

		UnregisterAlertEvent ();
	}

	// 종료 취소
	void ExitCancelEvent() {
		UnregisterAlertEvent ();
	}

	// Event를 Unregister 하는 function
	void UnregisterAlertEvent() {
		EtceteraAndroidManager.alertButtonClickedEvent -= ExitApplyEvent;
		EtceteraAndroidManager.alertCancelledEvent -= ExitCancelEvent;
	}
}
