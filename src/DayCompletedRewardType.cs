/// <summary>
/// Kinds of DayCompletedRewardMenu rewards. FIRST_THREE_STAR is 0, the menu's default, as it needs
/// no achievement.
/// </summary>
public enum DayCompletedRewardType
{
	FIRST_THREE_STAR,
	STAGE_COMPLETED,
	UPDATE_REWARD,
	INVITED_FRIEND
}
