/// <summary>
/// One achievement: its reward kind, Calbevia reward id (-1 for none), Syderex or Google Play key,
/// reward amounts, what it requires and on which platform it can be claimed.
/// </summary>
public class AchievementConfig {
	public AchievementRewardType achievementRewardType;
	public int achievementId;
	public string achievementKey;
	public int gcoinAmount;
	public int zenyAmount;
	public int diamondAmount;
	public int pumpkinAmount;
	public AchievementRequireKey requireKey;
	public int requireValue;
	public string platform;
	public bool autoDisplay;

	public AchievementConfig(AchievementRewardType achievementRewardType, int achievementId, string achievementKey, int gcoinAmount, int zenyAmount, int diamondAmount, int pumpkinAmount, AchievementRequireKey requireKey, int requireValue, string platform, bool autoDisplay) {
		this.achievementRewardType = achievementRewardType;
		this.achievementId = achievementId;
		this.achievementKey = achievementKey;
		this.gcoinAmount = gcoinAmount;
		this.zenyAmount = zenyAmount;
		this.diamondAmount = diamondAmount;
		this.pumpkinAmount = pumpkinAmount;
		this.requireKey = requireKey;
		this.requireValue = requireValue;
		this.platform = platform;
		this.autoDisplay = autoDisplay;
	}
}
