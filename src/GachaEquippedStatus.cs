/// <summary>
/// A PlayerGacha's status: 1 when equipped, 0 when only owned, as for outfits.
/// </summary>
public static class GachaEquippedStatus {
	public const int Unequipped = 0;
	public const int Equipped = 1;
}
