/*
 * Erases all saved data after two confirmations. Purchase shows the first alert, and Yes there
 * opens the second. Yes on the second deletes every DaldebexPrefer key, calls
 * StatManager.ReadFromDisk and reloads the current level. resetEnum records which alert is
 * showing, so the shared click handler knows which step it answers.
 */
using UnityEngine;

public class CardForReset : Card {

		public bool IsAvail{
			get{ return false; }
		}	

		protected override void Awake () {
			
		}
		
		public TextLocalizationManager localizationManager;
		
		protected void Start(){
			// The manager is found by object name here and must exist before the first press,
			// since every alert text comes from it.
			localizationManager = GameObject.Find("LocalizationManager").GetComponent<TextLocalizationManager>();
		}	
		
		
		public override void Purchase(){
			FirstAsk();
			
			if(OptionManager.Instance.EffectSound){
				audio.Play();
			}
			
			
		}
		
		
		public enum ResetEnumWarning{
		firstAst, secondAsk
		}
		/// <summary>
		/// Only FirstAsk and SecondAsk set this, each just before showing its alert.
		/// </summary>
		ResetEnumWarning resetEnum;
		public void FirstAsk(){
			resetEnum = ResetEnumWarning.firstAst;
			EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent += alertCancelled;
			EtceteraAndroid.showAlert(localizationManager.WarningTitle(),localizationManager.ResetAsk(), localizationManager.YesText(), localizationManager.NoText());		
		}
		
		public void SecondAsk(){
			resetEnum = ResetEnumWarning.secondAsk;
			EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent += alertCancelled;
			EtceteraAndroid.showAlert(localizationManager.WarningTitle(),localizationManager.ResetAsk2(), localizationManager.YesText(), localizationManager.NoText());		
		}
		
		void alertButtonClicked(string text)
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent -= alertCancelled;
			
			// Any button other than Yes, including No, ends the flow, because the handlers were
			// already removed above.
			if(text.Equals(localizationManager.YesText())){
				if(resetEnum == ResetEnumWarning.firstAst){
					SecondAsk();
				}
				else{
					Reset ();
				}
			}
		}
		
		/// <summary>
		/// A dismissed alert ends the flow too: its handlers go, so a later alert's Yes can't reach them.
		/// </summary>
		void alertCancelled()
		{
			EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
			EtceteraAndroidManager.alertCancelledEvent -= alertCancelled;
		}
		
		public void Reset(){
			Debug.Log("Rest Data");
			DaldebexPrefer.DeleteAll();
			StatManager.Instance.ReadFromDisk();
			Application.LoadLevel(Application.loadedLevel);
		}
		
		
	}
