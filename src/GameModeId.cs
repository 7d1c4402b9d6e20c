/// <summary>
/// The match-3 scene's current mode: Normal, Frenzy, or destroying the special tiles at the end.
/// </summary>
public enum GameModeId
{
	Normal,
	Frenzy,
	DestroySpecial
}
