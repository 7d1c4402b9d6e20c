/// <summary>
/// Direction of a player's ranking change: dropped is 0, increased is 1.
/// </summary>
public enum RankingNotificationType
{
    RankingDropped = 0,
    RankingIncreased
}
