/// <summary>
/// The side from which a tutorial arrow points.
/// </summary>
public enum ArrowPointDirection
{
	Left,
	Bottom,
	Top
}
