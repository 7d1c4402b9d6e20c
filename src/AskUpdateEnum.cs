/// <summary>
/// Whether to ask for an update: None is 0, so an unset value asks nothing.
/// </summary>
public enum AskUpdateEnum
{
	None,
	RequiredUpdateGame,
	OptionalUpdateGame
}
