/// <summary>
/// Price kinds: normal, premium or real money, numbered 0 to 2.
/// </summary>
public enum PriceType
{
	kNormal = 0,
	kPremium = 1,
	kRealMoney = 2
}
