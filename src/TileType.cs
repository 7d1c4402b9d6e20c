/// <summary>
/// Tile behaviour kind, numbered from 1: normal, bomb or pumpkin.
/// </summary>
public enum TileType
{
	Normal = 1,
	Bomb,
	Pumpkin
}
