/// <summary>
/// Vertical edge an ad sits at: TOP is 0, BOTTOM is 1.
/// </summary>
public enum iAdGravity
{
    TOP,
    BOTTOM
}
