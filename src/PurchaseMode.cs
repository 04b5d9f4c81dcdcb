/// <summary>
/// Distinguishes a new purchase (0) from a restore (1).
/// </summary>
public enum PurchaseMode
{
	kPurchase = 0,
	kRestore = 1
}
