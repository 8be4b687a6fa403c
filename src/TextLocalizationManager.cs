/*
 * Returns interface text in the current language. Each list is filled in the inspector with one
 * entry per language. Every getter indexes it with LocalizationManager.Instance.LanguageToUse cast
 * to int, so the entry order must follow that enum's order.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextLocalizationManager : MonoBehaviour {

	/// <summary>
	/// Each list needs an entry at every language index, or its getter throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public List<string> yesText;
	public List<string> noText;
	public List<string> laterText;
	public List<string> askTitle;
	public List<string> warningTitle;
	public List<string> likeAsk;
	public List<string> reviewAsk;
	public List<string> resetAsk;
	public List<string> resetAsk2;
	public List<string> quitAsk;
	public List<string> greeUseAsk;
	public List<string> greeUseText;
	public List<string> greeDontUseText;
	public List<string> purchaseAsk;
	public List<string> saveAsk;
	public List<string> loadAsk;

	public string YesText() {
		// The language is read on each call, so a switch takes effect on the next lookup.
		return yesText[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string NoText() {
		return noText[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string LaterText() {
		return laterText[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string AskTitle() {
		return askTitle[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string WarningTitle() {
		return warningTitle[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string LikeAsk() {
		return likeAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}
	public string ReviewAsk() {
		return reviewAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string ResetAsk() {
		return resetAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string ResetAsk2() {
		return resetAsk2[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string QuitAsk() {
		return quitAsk[(int)LocalizationManager.Instance.LanguageToUse];
	} 

	public string GreeUseAsk() {
		return greeUseAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string GreeUseText() {
		return greeUseText[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string GreeDontUseText() {
		return greeDontUseText[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string PurchaseAsk(int money) {
		// The amount fills the {0} slot of the localized pattern: a pattern "Buy for {0}?" with
		// 300 gives "Buy for 300?".
		return System.String.Format(purchaseAsk[(int)LocalizationManager.Instance.LanguageToUse], money.ToString());
	}

	public string LoadAsk() {
		return loadAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}

	public string SaveAsk() {
		return saveAsk[(int)LocalizationManager.Instance.LanguageToUse];
	}
}
