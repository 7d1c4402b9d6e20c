/// <summary>
/// Whether ConfirmUpgradeMenu upgrades or unlocks a food.
/// </summary>
public enum FoodConfirmType
{
	Upgrade,
	Unlock
}
