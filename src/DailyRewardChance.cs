/// <summary>
/// Three reward odds tiers, with High at 0 as the default.
/// </summary>
public enum DailyRewardChance
{
	High = 0,
	Medium = 1,
	Low = 2
}
