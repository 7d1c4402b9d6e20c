/// <summary>
/// Classifies a found match by length and direction; all five-tile matches map to Bomb, which has
/// no direction.
/// </summary>
public enum MatchType
{
	//None
	Empty,

	//Normal
	Row,
	Column,

	//Match4
	Match4Row,
	Match4Column,

	//Match5
	Bomb
}
