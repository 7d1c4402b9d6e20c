/// <summary>
/// The count a newly hired staff member starts with: one copy.
/// </summary>
public static class GachaPurchaseStatus {
	public const int Available = 1;
}
