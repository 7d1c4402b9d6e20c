/// <summary>
/// What ConfirmMenu asks the player to confirm; None when nothing is asked.
/// </summary>
public enum ConfirmMenuType
{
	None,
	ConfirmCreation,
	ConfirmUnlockDay,
	ConfirmPurchaseZeny,
	ConfirmPurchasePowerup,
	ConfirmSellGacha,
	ConfirmRegularHire,
	ConfirmSpecialHire,
	ConfirmShowVideoAdContinueGame,
	ConfirmFirstLoginShowVideoAdGetGacha,
	ConfirmNoResourceShowVideoAdGetGacha,
	ConfirmOverwriteServerData,
	ConfirmOverwriteLocalData,
	Event
}
