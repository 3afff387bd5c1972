/// <summary>
/// Told by IAPManager how a purchase ended (Purchaser grants what was bought).
/// </summary>
public interface IAPProductListener {
	void OnPurchaseSuccess(string productId);
	void OnPurchaseFailue(string productId);
}
