/*
 * Purchase subsystem contract: restore, check and buy downloadable content by id.
 */
namespace TelteVel.Interface {
	public interface IInAppPurchasesInterface : IGamingPlatformSystem {
		void RestorePurchases();
		bool IsDlcPurchased(string dlcId);
		void BuyDlc(string dlcId);
	}
}
