/*
 * Events report purchase availability and each Buy's outcome; a successful purchase carries an
 * int.
 */
using System;

public interface IPurchaseManager {
	event Action purchaseAvail;
	event Action purchaseNotAvail;
	event Action<int> purchaseSucceeded;
	event Action purchaseFailed;

	void InitPurchaseManager();
	void Buy(PurchaseEnum purchaseEnum);
}
