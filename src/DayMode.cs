/// <summary>
/// How a stage is played: normal moves, frenzy time or a roadblock stage.
/// </summary>
public enum DayMode
{
	None,
	Normal,
	Frenzy,
	Roadblock
}
