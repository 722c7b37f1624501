/*
 * Forwards the purchase interface to AndroidInAppPurchaseManager's singleton. Initialize hooks its
 * static store-loaded and purchase events to handlers that only log results, and Shutdown removes
 * those same handlers.
 */
using TelteVel.Interface;

namespace TelteVel.Implementations.GooglePlay {
	internal class GooglePlayInAppPurchases : IInAppPurchasesInterface {
		public void Initialize() {
			AndroidInAppPurchaseManager.ActionStoreLoaded += OnStoreLoaded;
			AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		}

		public void Shutdown() {
			// Without this removal the static events keep this object referenced and its handlers
			// keep firing.
			AndroidInAppPurchaseManager.ActionStoreLoaded -= OnStoreLoaded;
			AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		}

		public void FixedUpdate() {
		}

		/// <summary>
		/// The outcome arrives later through OnStoreLoaded, which only logs it.
		/// </summary>
		public void RestorePurchases() {
			AndroidInAppPurchaseManager.Instance.LoadStore();
		}

		public bool IsDlcPurchased(string dlcId) {
			return AndroidInAppPurchaseManager.Instance.IsProductPurchased(dlcId);
		}

		public void BuyDlc(string dlcId) {
			AndroidInAppPurchaseManager.Instance.Purchase(dlcId);
		}

		private void OnStoreLoaded(GooglePlayResult result) {
			GamingPlatformLogger.Log("Purchases restored: " + result.IsSucceeded + " " + result.Message);
		}

		private void OnProductPurchased(GooglePlayResult result) {
			if (result.IsSucceeded) {
				GamingPlatformLogger.Log("Purchase succeeded.");
			} else {
				GamingPlatformLogger.LogError("Purchase failed. " + result.Message);
			}
		}
	}
}
