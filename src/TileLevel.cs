/// <summary>
/// Tile level: Empty is -1, and the two real levels are set explicitly to 1 and 2.
/// </summary>
public enum TileLevel
{
	Empty = -1,

	Normal = 1,
	Match4 = 2
}
