/// <summary>
/// Daily reward kinds, explicitly numbered 0 to 7, with Coins as the default.
/// </summary>
public enum DailyRewardType
{
	Coins = 0,
	Bux = 1,
	Skill = 2,
	ShoppingItem = 3,
	Relationship = 4,
	Shoes = 5,
	Trainer = 6,
	Agent = 7
}
