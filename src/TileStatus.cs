/// <summary>
/// A tile's current phase, numbered from 1: idle, matching or moving.
/// </summary>
public enum TileStatus
{
	Idle = 1,
	Matching,
	Moving
}
