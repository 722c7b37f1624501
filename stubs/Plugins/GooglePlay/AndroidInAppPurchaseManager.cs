// Stands in for the Google Play billing of the Android Native plug-in: unpaid, nothing is owned and every purchase fails.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

public class AndroidInAppPurchaseManager : Singleton<AndroidInAppPurchaseManager> {
	public static event Action<GooglePlayResult> ActionStoreLoaded;
	public static event Action<GooglePlayResult> ActionProductPurchased;

	List<string> owned = new List<string>();

	public void LoadStore() {
		Later(() => ActionStoreLoaded?.Invoke(new GooglePlayResult { IsSucceeded = true }));
	}

	public bool IsProductPurchased(string sku) {
		return owned.Contains(sku);
	}

	public void Purchase(string sku) {
		Later(() => ActionProductPurchased?.Invoke(new GooglePlayResult { Message = "Purchase of " + sku + " failed" }));
	}

	// Host side: a test marks a product owned.
	public void MarkOwnedForTest(string sku) {
		owned.Add(sku);
	}
}
