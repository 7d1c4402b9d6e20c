/// <summary>
/// What an achievement gives: a Syderex reward, coins, diamonds or a Google Play achievement.
/// </summary>
public enum AchievementRewardType
{
	SyderexReward,
	ZenyReward,
	DiamondReward,
	GoogleReward
}
