/*
 * Backs up and restores the game's saved text through the RestAPIManager, asking the player first
 * with a native Android alert. Save reads the text from a Java-side store, and Load writes fetched
 * text back there, has the stat and option managers reread it and reloads the scene. Each step
 * attaches its handler just before the alert or request, and the handler detaches itself. The
 * device's unique identifier and its XOR-transformed form go with every backup request.
 */
using UnityEngine;
using System;
using System.Text;

public class SaveLoadManager : MonoBehaviour {
		TextLocalizationManager textLocalizationManager;
		RestAPIManager saveLoadAPIManager;
	// Use this for initialization
		void Start () {
				// Save and Load read the localization manager, so they need Start to have run
				// first.
				textLocalizationManager = GameObject.Find("LocalizationManager").GetComponent<TextLocalizationManager>();
				saveLoadAPIManager = (RestAPIManager) GetComponent("RestAPIManager");
		}

		/// <summary>
		/// XORs each char with 129, so applying it twice returns the input: 'A' (65) becomes 192,
		/// and 192 becomes 65 again.
		/// </summary>
		public static string EncryptDecrypt (string textToEncrypt)
		{
			int key = 129;
			StringBuilder inSb = new StringBuilder(textToEncrypt);
			StringBuilder outSb = new StringBuilder(textToEncrypt.Length);
			char c;
			for (int i = 0; i < textToEncrypt.Length; i++)
			{
					c = inSb[i];
					c = (char)(c ^ key);
					outSb.Append(c);
			}
			return outSb.ToString();
		}

		/// <summary>
		/// Reads and writes the save text held by a Java singleton; off Android, or when the Java
		/// call throws, the getter returns an empty string and the setter only logs.
		/// </summary>
		String SavedData {
				get {
						if (Application.platform == RuntimePlatform.Android) {
								try {
										using (AndroidJavaClass cls = new AndroidJavaClass ("com.telreTo.fantasyRunners.DataSaveLoad")) {
												AndroidJavaObject aljObj = cls.CallStatic<AndroidJavaObject> ("instance");
												return aljObj.Call<String> ("loadData");
										}
								} catch (Exception e) {
										Debug.Log (e);
								}
						}
						return String.Empty;
				}
				set {
						Debug.Log (value);
						if (Application.platform == RuntimePlatform.Android) {
								try {
										using (AndroidJavaClass cls = new AndroidJavaClass ("com.telreTo.fantasyRunners.DataSaveLoad")) {
												AndroidJavaObject aljObj = cls.CallStatic<AndroidJavaObject> ("instance");
												aljObj.Call ("saveData", value);
										}
								} catch (Exception e) {
										Debug.Log (e);
								}
						}
				}
		}

		public void Save()
		{
				Debug.Log("Save!");
				// Subscribing before showing the alert lets the button press reach OnSavePopup.
				EtceteraAndroidManager.alertButtonClickedEvent += OnSavePopup;
				EtceteraAndroidManager.alertCancelledEvent += OnPopupCancelled;
				EtceteraAndroid.showAlert("NorriMex", textLocalizationManager.SaveAsk(), textLocalizationManager.YesText(), textLocalizationManager.NoText());
		}

		private void OnSavePopup( string button )
		{
				EtceteraAndroidManager.alertButtonClickedEvent -= OnSavePopup;
				EtceteraAndroidManager.alertCancelledEvent -= OnPopupCancelled;
			// Any button other than the localized Yes text ends the flow, with the alert handlers
			// already removed.
			if( button == textLocalizationManager.YesText() )
			{
					EtceteraAndroid.showProgressDialog("NorriMex", "Saving...");
					// Result handlers are attached before the request, and empty data goes through
					// OnSaveFailed so the dialog is hidden and they are detached too.
					saveLoadAPIManager.BackupSaveSucceedEvent += OnSaveComplete;
					saveLoadAPIManager.BackupSaveFailedEvent += OnSaveFailed;
					string savedData = SavedData;
					Debug.Log(savedData);
					if(savedData == String.Empty)
						OnSaveFailed("Error. Failed to save data");
					else
						saveLoadAPIManager.BackupSave(SystemInfo.deviceUniqueIdentifier, EncryptDecrypt(SystemInfo.deviceUniqueIdentifier)
					, savedData);
			}
		}

		private void OnSaveComplete()
		{
				saveLoadAPIManager.BackupSaveSucceedEvent -= OnSaveComplete;
				saveLoadAPIManager.BackupSaveFailedEvent -= OnSaveFailed;
				EtceteraAndroid.hideProgressDialog();
				EtceteraAndroid.showAlert("NorriMex", "Game Saved!", "OK");
		}

		private void OnSaveFailed(string errorMessage)
		{
				saveLoadAPIManager.BackupSaveSucceedEvent -= OnSaveComplete;
				saveLoadAPIManager.BackupSaveFailedEvent -= OnSaveFailed;
				EtceteraAndroid.hideProgressDialog();
				EtceteraAndroid.showAlert("NorriMex", errorMessage, "OK");
		}

		public void Load()
		{
				Debug.Log("Load");
				EtceteraAndroidManager.alertButtonClickedEvent += OnLoadPopup;
				EtceteraAndroidManager.alertCancelledEvent += OnPopupCancelled;
				EtceteraAndroid.showAlert("NorriMex", textLocalizationManager.LoadAsk(), textLocalizationManager.YesText(), textLocalizationManager.NoText());
		}

		public void OnLoadPopup( string button )
		{
				EtceteraAndroidManager.alertButtonClickedEvent -= OnLoadPopup;
				EtceteraAndroidManager.alertCancelledEvent -= OnPopupCancelled;
			if( button == textLocalizationManager.YesText() )
			{
					EtceteraAndroid.showProgressDialog("NorriMex", "Loading...");
					saveLoadAPIManager.BackupLoadSucceedEvent += OnLoadComplete;
					saveLoadAPIManager.BackupLoadFailedEvent += OnLoadFailed;
					saveLoadAPIManager.BackupLoad(SystemInfo.deviceUniqueIdentifier, EncryptDecrypt(SystemInfo.deviceUniqueIdentifier));
			}
		}

		// A dismissed Save or Load alert takes its handlers away, so a later alert's Yes can't reach them.
		private void OnPopupCancelled()
		{
				EtceteraAndroidManager.alertButtonClickedEvent -= OnSavePopup;
				EtceteraAndroidManager.alertButtonClickedEvent -= OnLoadPopup;
				EtceteraAndroidManager.alertCancelledEvent -= OnPopupCancelled;
		}

		private void OnLoadComplete(string data)
		{
				saveLoadAPIManager.BackupLoadSucceedEvent -= OnLoadComplete;
				saveLoadAPIManager.BackupLoadFailedEvent -= OnLoadFailed;
				EtceteraAndroid.hideProgressDialog();
				// An empty reply counts as failure and leaves the stored save untouched.
				if(data == String.Empty)
				{
						EtceteraAndroid.showAlert("NorriMex", "Error. Failed to load data", "OK");
						return;
				}
				// Data is stored before the managers reread it, and the scene reload comes last so
				// objects start from the restored state.
				SavedData = data;
				StatManager.Instance.ReadFromDisk();
				OptionManager.Instance.ReadStatus();
				Application.LoadLevel(Application.loadedLevel);
		}

		private void OnLoadFailed(string errorMessage)
		{
				saveLoadAPIManager.BackupLoadSucceedEvent -= OnLoadComplete;
				saveLoadAPIManager.BackupLoadFailedEvent -= OnLoadFailed;
				EtceteraAndroid.hideProgressDialog();
				EtceteraAndroid.showAlert("NorriMex", errorMessage, "OK");
		}
}
