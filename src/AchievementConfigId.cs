/// <summary>
/// Achievement ids: Empty is -1 for none, and the others count up from 1 in the order of
/// AchievementCollection, with Update316 after the other update rewards. Saves store these numbers.
/// </summary>
public enum AchievementConfigId
{
	Empty = -1,
	OpenForBusiness = 1,
	AndroidOwner,
	IOSOwner,
	SmallBusinessOwner,
	Entrepreneur,
	MarketLeader,
	BusinessTycoon,
	KonbiniKing,
	SignUpForKonbini,
	Millionaire,
	PeoplePerson,
	HRDirector,
	CompletedDay2,
	CompletedDay4,
	CompletedDay10,
	Update219,
	Update249,
	Update253,
	Update316,
	GoogleOpenForBusiness,
	GoogleCompleteStage10,
	GoogleCompleteStage20,
	GoogleCompleteStage50,
	GoogleCompleteStage100,
	GoogleCompleteStage200,
	GoogleSave1MillionCoins,
	GoogleUnlock20Staff,
	GoogleUnlock50Staff
}
