/// <summary>
/// Diamond pack ids: Empty is -1 for an unknown product, and the five packs are 1 to 5.
/// </summary>
public enum IAPConfigId
{
	Empty = -1,
	Diamond100 = 1,
	Diamond350,
	Diamond650,
	Diamond1500,
	Diamond10000
}
