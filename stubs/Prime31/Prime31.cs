// Stand-in for Prime31's Android plug-ins (Etcetera, Flurry, In-App Billing): alerts, toasts and progress
// dialogs are printed to Engine.Output and answered by the player's input (EtceteraAndroid.answer); Flurry
// events are printed and recorded; billing is supported but answers unpaid unless a test sets IABAndroid.pays.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;
	public static event Action alertCancelledEvent;

	internal static void RaiseClicked(string button)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(button);
	}

	internal static void RaiseCancelled()
	{
		if (alertCancelledEvent != null)
			alertCancelledEvent();
	}
}

public class EtceteraAndroid
{
	// the alerts on screen, the newest (on top) last: each its line and buttons
	static readonly List<KeyValuePair<string, string[]>> alerts = new List<KeyValuePair<string, string[]>>();

	public static void showAlert(string title, string message, string positiveButton)
	{
		Show(title, message, positiveButton);
	}

	public static void showAlert(string title, string message, string positiveButton, string negativeButton)
	{
		Show(title, message, positiveButton, negativeButton);
	}

	static void Show(string title, string message, params string[] buttons)
	{
		alerts.Add(new KeyValuePair<string, string[]>("[alert] " + title + ": " + message + " [" + string.Join("] [", buttons) + "]", buttons));
		Engine.Output(alerts[alerts.Count - 1].Key);
	}

	/// <summary>
	/// useShortDuration is ignored here, while the plug-in picks a short or long toast from it.
	/// </summary>
	public static void showToast(string text, bool useShortDuration)
	{
		Engine.Output("[toast] " + text);
	}

	public static void showProgressDialog(string title, string message)
	{
		Engine.Output("[progress] " + title + ": " + message);
	}

	public static void hideProgressDialog()
	{
		Engine.Output("[progress] closed");
	}

	// Host hook: the player presses a button of the alert on top ("cancel"/"back" dismisses it).
	public static void answer(string button)
	{
		bool cancel = button.Equals("cancel", StringComparison.OrdinalIgnoreCase) || button.Equals("back", StringComparison.OrdinalIgnoreCase);
		if (alerts.Count == 0 || (!cancel && !alerts[alerts.Count - 1].Value.Contains(button)))
		{
			Engine.Output("[alert] no button \"" + button + "\" on screen");
			return;
		}
		alerts.RemoveAt(alerts.Count - 1);
		if (alerts.Count > 0)
			Engine.Output(alerts[alerts.Count - 1].Key);
		if (cancel)
			EtceteraAndroidManager.RaiseCancelled();
		else
			EtceteraAndroidManager.RaiseClicked(button);
	}
}

public class FlurryAndroid
{
	// every event sent, as printed after "[flurry] "
	public static readonly List<string> events = new List<string>();

	public static void onStartSession(string apiKey)
	{
		Engine.Output("[flurry] session started");
	}

	/// <summary>
	/// The body is empty here, while the plug-in turns Flurry's logging on or off.
	/// </summary>
	public static void setLogEnabled(bool enable)
	{
	}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		string line = eventName + " {" + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)) + "}" + (isTimed ? " timed" : "");
		events.Add(line);
		Engine.Output("[flurry] " + line);
	}
}

public class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<Hashtable> purchaseSignatureVerifiedEvent;

	internal static void Supported()
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent(true);
	}

	internal static void Purchased(string productId, string payload, bool paid)
	{
		if (!paid)
		{
			if (purchaseFailedEvent != null)
				purchaseFailedEvent(productId, payload);
			return;
		}
		if (purchaseSignatureVerifiedEvent != null)
			purchaseSignatureVerifiedEvent(new Hashtable { { "productId", productId }, { "developerPayload", payload }, { "purchaseState", 0 } });
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId, payload);
	}
}

public class IABAndroid
{
	// tests only: true makes the next purchases pay
	public static bool pays;

	/// <summary>
	/// Billing is always reported as supported, and at once within init; the plug-in's event comes
	/// later from the device and can report false.
	/// </summary>
	public static void init(string publicKey)
	{
		Engine.Output("[billing] service started");
		IABAndroidManager.Supported();
	}

	public static void purchaseProduct(string productId, string developerPayload)
	{
		Engine.Output("[billing] purchase " + productId + (pays ? ": paid" : ": not paid"));
		IABAndroidManager.Purchased(productId, developerPayload, pays);
	}

	/// <summary>
	/// No events follow here, while the plug-in reports restored purchases through its events.
	/// </summary>
	public static void restoreTransactions()
	{
		Engine.Output("[billing] restore transactions: none");
	}

	public static void stopBillingService()
	{
		Engine.Output("[billing] service stopped");
	}
}
