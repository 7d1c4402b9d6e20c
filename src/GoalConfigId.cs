/// <summary>
/// Kinds of stage goals: a score, a number of one tile, or customers served.
/// </summary>
public enum GoalConfigId
{
	Score,
	Tile,
	Customer
}
