/// <summary>
/// What an achievement's requireValue counts: stages, sign-up, coins or hired staff.
/// </summary>
public enum AchievementRequireKey
{
	STAGE,
	SIGNUP,
	ZENY,
	GACHA
}
